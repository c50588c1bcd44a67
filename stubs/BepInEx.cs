// Stand-in for BepInEx, the IL2CPP mod loader that hosts this plug-in: only the members that src/
// uses. It loads nothing itself; the example program plays the loader's part.
using System;
using System.Collections.Generic;
using System.IO;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency = 1
        }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags)
        {
        }
    }

    public static class Paths
    {
        public static string ConfigPath { get; } = Path.Combine(AppContext.BaseDirectory, "config");
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }

    public class ConfigFile
    {
        public ConfigFile(string configPath, bool saveOnInit)
        {
        }

        /// <summary>
        /// Gives back the default value and ignores the section, key, description and file;
        /// BepInEx's ConfigFile.Bind returns the value saved in the config file when there is one.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) => new ConfigEntry<T> { Value = defaultValue };
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        readonly string sourceName;

        public ManualLogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogMessage(object data) => Log("Message", data);

        public void LogDebug(object data) => Log("Debug", data);

        public void LogError(object data) => Log("Error", data);

        void Log(string level, object data) => Console.WriteLine($"[{level}: {sourceName}] {data}");
    }

    public static class Logger
    {
        public static List<ManualLogSource> Sources { get; } = new List<ManualLogSource>();
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        public abstract void Load();

        public virtual void Unload()
        {
        }
    }
}

namespace BepInEx.Unity.IL2CPP.Utils
{
    // Recoil_Patch.cs and Slide_Patch.cs import this namespace and use nothing from it.
    public static class Unused
    {
    }
}
