/*
 * Tests the slide feature through the locomotion states. Each test runs the player, crouches and
 * then steps fixed updates of 1/30 s with Host.FixedUpdate, which first records the last step's
 * real move and then returns the horizontal speed. The tests expect a boosted slide after a 0.4 s
 * run that slows every step and gives way to crouch speed, and no boost after 0.2 s or with the
 * feature off. They also expect a downhill push on sloped ground, slide jumps that are boosted and
 * capped or keep their speed after a short slide, and an air cap raised by a fall from a crouch.
 */
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;
using static Player.PlayerLocomotion;

namespace APEX_Prisoners.Tests
{
    public class SlideTests
    {
        readonly PlayerAgent player = Host.NewPlayer();
        readonly PlayerLocomotion locomotion;

        public SlideTests()
        {
            locomotion = player.Locomotion;
            Slide_Manager.is_allowed = true;
            // Slide_Manager's fields are static and keep the last test's values, so each test
            // clears the flags; the slope test also changes Physics.groundNormal, which is reset
            // below.
            Slide_Manager.can_slide_boost = Slide_Manager.is_gliding = Slide_Manager.is_boost_gliding = false;
            Slide_Manager.can_slide_jump = Slide_Manager.can_slide_jump_boost = Slide_Manager.jump_speed_lock = false;
            Physics.groundNormal = Vector3.up;
        }

        /// <summary>
        /// Runs for the given time, then crouches: the change of state, then the run's Update in
        /// which the game sees the crouch.
        /// </summary>
        void RunThenCrouch(float runSeconds)
        {
            // ChangeState(Run) runs PLOC_Run.Enter, which stores Clock.Time in m_enterTime as the
            // start of the run.
            locomotion.ChangeState(PLOC_State.Run);
            // The 0.001 s slack absorbs float error in Clock.Time: a 0.4 s run stops after 12
            // steps (11 give 0.367, 12 give 0.4), and a 0.2 s run stops after 6.
            for (float start = Clock.Time; Clock.Time - start < runSeconds - 0.001f;)
                Host.FixedUpdate(player);
            locomotion.ChangeState(PLOC_State.Crouch);
            Host.State(player, PLOC_State.Run).Update();
        }

        PLOC_Jump JumpAfterSliding(int steps, float horizontalSpeed)
        {
            RunThenCrouch(0.4f);
            for (int i = 0; i < steps; i++)
                Host.FixedUpdate(player);
            PLOC_Jump jump = (PLOC_Jump)Host.State(player, PLOC_State.Jump);
            // A low cap of 1, so the tests can see whether entering the jump replaces it.
            jump.m_maxHorizontalVelocity = 1;
            locomotion.HorizontalVelocity = new Vector3(0, 0, horizontalSpeed);
            locomotion.VerticalVelocity = new Vector3(0, 4, 0);
            // The stub's PLOC_Jump.Enter does nothing, so any change to these velocities or the
            // cap happens on this change of state.
            locomotion.ChangeState(PLOC_State.Jump);
            return jump;
        }

        [Fact]
        public void Crouching_after_a_run_starts_a_boosted_slide_that_decays_and_ends_below_crouch_speed()
        {
            RunThenCrouch(0.4f);

            List<float> slide = new List<float>();
            // The first step in Crouch; the loop records speeds while the slide lasts, for at most
            // 200 steps, and leaves out the step that ended it.
            float speed = Host.FixedUpdate(player);
            for (int i = 0; i < 200 && Slide_Manager.is_gliding; i++)
            {
                slide.Add(speed);
                speed = Host.FixedUpdate(player);
            }

            // Above run speed, 5.7, so the slide starts boosted.
            Assert.True(slide[0] > 5.7f);
            for (int i = 1; i < slide.Count; i++)
                Assert.True(slide[i] < slide[i - 1]);
            Assert.True(slide[^1] > 2f);
            Assert.False(Slide_Manager.is_gliding);
            // The last slide speed is above 2, but one more decay by glide_speedMulti would take
            // it below crouch speed; the step that ends the slide gives the stub's crouch speed
            // exactly.
            Assert.True(slide[^1] * Slide_Manager.glide_speedMulti < 2f);
            Assert.Equal(2f, speed, 4);
        }

        [Fact]
        public void A_short_run_or_the_feature_off_gives_no_boost()
        {
            // 0.2 s is 6 steps; the first crouch step stays below run speed and no boosted glide
            // starts.
            RunThenCrouch(0.2f);
            Assert.True(Host.FixedUpdate(player) < 5.7f);
            Assert.False(Slide_Manager.is_boost_gliding);

            // Back to Stand, then the same 0.4 s run that boosted above, now with the feature off.
            locomotion.ChangeState(PLOC_State.Stand);
            Slide_Manager.is_allowed = false;
            RunThenCrouch(0.4f);
            // A plain crouch step: crouchMoveSpeed along forward.
            Assert.Equal(2f, Host.FixedUpdate(player), 4);
        }

