// The host's part: points the loader at a game folder and registers the plug-ins present, as BepInEx does.
using System.Collections.Generic;
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;

namespace GalvoVel.Example
{
    public static class Host
    {
        public const string PluginGuid = "com.Renvirix.GalvoVel";

        public static void Prepare(string gameDir, IEnumerable<string> companionGuids)
        {
            Paths.ConfigPath = Path.Combine(gameDir, "BepInEx", "config");
            Chainloader.PluginInfos.Clear();
            Chainloader.PluginInfos[PluginGuid] = new PluginInfo();
            foreach (string guid in companionGuids)
                Chainloader.PluginInfos[guid] = new PluginInfo();
        }

        public static int Main(string[] args)
        {
            Prepare(args[0], args[1..]);
            Changes.Configs.SetupConfig(null);
            return 0;
        }
    }
}
