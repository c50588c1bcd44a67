/*
 * Registers the plug-in and, on load, checks that the core library's version lies between 3.0.0
 * and 9999.999.99 and that the game's build revision is at most 34000. Only when both hold does it
 * apply every Harmony patch in the assembly, read three on/off settings from its own config file,
 * and copy them into the static is_allowed flags of the recoil, slide and run-reload managers.
 * Otherwise it logs an error and unloads itself.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Unity.IL2CPP;
using GameData;
using HarmonyLib;
using UnityEngine;

namespace APEX_Prisoners
{
    /// <summary>
    /// The same identifier names the Harmony instance and the config file below.
    /// </summary>
    [BepInPlugin("Localia.APEX_Prisoners", "APEX_Prisoners", "3.0.0")]
    [BepInDependency("dev.gtfomodding.gtfo-api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("Localia.LocaliaCore", BepInDependency.DependencyFlags.HardDependency)]
    public class EntryPoint : BasePlugin
    {
        //Core
        private Harmony m_Harmony;

        //config
        public static ConfigEntry<bool> is_allowed_recoil { get; private set; }
        /// <summary>
        /// Each of these three entries is bound once in Load and read there, never again.
        /// </summary>
        public static ConfigEntry<bool> is_allowed_slide { get; private set; }
        public static ConfigEntry<bool> is_allowed_RunReload { get; private set; }


        public override void Load()
        {
            // Both conditions must hold; an older core library or a revision above 34000 takes the
            // unload branch.
            if (LocaliaCore.API.is_Core_VersionSatisfy("3.0.0", "9999.999.99") && CellBuildData.GetRevision() <= 34000)
            {
                //Harmony setup
                m_Harmony = new Harmony("Localia.APEX_Prisoners");
                // Patches go live before the flags below are copied. Until then every manager flag
                // is false, so each patch returns early and leaves the game's behaviour alone.
                m_Harmony.PatchAll();


                //create config
                ConfigFile config = new ConfigFile(System.IO.Path.Combine(BepInEx.Paths.ConfigPath, "Localia.APEX_Prisoners.cfg"), true);

                //bind-config
                is_allowed_recoil = config.Bind<bool>("APEX: Prisoners", "Allow Recoil Reduce", true, "The recoil of the gun will be lowered when you move the mouse, making it easier for you to fire while moving.");
                is_allowed_slide = config.Bind<bool>("APEX: Prisoners", "Allow Super Slide", true, "You can use sliding for short acceleration, super jumping and fast downhill.");
                is_allowed_RunReload = config.Bind<bool>("APEX: Prisoners", "Allow Run-Reload", true, "You can reload your weapons while running, but there is a little speed penalty.");

                //Worker-flag
                Recoil_Manager.is_allowed = is_allowed_recoil.Value;
                Slide_Manager.is_allowed = is_allowed_slide.Value;
                // The values are copied once at load, so editing the config entries later does not
                // reach the managers.
                RunReload_Manager.is_allowed = is_allowed_RunReload.Value;

                Logs.Info("OK");
            }
            else
            {
                Logs.Error("The plugin has expired, please update.");
                // On this branch no patches were applied and no config was bound.
                this.Unload();
            }
        }
    }
}
