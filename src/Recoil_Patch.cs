/*
 * Lowers weapon recoil for the local player when the mouse moved just before an aimed shot. Every
 * mouse-look update stores the absolute look input in two shared dictionaries, keyed by clock
 * time, and drops entries older than 0.1 s. When the weapon is aimed and locally owned, the fire
 * prefix sums the entries from the last 0.07 s into total_pitch and total_yaw, sets is_aiming and
 * empties both dictionaries. The ApplyRecoil prefix saves the recoil data's ranges and collapses
 * them to one scaled vector, and its postfix restores the saved ranges. The order fire,
 * ApplyRecoil prefix, ApplyRecoil postfix is what makes this work.
 */
using System;
using System.Collections.Generic;
using Player;
using BepInEx.Unity.IL2CPP.Utils;
using UnityEngine;
using HarmonyLib;
using Gear;
using SNetwork;
using GameData;


namespace APEX_Prisoners
{
    /// <summary>
    /// Static state that all three patch classes in this file read and write.
    /// </summary>
    public static class Recoil_Manager
    {
        /// <summary>
        /// Set by the fire prefix and cleared at the end of every ApplyRecoil prefix, so it applies
        /// to at most one recoil application.
        /// </summary>
        public static bool is_aiming = false;
        public static bool is_allowed = false;

        /// <summary>
        /// Sums of absolute look input over the 0.07 s before a shot; they are reset on each aimed,
        /// locally owned fire.
        /// </summary>
        public static float total_pitch = 0;
        public static float total_yaw = 0;

        public static float tem_spread = 0;

        /// <summary>
        /// Copies of the recoil data's ranges taken in the ApplyRecoil prefix, written back by the
        /// postfix.
        /// </summary>
        public static float verticalScale_min;
        public static float verticalScale_max;

        public static float horizontalScale_min;
        public static float horizontalScale_max;

        public static float power_min;
        public static float power_max;

        /// <summary>
        /// Signed look input from the latest look update, used only to test whether the mouse is
        /// still moving on that axis.
        /// </summary>
        public static float last_yaw;
        public static float last_pitch;

        /// <summary>
        /// Both dictionaries are written and removed under the same time key, so a key found in one
        /// is expected in the other. Two updates with the same Clock.Time overwrite one entry.
        /// </summary>
        public static Dictionary<float, float> mouse_pitch = new Dictionary<float, float>();
        public static Dictionary<float, float> mouse_yaw = new Dictionary<float, float>();
    }

    [HarmonyPatch(typeof(LookCameraController), "MouseLookUpdate")]
    static class Patch_LookCameraControllerMouseLookUpdate
    {
        [HarmonyWrapSafe]
        public static void Postfix(LookCameraController __instance)
        {
            //절대값 % 감시창 설정
            if (Recoil_Manager.mouse_pitch.Count > 0)
            {
                // The keys are copied first because removing entries while enumerating the
                // dictionary itself would throw.
                List<float> keyList = new List<float>(Recoil_Manager.mouse_pitch.Keys);
                float key;
                for (int i = 0; i < keyList.Count; i++)
                {
                    key = keyList[i];
                    // For example, at time 5.00 a key of 4.85 is removed and a key of 4.95 stays.
                    if (key + 0.1f < Clock.Time)//0.1초 이상, 빠른 첫 인식
                    {
                        Recoil_Manager.mouse_pitch.Remove(key);
                        Recoil_Manager.mouse_yaw.Remove(key);
                    }
                }
            }
            // Absolute values, so opposite mouse directions add up rather than cancel in the sums.
            Recoil_Manager.mouse_pitch[Clock.Time] = Math.Abs(__instance.m_lookInputMouse.y);
            Recoil_Manager.mouse_yaw[Clock.Time] = Math.Abs(__instance.m_lookInputMouse.x);

            Recoil_Manager.last_pitch = __instance.m_lookInputMouse.y;
            Recoil_Manager.last_yaw = __instance.m_lookInputMouse.x;
        }
    }

