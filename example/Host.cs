// The host's part: what BepInEx and the game do to start the plug-in, and no more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;

namespace GalvoVel.Example
{
    public static class Host
    {
        public const string PluginGuid = "com.Renvirix.GalvoVel";

        /// <summary>
        /// Starts the plug-in in a fresh game under gameDir: the hook chains, the game's events and its
        /// text are emptied, the loader is pointed at the game folder with this plug-in and the given
        /// companions registered, the plug-in is added to a GameObject (Unity runs its Awake), and
        /// the game's content load asks the content pack providers for their packs.
        /// </summary>
        public static MainPlugin Start(string gameDir, IEnumerable<string> companionGuids)
        {
            HookEndpointManager.Clear();
            Language.Clear();
            foreach (Type type in typeof(HookEndpointManager).Assembly.GetTypes())
                foreach (EventInfo gameEvent in type.GetEvents(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                    type.GetField(gameEvent.Name, BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);

            Paths.ConfigPath = Path.Combine(gameDir, "BepInEx", "config");
            Chainloader.PluginInfos.Clear();
            foreach (string guid in companionGuids.Prepend(PluginGuid))
                Chainloader.PluginInfos[guid] = new PluginInfo();

            // The companions load first, as this plug-in's dependencies: each whose plug-in class is here is added as BepInEx adds it.
            var manager = new GameObject("BepInEx_Manager");
            Type[] stubTypes = typeof(BaseUnityPlugin).Assembly.GetTypes();
            foreach (string guid in companionGuids)
            {
                Type companion = stubTypes.FirstOrDefault(type => type.GetCustomAttribute<BepInPlugin>()?.GUID == guid);
                if (companion != null)
                    manager.AddComponent(companion);
            }
            MainPlugin plugin = manager.AddComponent<MainPlugin>();
            ContentManager.LoadContent();
            RoR2Application.FinishLoad();
            return plugin;
        }

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: example DIR [GUID…]");
                return 2;
            }
            try
            {
                Start(args[0], args.Skip(1));
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return 1;
            }
        }
    }
}
