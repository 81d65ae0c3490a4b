// Stand-in for the BepInEx loader: the plug-in base class and its attributes.
using System;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        public ManualLogSource Logger { get; }
        public ConfigFile Config { get; }

        /// <summary>Ready before Awake, as the loader gives them: a log named after the plug-in and its own settings file.</summary>
        protected BaseUnityPlugin()
        {
            var metadata = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(metadata.Name);
            Config = new ConfigFile(System.IO.Path.Combine(Paths.ConfigPath, metadata.GUID + ".cfg"), false);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }

        /// <summary>
        /// The version argument is ignored here, whereas BepInEx parses it into the attribute's
        /// Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        /// <summary>
        /// Both arguments are dropped here, whereas BepInEx keeps the GUID and flags.
        /// </summary>
        public BepInDependency(string guid, DependencyFlags flags) { }
    }

    public static class Paths
    {
        public static string ConfigPath { get; set; }
    }
}

namespace BepInEx.Bootstrap
{
    public class PluginInfo
    {
    }

    public static class Chainloader
    {
        public static System.Collections.Generic.Dictionary<string, PluginInfo> PluginInfos { get; } = new System.Collections.Generic.Dictionary<string, PluginInfo>();
    }
}
