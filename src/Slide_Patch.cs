/*
 * Turns crouching at speed into a slide by patching the locomotion states, which pass control to
 * each other through static flags in Slide_Manager. Entering Crouch fast, or with a boost pending,
 * starts gliding. While gliding, the horizontal-velocity prefix adds downhill speed from ground
 * raycasts, scales speed by getSpeedMulti's decay curve, and replaces the game's input velocity
 * until speed falls to crouch speed. Leaving Crouch uses the slide's duration to decide whether
 * the next jump is a slide jump, and entering Jump or Fall then raises or carries over the air
 * speed cap. Stand entry and a ground-velocity postfix carry horizontal velocity across landings.
 */
using System;
using System.Linq;
using Player;
using BepInEx.Unity.IL2CPP.Utils;
using UnityEngine;
using HarmonyLib;
using Gear;
using SNetwork;
using GameData;

namespace APEX_Prisoners
{
    public static class Slide_Manager
    {
        /// <summary>
        /// Armed by Run.Update after half a second of running, and by any jump not taken from
        /// Crouch. getSpeedMulti consumes it once; Crouch.Exit and Stand.Exit clear it.
        /// </summary>
        public static bool can_slide_boost = false;
        public static bool is_allowed = false;
        /// <summary>
        /// True from a fast Crouch entry until Crouch exits or the slide slows to crouch speed.
        /// </summary>
        public static bool is_gliding = false;
        /// <summary>
        /// Set when getSpeedMulti uses the boost. If it is unset when Crouch exits, the pending
        /// jump boost is dropped.
        /// </summary>
        public static bool is_boost_gliding = false;
        public static bool stand_exit_check = false;

        public static bool can_glide = false;
        public static bool can_slide_jump = false;
        public static bool can_slide_jump_boost = false;

        /// <summary>
        /// Horizontal velocity recorded on Stand entry, restored when landing from Jump or Fall.
        /// </summary>
        public static Vector3 jump_end_hvec;

        /// <summary>
        /// Origin for the 0.25 s slide-length test in Crouch.Exit.
        /// </summary>
        public static float start_slide_time = 0;
        /// <summary>
        /// Origin of the decay curve. It is reset when the boost is used and whenever the ground
        /// adds speed.
        /// </summary>
        public static float start_slow_time = 0;
        /// <summary>
        /// Only the debug line in Crouch.FixedUpdate reads this.
        /// </summary>
        public static float glide_speedMulti = 1f;
        public static float last_slide_jump_speed = 1;//for auto copy last jump-velocity
        /// <summary>
        /// Set in Crouch.Exit for short boosted slides. While it is set, Jump.Enter skips the
        /// carry-over cap, then clears it.
        /// </summary>
        public static bool jump_speed_lock = false;//Auto Lock Velocity in Jump