    [HarmonyPatch(typeof(BulletWeapon), "Fire")]
    static class Patch_BulletWeaponFire
    {
        [HarmonyWrapSafe]
        public static void Prefix(BulletWeapon __instance)
        {
            //return if is_allowed is false
            if (!Recoil_Manager.is_allowed)
                return;
            //射撃前触発処理
            //Can Movement Recoil?
            if ((__instance.FPItemHolder.ItemAimTrigger) && (__instance.Owner.IsLocallyOwned))
            {
                // The ApplyRecoil prefix reads this flag to decide whether to rescale recoil.
                Recoil_Manager.is_aiming = true;

                Recoil_Manager.total_yaw = 0;
                Recoil_Manager.total_pitch = 0;

                foreach (float key in Recoil_Manager.mouse_pitch.Keys)
                {
                    // Only entries from the last 0.07 s count; at time 5.00, keys from 4.93 onward
                    // are summed.
                    if (key >= (Clock.Time - 0.07f))
                    {
                        Recoil_Manager.total_yaw += Recoil_Manager.mouse_yaw[key];
                        Recoil_Manager.total_pitch += Recoil_Manager.mouse_pitch[key];
                    }
                }
                // Cleared so the next shot measures only movement made after this one.
                Recoil_Manager.mouse_pitch.Clear();
                Recoil_Manager.mouse_yaw.Clear();
            }


        }
    }

