/*
 * Tests the recoil feature on aimed shots of a local player. Each test gets a fresh player from
 * Host.NewPlayer and turns recoil on. It fills a recoil block whose three ranges each hold one
 * value, so an unchanged kick is (2, 1) scaled to length 3. Shoot feeds mouse input to the camera
 * frame by frame at 60 fps, then fires and asks a recoil system for the kick. The tests expect
 * recent movement before an aimed shot to shorten the kick down to fixed floors, other shots to
 * keep 3, and the block's ranges to hold their values again after every shot.
 */
using GameData;
using Gear;
using Player;
using UnityEngine;
using Xunit;

namespace APEX_Prisoners.Tests
{
    public class RecoilTests
    {
        readonly PlayerAgent player = Host.NewPlayer();
        readonly BulletWeapon weapon;
        readonly LookCameraController camera = new LookCameraController();
        readonly RecoilDataBlock block = new RecoilDataBlock();

        public RecoilTests()
        {
            // The weapon gets the player's own item holder, so the aim flag set next is the one
            // both share.
            weapon = new BulletWeapon { Owner = player, FPItemHolder = player.FPItemHolder };
            player.FPItemHolder.ItemAimTrigger = true;
            // Must come after the player field, whose Host.NewPlayer call runs as a field
            // initializer before this body and turns every feature off.
            Recoil_Manager.is_allowed = true;
            // One value a range: the kick is (2, 1) scaled to a length of 3.
            block.verticalScale.Min = block.verticalScale.Max = 2;
            block.horizontalScale.Min = block.horizontalScale.Max = 1;
            block.power.Min = block.power.Max = 3;
        }

        /// <summary>
        /// Frames at 60 fps with the given mouse input, then a shot on the last frame.
        /// </summary>
        Vector2 Shoot(Vector2 mouse, int frames)
        {
            // Clock.Time moves before each camera update, so each frame's input has its own time
            // and 10 frames cover 10/60 ≈ 0.167 s.
            for (int i = 0; i < frames; i++)
            {
                Clock.Time += 1 / 60f;
                camera.m_lookInputMouse = mouse;
                camera.MouseLookUpdate();
            }
            // Fire comes before ApplyRecoil, as in a shot; a new FPS_RecoilSystem each time is
            // harmless, since the stub one keeps no state.
            weapon.Fire();
            return new FPS_RecoilSystem().ApplyRecoil(false, block);
        }

        void AssertBlockIsBack()
        {
            Assert.Equal((2f, 2f), (block.verticalScale.Min, block.verticalScale.Max));
            Assert.Equal((1f, 1f), (block.horizontalScale.Min, block.horizontalScale.Max));
            Assert.Equal((3f, 3f), (block.power.Min, block.power.Max));
        }

        [Fact]
        public void Mouse_movement_before_an_aimed_shot_lowers_its_recoil()
        {
            float still = Shoot(new Vector2(0, 0), 10).magnitude;
            // The same block serves both shots, so it must be back to its values before the second
            // one, or that shot would start from changed ranges.
            AssertBlockIsBack();
            float moving = Shoot(new Vector2(0.1f, 0.1f), 10).magnitude;
            AssertBlockIsBack();

            Assert.Equal(3f, still, 4);
            Assert.True(moving < still);
        }

        [Fact]
        public void Hip_shots_other_players_and_the_feature_off_keep_the_full_kick()
        {
            Vector2 sweep = new Vector2(0.5f, 0.5f);
            player.FPItemHolder.ItemAimTrigger = false;
            // A hip shot: the same sweep leaves the kick at 3.
            Assert.Equal(3f, Shoot(sweep, 10).magnitude, 4);

            player.FPItemHolder.ItemAimTrigger = true;
            // Aimed, but the weapon's owner is not the local player.
            player.IsLocallyOwned = false;
            Assert.Equal(3f, Shoot(sweep, 10).magnitude, 4);

            player.IsLocallyOwned = true;
            Recoil_Manager.is_allowed = false;
            Assert.Equal(3f, Shoot(sweep, 10).magnitude, 4);
            // With the feature off the power range also stays at 3.
            Assert.Equal(3f, block.power.Min);
        }

        [Fact]
        public void Only_the_last_007_s_of_movement_counts_and_samples_older_than_01_s_are_dropped()
        {
            // One still shot first, then 20 frames, 0.333 s, of sweeping with no shot.
            Shoot(new Vector2(0, 0), 1);
            for (int i = 0; i < 20; i++)
            {
                Clock.Time += 1 / 60f;
                camera.m_lookInputMouse = new Vector2(0.5f, 0.5f);
                camera.MouseLookUpdate();
            }
            // The keys are times; this holds only if none is more than 0.1 s before Clock.Time, so
            // older samples must be gone.
            Assert.All(Recoil_Manager.mouse_pitch.Keys, time => Assert.True(time + 0.1f >= Clock.Time));

            // The mouse stops five frames (0.083 s) before the shot.
            Assert.Equal(3f, Shoot(new Vector2(0, 0), 5).magnitude, 4);
        }

        [Fact]
        public void A_large_sweep_stops_at_the_floors_of_both_multipliers()
        {
            // An input of 5 on both axes in every frame.
            Vector2 kick = Shoot(new Vector2(5, 5), 10);

            // (2, 1) at a length of 3; the vertical part takes 0.5 (still moving) x 0.2 (yaw floor),
            // the horizontal part 0.3 (pitch floor) x 0.5 (still moving).
            float length = 3 / System.MathF.Sqrt(5);
            // Length 3/√5 ≈ 1.3416, so x = 2 × 1.3416 × 0.5 × 0.2 ≈ 0.2683 and y = 1.3416 × 0.3 ×
            // 0.5 ≈ 0.2012.
            Assert.Equal(2 * length * 0.5f * 0.2f, kick.x, 4);
            Assert.Equal(1 * length * 0.3f * 0.5f, kick.y, 4);
            AssertBlockIsBack();
        }
    }
}