        [Fact]
        public void Slopes_push_the_slide_downhill_and_flat_ground_does_not()
        {
            // A horizontal real move.
            player.PlayerCharacterController.m_lastActualFixedMove = new Vector3(0, 0, 0.2f);
            Assert.Equal(0f, Slide_Manager.GetExtraSpeedFromGround(player).magnitude);

            // A steep move on a flat hit is measured again from three points: still flat ground.
            player.PlayerCharacterController.m_lastActualFixedMove = new Vector3(0, 0.2f, 0.2f);
            Assert.Equal(0f, Slide_Manager.GetExtraSpeedFromGround(player).magnitude);

            // 30 degrees, rising towards -x: downhill is +x.
            Physics.groundNormal = new Vector3(0.5f, 0.8660254f, 0);
            // The stub casts every ray against the one plane, so the triangle's normal is the
            // plane's, (sin 30°, cos 30°, 0).
            Vector3 triangle = Slide_Manager.GetGroundNormalFromTriangle(player);
            Assert.Equal(0.5f, triangle.x, 4);
            Assert.Equal(0.8660254f, triangle.y, 4);

            player.PlayerCharacterController.m_lastActualFixedMove = new Vector3(0, 0, 0.2f);
            // The push is horizontal along +x, downhill, with length 0.5, the size of the normal's
            // horizontal part.
            Vector3 push = Slide_Manager.GetExtraSpeedFromGround(player);
            Assert.Equal(0.5f, push.x, 4);
            Assert.Equal(0f, push.y, 4);
            Assert.Equal(0f, push.z, 4);
        }

        [Fact]
        public void A_slide_jump_after_a_long_enough_boosted_slide_is_boosted_and_capped()
        {
            // 10 slide steps, then a jump with 4 across and 4 up; expected are 5.7 × 1.3 = 7.41
            // across, 4 × 0.8 = 3.2 up and a cap of 7.41.
            PLOC_Jump jump = JumpAfterSliding(10, 4f);
            Assert.Equal(5.7f * 1.3f, locomotion.HorizontalVelocity.magnitude, 4);
            Assert.Equal(3.2f, locomotion.VerticalVelocity.y, 4);
            Assert.Equal(5.7f * 1.3f, jump.m_maxHorizontalVelocity, 4);

            // Leaves Jump before the second run and slide.
            locomotion.ChangeState(PLOC_State.Stand);
            // With 8 given, the speed is 8 × 1.3 = 10.4 while the cap is 5.7 × 1.6 = 9.12, below
            // that speed.
            jump = JumpAfterSliding(10, 8f);
            Assert.Equal(8f * 1.3f, locomotion.HorizontalVelocity.magnitude, 4);
            Assert.Equal(5.7f * 1.6f, jump.m_maxHorizontalVelocity, 4);
        }

        [Fact]
        public void A_short_boosted_slide_locks_the_jump_speed()
        {
            // Set before the slide, which then lasts only 2 steps.
            Slide_Manager.last_slide_jump_speed = 9;
            PLOC_Jump jump = JumpAfterSliding(2, 8f);

            // The cap of 1 set before the jump stays, and the 8 given is not boosted.
            Assert.Equal(1f, jump.m_maxHorizontalVelocity);
            Assert.Equal(8f, locomotion.HorizontalVelocity.magnitude, 4);
        }

        [Fact]
        public void A_fall_from_a_crouch_raises_the_air_cap_and_landing_keeps_the_air_velocity()
        {
            locomotion.ChangeState(PLOC_State.Crouch);
            // 20 while crouched, but the fall's cap becomes 5.7 × 2 = 11.4.
            locomotion.HorizontalVelocity = new Vector3(0, 0, 20);
            locomotion.ChangeState(PLOC_State.Fall);
            Assert.Equal(5.7f * 2, ((PLOC_Fall)Host.State(player, PLOC_State.Fall)).m_maxHorizontalVelocity, 4);

            locomotion.ChangeState(PLOC_State.Jump);
            locomotion.HorizontalVelocity = new Vector3(3, 0, 4);
            locomotion.ChangeState(PLOC_State.Stand);
            PLOC_Base stand = Host.State(player, PLOC_State.Stand);
            // A landing from Jump into Stand; the first Update keeps the air velocity (3, 0, 4),
            // where the stub's Stand.Update alone gives (0, 0, 2.5).
            stand.Update();
            Assert.Equal(3f, locomotion.HorizontalVelocity.x);
            Assert.Equal(4f, locomotion.HorizontalVelocity.z);

            // The second Update gives the stub's walk velocity, 2.5 along forward.
            stand.Update();
            Assert.Equal(2.5f, locomotion.HorizontalVelocity.z);
        }
    }
}