    [HarmonyPatch(typeof(FPS_RecoilSystem))]
    static class Patch_FPS_RecoilSystem
    {
        /// <summary>
        /// Returns true in every path, so the game's own ApplyRecoil always runs, with the altered
        /// ranges when aiming.
        /// </summary>
        [HarmonyPatch(nameof(FPS_RecoilSystem.ApplyRecoil))]
        [HarmonyPrefix]
        [HarmonyWrapSafe]
        public static bool ApplyRecoil_prefix(FPS_RecoilSystem __instance, Vector2 __result, bool resetSimilarity, RecoilDataBlock recoilData)
        {
            //return if is_allowed is false
            if (!Recoil_Manager.is_allowed)
                return true;
            //Setup Recoil-Setting
            Recoil_Manager.horizontalScale_min = recoilData.horizontalScale.Min;
            // Saved before any change so the postfix can restore the weapon's real ranges.
            Recoil_Manager.horizontalScale_max = recoilData.horizontalScale.Max;
            Recoil_Manager.verticalScale_min = recoilData.verticalScale.Min;
            Recoil_Manager.verticalScale_max = recoilData.verticalScale.Max;
            Recoil_Manager.power_min = recoilData.power.Min;
            Recoil_Manager.power_max = recoilData.power.Max;

            if (Recoil_Manager.is_aiming)
            {
                // x holds the vertical component and y holds the horizontal one, matching the
                // write-back below.
                Vector2 self_recoilVec = new Vector2(recoilData.verticalScale.GetRandom(), recoilData.horizontalScale.GetRandom());
                float randomPower = recoilData.power.GetRandom();

                //Recoil-Data
                // After normalizing, the vector's length equals the random power. For example,
                // (3,4) with power 2 becomes (1.2,1.6).
                self_recoilVec.Normalize();
                self_recoilVec *= randomPower;

                Logs.debugChat($"V:{self_recoilVec.x}, H:{self_recoilVec.y} ");

                //Pitch-Cal
                float verAxis_Plus_Multi = 1;
                float verAxis_Min_Multi = 1;

                // Pitch movement halves the vertical component while the mouse is still moving
                // vertically, and shrinks the horizontal component once the summed pitch passes
                // 0.26.
                if (Recoil_Manager.total_pitch > 0.0001f) //If Shake
                {
                    if (Math.Abs(Recoil_Manager.last_pitch) > 0.001f)
                    {
                        verAxis_Plus_Multi = 0.5f;
                    }
                    if (Recoil_Manager.total_pitch > 0.26f)
                    {
                        // For example, total_pitch 0.5 with |y| 0.5 gives 1 - 0.5/2 = 0.75. The
                        // result is floored at 0.3.
                        verAxis_Min_Multi = 1 - Recoil_Manager.total_pitch / (Math.Abs(self_recoilVec.y) * 4);
                        if (verAxis_Min_Multi <= 0.3f)
                            verAxis_Min_Multi = 0.3f;

                        Logs.debugChat($"pitch:[{Recoil_Manager.last_pitch}]{Recoil_Manager.total_pitch} => H:{self_recoilVec.y}, " +
                            $"multi:{verAxis_Min_Multi} ");
                    }
                }

                //Yaw-cal
                float horzAxis_Plus_Multi = 1;
                float horzAxis_Min_Multi = 1;

                // The yaw path mirrors the pitch path: still moving sideways halves the horizontal
                // component, and large summed yaw shrinks the vertical one.
                if (Recoil_Manager.total_yaw > 0.001f) //If Shake
                {
                    if (Math.Abs(Recoil_Manager.last_yaw) > 0.0001f)
                    {
                        horzAxis_Plus_Multi = 0.5f;
                    }
                    if (Recoil_Manager.total_yaw > 0.26f)
                    {
                        // For example, total_yaw 0.4 with |x| 1.0 gives 0.6. The divisor has no
                        // factor of 4 here, and the floor is 0.2.
                        horzAxis_Min_Multi = 1 - Recoil_Manager.total_yaw / (Math.Abs(self_recoilVec.x) * 1);
                        if (horzAxis_Min_Multi <= 0.2f)
                            horzAxis_Min_Multi = 0.2f;

                        Logs.debugChat($"YAW:[{Recoil_Manager.last_yaw}]{Recoil_Manager.total_yaw} => V:{self_recoilVec.x}, multi:{horzAxis_Min_Multi}");
                    }
                }

                //Write-recoil-Data
                self_recoilVec.x *= verAxis_Plus_Multi * horzAxis_Min_Multi;
                // Each component combines the halving from one axis with the reduction from the
                // other axis.
                self_recoilVec.y *= verAxis_Min_Multi * horzAxis_Plus_Multi;

                float spread = self_recoilVec.magnitude;

                // Setting Min equal to Max makes the game's own random draw return exactly this
                // scaled vector.
                recoilData.power.Min = spread;
                recoilData.power.Max = spread;
                recoilData.horizontalScale.Min = self_recoilVec.y;
                recoilData.horizontalScale.Max = self_recoilVec.y;
                recoilData.verticalScale.Min = self_recoilVec.x;
                recoilData.verticalScale.Max = self_recoilVec.x;
            }
            // Cleared on every call, aimed or not, so totals from an earlier shot are never
            // reused.
            Recoil_Manager.is_aiming = false;
            return true;
        }

        /// <summary>
        /// Restores the ranges saved by the prefix, so the changed values last for one ApplyRecoil
        /// call only.
        /// </summary>
        [HarmonyPatch(nameof(FPS_RecoilSystem.ApplyRecoil))]
        [HarmonyPostfix]
        [HarmonyWrapSafe]
        public static void ApplyRecoil_postfix(FPS_RecoilSystem __instance, Vector2 __result, bool resetSimilarity, RecoilDataBlock recoilData)
        {
            //return if is_allowed is false
            if (!Recoil_Manager.is_allowed)
                return;
            //Settings Recoil-Setting
            recoilData.horizontalScale.Min = Recoil_Manager.horizontalScale_min;
            recoilData.horizontalScale.Max = Recoil_Manager.horizontalScale_max;
            recoilData.verticalScale.Min = Recoil_Manager.verticalScale_min;
            recoilData.verticalScale.Max = Recoil_Manager.verticalScale_max;
            recoilData.power.Min = Recoil_Manager.power_min;
            recoilData.power.Max = Recoil_Manager.power_max;
        }
    }

}