        /// <summary>
        /// Returns the factor the slide prefix applies to horizontal speed. The first call after a
        /// boost returns 1.52 - 0.14*(speed - runMoveSpeed), floored at 1. With runMoveSpeed 5, a
        /// speed of 5 gives 1.52 and a speed of 9 gives 0.96, which is raised to 1. Later calls
        /// follow 0.97 - (0.36t)^3.2, where t is the time since start_slow_time: 0.97 at t 0, about
        /// 0.93 at 1 s, and the 0.9 floor from about 1.2 s.
        /// </summary>
        public static float getSpeedMulti(Player.PlayerAgent client)
        {
            float nowspeed = client.Locomotion.HorizontalVelocity.magnitude;
            float multi = 1f;

            if (can_slide_boost)
            {
                can_slide_boost = false;
                is_boost_gliding = true;
                start_slow_time = Clock.Time;//Can Slide Now

                // The boost branch is taken once, because it clears can_slide_boost.
                float multiBase = 1.52f;
                float moveSpeedMulti = -0.14f;
                float moveSpeedLeft = multiBase - (client.PlayerData.runMoveSpeed * moveSpeedMulti);

                multi = (nowspeed * moveSpeedMulti) + moveSpeedLeft;
                if (multi < 1f)
                    multi = 1f;
            }
            else
            {
                float timer = (Clock.Time - start_slow_time);

                //Slow-Formula
                multi = -(float)Math.Pow(timer * 0.36f, 3.2f) + 0.97f;

                //Under-0.9 Ban
                if (multi < 0.9f)
                    multi = 0.9f;
            }
            glide_speedMulti = multi;
            return multi;
        }
        /// <summary>
        /// Returns a horizontal push pointing downhill, or zero. A downward ray of 0.8 starts 0.2
        /// above the feet; if it misses, two rays of 0.5 are tried from 0.2 to the right and 0.2 to
        /// the left. The slope angle and the vertical share of the last fixed move each map to a
        /// strength: 30° gives 0.5, and 34 % vertical gives 34/1.7/60 = 0.33. The larger of the two
        /// is clamped to 0.05..0.8.
        /// </summary>
        public static Vector3 GetExtraSpeedFromGround(Player.PlayerAgent client)
        {
            //Ground-Check on Truck
            Vector3 speedBout = Vector3.zero;
            Vector3 ground_rayRoute = client.transform.position + (Vector3.up * 0.2f);

            bool hit = Physics.Raycast(ground_rayRoute, Vector3.down, out RaycastHit ground_hitData1, 0.8f, LayerManager.MASK_DEFAULT);
            if (!hit)
            {
                ground_rayRoute += client.transform.right * 0.2f;
                hit = Physics.Raycast(ground_rayRoute, Vector3.down, out ground_hitData1, 0.5f, LayerManager.MASK_DEFAULT);
            }
            if (!hit)
            {
                ground_rayRoute += client.transform.right * -0.4f;
                hit = Physics.Raycast(ground_rayRoute, Vector3.down, out ground_hitData1, 0.5f, LayerManager.MASK_DEFAULT);
            }
            if (hit)
            {
                Vector3 ground_normal = ground_hitData1.normal;
                float ground_angleVec = Mathf.Acos(Vector3.Dot(ground_normal, Vector3.up)) * Mathf.Rad2Deg;

                Vector3 actual_fixMove_OnlyY = new Vector3(0, client.PlayerCharacterController.m_lastActualFixedMove.y, 0);
                // The percentage of the last fixed move that was vertical; 100 means purely
                // vertical.
                float verVelMulti = (actual_fixMove_OnlyY.magnitude / client.PlayerCharacterController.m_lastActualFixedMove.magnitude) * 100;

                // A reported flat surface while moving over 17 % vertically triggers a second
                // sample of the normal from three ground points.
                if ((ground_angleVec == 0) && (verVelMulti > 17))
                {
                    ground_normal = GetGroundNormalFromTriangle(client);
                    ground_angleVec = Mathf.Acos(Vector3.Dot(ground_normal, Vector3.up)) * Mathf.Rad2Deg;
                }

                float angleVecBout = ground_angleVec / 60;//60(Deg.) is 1;
                float verVelBout = verVelMulti / 1.7f / 60;//60(Deg.) is 1;

                float finalBout = Math.Max(angleVecBout, verVelBout);
                finalBout = Math.Clamp(finalBout, 0.05f, 0.8f);

                // Needs a slope over 10° or over 17 % vertical motion. Removing the normal's up
                // component leaves its horizontal lean, which points downhill.
                if ((ground_angleVec > 10) || (verVelMulti > 17))
                {
                    Vector3 final_normal = VecCast(ground_normal, Vector3.up).normalized;

                    speedBout = final_normal * finalBout;
                }
            }

            return speedBout;
        }

        /// <summary>
        /// Casts three rays of 1.4 from 0.4 above the player: one 0.2 ahead, one 0.3 right and 0.2
        /// behind, and one 0.3 left and 0.2 behind. It returns up unless all three hit. For level
        /// points the cross product is (0, 0.24, 0), so this point order yields an upward normal.
        /// Collinear hits give a zero vector.
        /// </summary>
        public static Vector3 GetGroundNormalFromTriangle(Player.PlayerAgent client)
        {
            Vector3 rtnNor = Vector3.up;
            Vector3 ground_rayRoute = client.transform.position + (Vector3.up * 0.4f) + (client.transform.forward * 0.2f);
            bool hit = Physics.Raycast(ground_rayRoute, Vector3.down, out RaycastHit ground_hitData1, 1.4f, LayerManager.MASK_DEFAULT);
            if (hit)
            {
                Vector3 v1 = ground_hitData1.point;
                ground_rayRoute = ground_rayRoute + (client.transform.right * 0.3f) - (client.transform.forward * 0.4f);
                hit = Physics.Raycast(ground_rayRoute, Vector3.down, out ground_hitData1, 1.4f, LayerManager.MASK_DEFAULT);
                if (hit)
                {
                    Vector3 v2 = ground_hitData1.point;
                    ground_rayRoute = ground_rayRoute - (client.transform.right * 0.6f);
                    hit = Physics.Raycast(ground_rayRoute, Vector3.down, out ground_hitData1, 1.4f, LayerManager.MASK_DEFAULT);
                    if (hit)
                    {
                        Vector3 v3 = ground_hitData1.point;
                        rtnNor = Cal_Normal_3D(v1, v2, v3);
                    }
                }
            }
            return rtnNor.normalized;
        }

