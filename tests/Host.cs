using HarmonyLib;
using Player;
using Xunit;

// The managers and Clock.Time are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace APEX_Prisoners.Tests
{
    /// <summary>
    /// Plays the game's part behind the expiry check: the patches are applied once, under the
    /// tests' own Harmony id, as the lines after the check in EntryPoint.Load apply them.
    /// </summary>
    static class Host
    {
        const float FixedStep = 1 / 30f;

        static Host() => new Harmony("APEX_Prisoners.Tests").PatchAll(typeof(EntryPoint).Assembly);

        /// <summary>
        /// A local player standing still, with every feature off until the test turns its own on.
        /// </summary>
        public static PlayerAgent NewPlayer()
        {
            Recoil_Manager.is_allowed = false;
            Slide_Manager.is_allowed = false;
            RunReload_Manager.is_allowed = false;
            Clock.Time = 100;
            PlayerAgent player = new PlayerAgent { IsLocallyOwned = true };
            player.PlayerData.walkMoveSpeed = 2.5f;
            player.PlayerData.runMoveSpeed = 5.7f;
            player.PlayerData.airMoveSpeed = 3f;
            player.PlayerData.crouchMoveSpeed = 2f;
            return player;
        }

        public static PLOC_Base State(PlayerAgent player, PlayerLocomotion.PLOC_State state) => player.Locomotion.m_states[(int)state];

        /// <summary>
        /// One fixed step of the current state. The real move of the last step is set first, as
        /// the character controller leaves it; at 1/30 s a step, 30 times the move is the speed.
        /// </summary>
        public static float FixedUpdate(PlayerAgent player)
        {
            Clock.Time += FixedStep;
            player.PlayerCharacterController.m_lastActualFixedMove = player.Locomotion.HorizontalVelocity * FixedStep;
            State(player, player.Locomotion.m_currentStateEnum).FixedUpdate();
            return player.Locomotion.HorizontalVelocity.magnitude;
        }
    }
}
