using System.Collections.Generic;
using System.IO;
using BepInEx.Logging;
using GalvoVel.Example;
using RoR2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalvoVel.Tests
{
    /// <summary>Starts the plug-in through the host in a new game folder and makes bodies as the game would.</summary>
    internal static class Game
    {
        public static string NewFolder() => Path.Combine(Path.GetTempPath(), "GalvoVelTests", Path.GetRandomFileName());

        public static string ConfigFolder(string gameFolder) => Path.Combine(gameFolder, "BepInEx", "config", "com.Renvirix.GalvoVel");

        /// <summary>Starts the plug-in, then a run, as a player starting a game.</summary>
        public static MainPlugin Start(params string[] companions)
        {
            foreach (CharacterMaster master in new List<CharacterMaster>(CharacterMaster.readOnlyInstancesList))
                Object.Destroy(master.gameObject); // the last game's characters are gone
            MainPlugin plugin = Host.Start(NewFolder(), companions);
            new GameObject("Run").AddComponent<Run>();
            return plugin;
        }

        /// <summary>Runs the start and gives the log lines it printed.</summary>
        public static List<string> StartLogged(string gameFolder, params string[] companions)
        {
            var lines = new List<string>();
            var console = ManualLogSource.Output;
            ManualLogSource.Output = lines.Add;
            try
            {
                Host.Start(gameFolder, companions);
            }
            finally
            {
                ManualLogSource.Output = console;
            }
            return lines;
        }

        /// <summary>A master with its inventory and a living body of the team, tied together.</summary>
        public static CharacterBody Body(TeamIndex team = TeamIndex.Player)
        {
            var masterObject = new GameObject("Master");
            masterObject.AddComponent<Inventory>();
            CharacterMaster master = masterObject.AddComponent<CharacterMaster>();
            var bodyObject = new GameObject("Body");
            bodyObject.AddComponent<HealthComponent>();
            bodyObject.AddComponent<TeamComponent>().teamIndex = team;
            bodyObject.AddComponent<SkillLocator>();
            CharacterBody body = bodyObject.AddComponent<CharacterBody>();
            body.master = master;
            Time.time += Time.deltaTime; // the next frame: Unity starts the new body
            return body;
        }
    }
}
