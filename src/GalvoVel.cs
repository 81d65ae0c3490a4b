/*
 * Entry point that BepInEx loads as a plugin. Awake runs once and wires the mod together in a
 * fixed order: logging first, then content packs, then settings, then the change modules. The
 * dependency attributes require only R2API. The other listed plugins are optional, and when
 * present they are loaded before this one. Log is a thin static wrapper over the plugin's logger
 * that any class can call once Init has run.
 */
using BepInEx;
using MonoMod.RuntimeDetour;

namespace GalvoVel
{
    [BepInPlugin("com.Renvirix.GalvoVel", "GalvoVel", "1.11.0")]
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)] // These are the dependencies, which force you / the client to have them installed on loading the game. They are imported by what is in the brackets.
    [BepInDependency("com.kking117.FlatItemBuff", BepInDependency.DependencyFlags.SoftDependency)] // These are completely optional, and just makes them load before this code loads. They are imported by what is in the brackets.
    [BepInDependency("bubbet.bubbetsitems", BepInDependency.DependencyFlags.SoftDependency)]  // For the above to work, the two must match. For example "com.kking117.FlatItemBuff" for FlatItemBuff 
    [BepInDependency("com.TeamMoonstorm", BepInDependency.DependencyFlags.SoftDependency)]    // This makes sure the other mod loads BEFORE this mod. This is optional to have, but you can use it for other purposes.
    [BepInDependency("acanthi.seekingthevoid", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("shirograhm.TooManyItems", BepInDependency.DependencyFlags.SoftDependency)] // Extra stuff for modded interactions
    [BepInDependency("com.Zenithrium.vanillaVoid", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.pittabread.Meltdown", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.Hex3.Nautilus", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("RigsInRags.RigsArsenal", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.groovesalad.GrooveSaladSpikestripContent", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("Samuel17.SuperCyanTweaks", BepInDependency.DependencyFlags.SoftDependency)]
    public class MainPlugin : BaseUnityPlugin // This is what makes the mod actual use the BepInEx Framework, and is Required for you to have.
    {
        public void Awake()
        {
            // This must run first because every Log method dereferences the stored source, so a
            // log call before this line would throw a NullReferenceException.
            Log.Init(Logger);
            new Modules.ContentPacks().Initialize();
            // Settings are bound from BepInEx's config file before Changes.Main is created, so
            // they are already loaded when the change modules are built and initialized.
            Changes.Configs.SetupConfig(Config);
            var main = new Changes.Main();
            main.Initialize();
        }
    }
    
    internal static class Log
    {
        /// <summary>
        /// Stored statically so any class can log without holding a reference to the plugin; it
        /// stays null until Init runs.
        /// </summary>
        private static BepInEx.Logging.ManualLogSource _logSource;
        internal static void Init(BepInEx.Logging.ManualLogSource logSource) => _logSource = logSource;
        internal static void Debug(object data) => _logSource.LogDebug(data);
        internal static void Error(object data) => _logSource.LogError(data);
        internal static void Fatal(object data) => _logSource.LogFatal(data);
        internal static void Info(object data) => _logSource.LogInfo(data);
        internal static void Message(object data) => _logSource.LogMessage(data);
        internal static void Warning(object data) => _logSource.LogWarning(data);
    }
}
