/*
 * Tests reloading while running for a local player whose locomotion and item holder both report
 * running, with the feature on. The tests expect such a player to be allowed to reload and to run
 * at three quarters of run speed while the wielded item reloads. They also expect a refusal when
 * the player is not local or the feature is off, and a move from Stand into Run during a reload.
 */
using Player;
using Xunit;
using static Player.PlayerLocomotion;

namespace APEX_Prisoners.Tests
{
    public class RunReloadTests
    {
        readonly PlayerAgent player = Host.NewPlayer();
        readonly PlayerInventoryBase inventory;

        public RunReloadTests()
        {
            inventory = new PlayerInventoryBase { Owner = player };
            RunReload_Manager.is_allowed = true;
            player.Locomotion.IsRunning = true;
            player.FPItemHolder.IsRunning = true;
        }

        [Fact]
        public void A_running_player_reloads_and_runs_slower_while_reloading()
        {
            // The stub's CanReloadCurrent alone answers false for a running owner, so true here
            // comes from the patches.
            Assert.True(inventory.CanReloadCurrent());
            Assert.True(player.Locomotion.IsRunning);

            PLOC_Run run = (PLOC_Run)Host.State(player, PLOC_State.Run);
            player.FPItemHolder.WieldedItem.IsReloading = true;
            run.FixedUpdate();

            // The stub's run step alone sets 5.7 × m_speedScale along forward; expected is 5.7 ×
            // 0.75 = 4.275.
            Assert.Equal(5.7f * 0.75f, player.Locomotion.HorizontalVelocity.magnitude, 4);
            // The slowdown is not kept in m_speedScale, which stays 1.
            Assert.Equal(1f, run.m_speedScale);
        }

        [Fact]
        public void Only_the_local_player_with_the_feature_on_may_reload_while_running()
        {
            player.IsLocallyOwned = false;
            Assert.False(inventory.CanReloadCurrent());

            player.IsLocallyOwned = true;
            RunReload_Manager.is_allowed = false;
            Assert.False(inventory.CanReloadCurrent());
        }

        [Fact]
        public void Run_held_during_a_reload_starts_running_from_Stand()
        {
            player.FPItemHolder.WieldedItem.IsReloading = true;

            // The stub's Stand.Update moves to Run only while no reload is on, so reaching Run
            // here needs the patches.
            Host.State(player, PLOC_State.Stand).Update();

            Assert.Equal(PLOC_State.Run, player.Locomotion.m_currentStateEnum);
            Assert.True(player.FPItemHolder.WieldedItem.IsReloading);
        }
    }
}