        /// <summary>
        /// The cross product (v2 - v1) x (v3 - v1), computed in double and returned unnormalized.
        /// </summary>
        public static Vector3 Cal_Normal_3D(Vector3 v1, Vector3 v2, Vector3 v3)
        {
            double nx = (v2.y - v1.y) * (v3.z - v1.z) - (v2.z - v1.z) * (v3.y - v1.y);
            double ny = (v2.z - v1.z) * (v3.x - v1.x) - (v2.x - v1.x) * (v3.z - v1.z);
            double nz = (v2.x - v1.x) * (v3.y - v1.y) - (v2.y - v1.y) * (v3.x - v1.x);
            return new Vector3((float)nx, (float)ny, (float)nz);
        }

        /// <summary>
        /// Removes the component along PlaneNorm, which must be unit length. For example, (0.5,
        /// 0.87, 0) cast onto the plane of up gives (0.5, 0, 0).
        /// </summary>
        public static Vector3 VecCast(Vector3 vector, Vector3 PlaneNorm)
        {
            return vector + PlaneNorm * (Vector3.Dot(vector, PlaneNorm) * -1);
        }

    }

    [HarmonyPatch(typeof(PLOC_Run))]
    static class Patch_PLOC_Run
    {

        /// <summary>
        /// Moves the recorded entry time 0.2 s earlier, so code timing the Run state sees it as 0.2
        /// s older.
        /// </summary>
        [HarmonyPatch(nameof(PLOC_Run.CommonEnter))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void CommonEnter(PLOC_Run __instance)
        {
            //return if is_allowed is false
            if (!Slide_Manager.is_allowed)
                return;
            //スライディングで着地した時の空中判定を無くす
            __instance.m_enterTime = __instance.m_enterTime - 0.2f;
        }

        /// <summary>
        /// Arms the slide boost when the locomotion has already switched to Crouch while Run's
        /// Update still runs.
        /// </summary>
        [HarmonyPatch(nameof(PLOC_Run.Update))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void Update(PLOC_Run __instance)
        {
            //return if is_allowed is false
            if (!Slide_Manager.is_allowed)
                return;

            //最初のジャンプにブーストをかける
            if (__instance.m_owner.Locomotion.m_currentStateEnum == PlayerLocomotion.PLOC_State.Crouch)
            {
                // For example, entering Run at 10.0 and crouching at 10.6 arms both flags;
                // crouching at 10.3 clears them.
                if ((Clock.Time - __instance.m_enterTime) > 0.5f)
                {
                    Slide_Manager.can_slide_boost = true;
                    Slide_Manager.can_slide_jump_boost = true;
                }
                else
                {
                    Slide_Manager.can_slide_boost = false;
                    Slide_Manager.can_slide_jump_boost = false;
                }
            }            
        }
    }


    [HarmonyPatch(typeof(PLOC_Jump))]
    static class Patch_PLOC_Jump
    {
        [HarmonyPatch(nameof(PLOC_Jump.Enter))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void Enter(PLOC_Jump __instance)//not Use "m_desiredJumpType"
        {
            //return if is_allowed is false
            if (!Slide_Manager.is_allowed)
                return;

            // The debug line is visible only when chat logging is on.
            Logs.debugChat($"Jump from {__instance.m_owner.Locomotion.m_lastStateEnum}");
            //本当は前の状態がスライディングの時だけだけど、なぜか遷移時間が0で何にも相手にされないので妥協
            //Jump-Speed-Reset
            if (__instance.m_owner.Locomotion.m_lastStateEnum == PlayerLocomotion.PLOC_State.Crouch)//歩いてジャンプでバグるので
            {
                // True only after a slide longer than 0.25 s; see Crouch.Exit.
                if (Slide_Manager.can_slide_jump)
                {
                    if (Slide_Manager.can_slide_jump_boost)
                    {
                        // The boost trades vertical speed for horizontal speed and guarantees at
                        // least 1.3 times run speed; with runMoveSpeed 5 the floor is 6.5.
                        __instance.m_owner.Locomotion.VerticalVelocity *= 0.8f;
                        __instance.m_owner.Locomotion.HorizontalVelocity *= 1.3f;
                        if (__instance.m_owner.Locomotion.HorizontalVelocity.magnitude < (__instance.m_owner.PlayerData.runMoveSpeed * 1.3f))
                            __instance.m_owner.Locomotion.HorizontalVelocity = __instance.m_owner.Locomotion.HorizontalVelocity.normalized
                                                                               * __instance.m_owner.PlayerData.runMoveSpeed
                                                                               * 1.3f;
                    }
                    // The air cap follows the current speed, up to 1.6 times run speed, which is 8
                    // with runMoveSpeed 5.
                    __instance.m_maxHorizontalVelocity = Mathf.Clamp(
                           __instance.m_owner.Locomotion.HorizontalVelocity.magnitude,
                           __instance.m_owner.PlayerData.airMoveSpeed,
                           __instance.m_owner.PlayerData.runMoveSpeed * 1.6f
                           );//昔ながらの部分は、move5.7から始まる、スリップで6になるっぽい、実質+0.3の無限ジャンプ
                    // Remembered so later non-slide jumps from Crouch can keep most of this speed.
                    Slide_Manager.last_slide_jump_speed = __instance.m_maxHorizontalVelocity;

                    Logs.debugChat($"Slide Jump!");
                }
                else
                {
                    if (Slide_Manager.jump_speed_lock == false)//Auto Copy-velocity
                    {
                        float HV = __instance.m_owner.Locomotion.HorizontalVelocity.magnitude;
                        // The remembered speed can only drop to the current speed here, never
                        // rise.
                        if (HV < Slide_Manager.last_slide_jump_speed)
                        {
                            Slide_Manager.last_slide_jump_speed = HV;
                        }
                        // Clamping last between the cap and 97 % of last always yields 97 % of
                        // last. Chained jumps from 8 give caps of 7.76, then about 7.53.
                        if (__instance.m_maxHorizontalVelocity < (Slide_Manager.last_slide_jump_speed * 0.97f))//Min limit under 97% 
                        {
                            Slide_Manager.last_slide_jump_speed = Mathf.Clamp(
                                Slide_Manager.last_slide_jump_speed,
                                __instance.m_maxHorizontalVelocity,
                                Slide_Manager.last_slide_jump_speed * 0.97f
                                );

                            __instance.m_maxHorizontalVelocity = Slide_Manager.last_slide_jump_speed;
                        }
                    }
                }
            }
            else
            {
                // A jump not taken from Crouch arms the boost for the next slide.
                Slide_Manager.can_slide_boost = true;
            }
            // Slide-jump flags are spent by any jump, whichever branch ran.
            Slide_Manager.can_slide_jump = false;
            Slide_Manager.can_slide_jump_boost = false;

            //Can Speed Decrease Enable
            Slide_Manager.jump_speed_lock = false;
        }
    }

    [HarmonyPatch(typeof(PLOC_Fall))]
    static class Patch_PLOC_Fall
    {
        [HarmonyPatch(nameof(PLOC_Fall.Enter))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void Enter(PLOC_Fall __instance)
        {
            //return if is_allowed is false
            if (!Slide_Manager.is_allowed)
                return;
            Logs.debugChat($"Fall from {__instance.m_owner.Locomotion.m_currentStateEnum}");
            // Sliding off a ledge straight from Crouch sets the air cap from current speed, up to
            // twice run speed.
            if ((__instance.m_owner.Locomotion.m_lastStateEnum == PlayerLocomotion.PLOC_State.Crouch) 
                && (__instance.m_owner.Locomotion.m_currentStateEnum == PlayerLocomotion.PLOC_State.Fall))
            {
                __instance.m_maxHorizontalVelocity = Mathf.Clamp(
                       __instance.m_owner.Locomotion.HorizontalVelocity.magnitude,
                       __instance.m_owner.PlayerData.airMoveSpeed,
                       __instance.m_owner.PlayerData.runMoveSpeed * 2.0f
                       );
                Slide_Manager.last_slide_jump_speed = __instance.m_maxHorizontalVelocity;
            }
        }
    }

    [HarmonyPatch(typeof(PLOC_Crouch))]
    static class Patch_PLOC_Crouch
    {
        [HarmonyPatch(nameof(PLOC_Crouch.Enter))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void Enter(PLOC_Crouch __instance)
        {
            //return if is_allowed is false
            if (!Slide_Manager.is_allowed)
                return;

            float HV = __instance.m_owner.Locomotion.HorizontalVelocity.magnitude;

            //滑るかの判定
            if ((Slide_Manager.can_slide_boost) || (HV >= (__instance.m_owner.PlayerData.walkMoveSpeed * 1.1f)))
            {
                Slide_Manager.is_gliding = true;
                Slide_Manager.start_slide_time = Clock.Time;
                Slide_Manager.start_slow_time = Clock.Time;
            }

            // Reset so only this crouch's Exit can grant a slide jump.
            Slide_Manager.can_slide_jump = false;
            Slide_Manager.can_slide_jump_boost = false;

            Logs.debugChat($"start Crouch {Clock.Time},rig vec{HV}");
        }

        [HarmonyPatch(nameof(PLOC_Crouch.Exit))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void Exit(PLOC_Crouch __instance)
        {
            //return if is_allowed is false
            if (!Slide_Manager.is_allowed)
                return;

            if (Slide_Manager.is_gliding)
            {
                Slide_Manager.can_slide_jump = false;
                Slide_Manager.jump_speed_lock = false;
                //滑った時間のチェック
                float endTimer = Clock.Time - Slide_Manager.start_slide_time;
                // Slides longer than 0.25 s give a slide jump. A shorter slide with a boost
                // pending instead locks the next jump's speed.
                if (endTimer > 0.25f)//これ以下はリセット
                {
                    Slide_Manager.can_slide_jump = true;
                }
                else
                {
                    if (Slide_Manager.can_slide_jump_boost)
                    {
                        Slide_Manager.jump_speed_lock = true;
                    }
                }
                if (!Slide_Manager.is_boost_gliding)
                    Slide_Manager.can_slide_jump_boost = false;
            }
            // Cleared on every exit, gliding or not.
            Slide_Manager.is_gliding = false;
            Slide_Manager.is_boost_gliding = false;
            Slide_Manager.can_slide_boost = false;

            Logs.debugChat($"end Crouch {Clock.Time}");
        }

        [HarmonyPatch(nameof(PLOC_Crouch.FixedUpdate))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void FixedUpdate(PLOC_Crouch __instance)
        {
            //return if is_allowed is false
            if (!Slide_Manager.is_allowed)
                return;

            // These values feed only the debug line below.
            float VV = __instance.m_owner.Locomotion.VerticalVelocity.magnitude;
            float HV = __instance.m_owner.Locomotion.HorizontalVelocity.magnitude;
            float AV = (__instance.m_owner.Locomotion.HorizontalVelocity + __instance.m_owner.Locomotion.VerticalVelocity).magnitude;

            float glidetimer = Clock.Time - Slide_Manager.start_slide_time;
            Logs.debugChat($"crouch {glidetimer}s {AV} V: {VV}, H:{HV} M:{Slide_Manager.glide_speedMulti}");
        }
    }

    [HarmonyPatch(typeof(PLOC_Base))]
    static class Patch_PLOC_Base
    {
        [HarmonyPatch(nameof(PLOC_Base.UpdateHorizontalVelocityOnGround))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void UpdateHorizontalVelocityOnGround(PLOC_Base __instance, float moveSpeed)
        {
            //return if is_allowed is false
            if (!Slide_Manager.is_allowed)
                return;

            //ジャンプからスライディングに切り替える時にバグるので、ここでブロック
            if ((Slide_Manager.stand_exit_check) 
                && (__instance.m_owner.Locomotion.m_currentStateEnum == PlayerLocomotion.PLOC_State.Stand))
            {
                // Landing in Stand from Jump or Fall puts back the velocity recorded when Stand
                // was entered.
                if ((__instance.m_owner.Locomotion.m_lastStateEnum == PlayerLocomotion.PLOC_State.Jump)
                    || (__instance.m_owner.Locomotion.m_lastStateEnum == PlayerLocomotion.PLOC_State.Fall))
                {
                    __instance.m_owner.Locomotion.HorizontalVelocity = Slide_Manager.jump_end_hvec;
                }
            }

        }
        /// <summary>
        /// Because __result is an out parameter, it is assigned before any return. Returning true
        /// lets the game's method run and overwrite it.
        /// </summary>
        [HarmonyPatch(nameof(PLOC_Base.GetHorizontalVelocityFromInput))]
        [HarmonyPrefix]
        [HarmonyWrapSafe]
        public static bool GetHorizontalVelocityFromInput(PLOC_Base __instance, out Vector3 __result, float moveSpeed)
        {
            //return if is_allowed is false
            __result = PLOC_Base.m_horVelInputCurrent;

            if (!Slide_Manager.is_allowed)
                return true;
            if (!Slide_Manager.is_gliding)//Skip-Jump
                return true;

            // A slope push also restarts the decay clock, so the multiplier goes back to 0.97 on
            // downhills.
            Vector3 moreSpeedBout = Slide_Manager.GetExtraSpeedFromGround(__instance.m_owner);
            if (moreSpeedBout.magnitude > 0)
            {
                Slide_Manager.start_slow_time = Clock.Time;
                __instance.m_owner.Locomotion.HorizontalVelocity += moreSpeedBout;
            }

            //Get Slow-Multi
            float mul = Slide_Manager.getSpeedMulti(__instance.m_owner);
            float speedNow = (__instance.m_owner.Locomotion.HorizontalVelocity * mul).magnitude;

            //Get Locomotion MoveVec

            Vector3 speedVec = __instance.m_owner.PlayerCharacterController.m_lastActualFixedMove;
            // The last fixed move scaled by 30 is compared with crouch speed; a move of 0.1 gives
            // 3.
            float speedBout = speedVec.magnitude * 30;

            float crouchSpeed = __instance.m_owner.PlayerData.crouchMoveSpeed;


            //Break Check
            if ((speedNow > crouchSpeed) && (speedBout > crouchSpeed))
            {

                // The enemy-collision modifier sets the upper bound. Speed 6 with modifier 1 keeps
                // 6; with modifier 0.5 it drops to 3.
                float rangeOfMov = __instance.m_owner.EnemyCollision.MoveSpeedModifier;

                float buffer = Mathf.Clamp(speedNow,
                                     crouchSpeed,
                                     speedNow * rangeOfMov
                                     );

                //Set Locomotion MoveVec
                PLOC_Base.m_horVelInputCurrent = __instance.m_owner.Locomotion.HorizontalVelocity.normalized * buffer;
                // The actual move direction, flattened and normalized, steers the velocity by 10 %
                // of the buffer; the sum is then scaled back to the buffer's length.
                Vector3 speedVecOnlyDir = speedVec;
                speedVecOnlyDir.y = 0;
                Vector3 speedVecOnlyDirNor = speedVecOnlyDir.normalized;

                PLOC_Base.m_horVelInputCurrent += speedVecOnlyDirNor * buffer * 0.1f;
                PLOC_Base.m_horVelInputCurrent = PLOC_Base.m_horVelInputCurrent.normalized * buffer;

                __result = PLOC_Base.m_horVelInputCurrent;
                // Returning false skips the game's input velocity for this step.
                return false;
            }
            else//to stop
            {
                // The slide ends when either the scaled speed or the measured movement reaches
                // crouch speed.
                Slide_Manager.is_gliding = false;
                Slide_Manager.is_boost_gliding = false;
            }

            return true;
        }
    }

    [HarmonyPatch(typeof(PLOC_Stand))]
    static class Patch_PLOC_Stand_Slide
    {
        [HarmonyPatch(nameof(PLOC_Stand.Enter))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void Enter(PLOC_Stand __instance)
        {
            // This postfix records state even when sliding is off; only patches that check
            // is_allowed read it.
            Slide_Manager.stand_exit_check = true;
            Slide_Manager.jump_end_hvec = __instance.m_owner.Locomotion.HorizontalVelocity;

        }

        [HarmonyPatch(nameof(PLOC_Stand.Exit))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void Exit(PLOC_Stand __instance)
        {
            // The rest of this method runs only when sliding is on; the debug line below always
            // runs.
            if (Slide_Manager.is_allowed)
            {
                if (Slide_Manager.stand_exit_check == false)//No-Jump
                {
                    Slide_Manager.can_slide_boost = false;
                }
            }
            Logs.debugChat($"Stand Exit to {__instance.m_owner.Locomotion.m_currentStateEnum}");
        }


    }


    /// <summary>
    /// Logs every state change, shown only when chat logging is on.
    /// </summary>
    [HarmonyPatch(typeof(PlayerLocomotion), nameof(PlayerLocomotion.ChangeState))]
    static class Patch_PlayerLocomotionChangeState
    {
        [HarmonyWrapSafe]
        public static void Prefix(PlayerLocomotion __instance, PlayerLocomotion.PLOC_State state)
        {
            Logs.debugChat($"{__instance.m_lastStateEnum} => {state}");
        }
    }
}
