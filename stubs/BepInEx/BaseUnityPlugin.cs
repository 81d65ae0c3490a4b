// Stand-in for the BepInEx loader: the plug-in base class and its attributes.
using System;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        public ManualLogSource Logger { get; set; }
        public ConfigFile Config { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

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
