/*
 * Runs EntryPoint.Load as the loader would, with the console captured. It expects the expiry
 * message, all three features still off and no patches under Load's own Harmony id.
 */
using System;
using System.IO;
using HarmonyLib;
using Xunit;

namespace APEX_Prisoners.Tests
{
    public class StartTests
    {
        [Fact]
        public void Load_refuses_under_the_stand_ins_and_turns_nothing_on()
        {
            // The flags are static and other tests turn them on, so they start off here and the
            // asserts below show that Load left them off.
            Recoil_Manager.is_allowed = Slide_Manager.is_allowed = RunReload_Manager.is_allowed = false;
            StringWriter console = new StringWriter();
            TextWriter before = Console.Out;
            Console.SetOut(console);
            try
            {
                new EntryPoint().Load();
            }
            finally
            {
                // Restored in finally, so later output is not caught even if Load throws.
                Console.SetOut(before);
            }

            Assert.Contains("The plugin has expired, please update.", console.ToString());
            Assert.False(Recoil_Manager.is_allowed);
            Assert.False(Slide_Manager.is_allowed);
            Assert.False(RunReload_Manager.is_allowed);
            // The tests' own Harmony id from Host does not count here.
            Assert.False(Harmony.HasAnyPatches("Localia.APEX_Prisoners"));
        }
    }
}
