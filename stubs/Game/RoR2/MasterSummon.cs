// Stand-in for the game: summoning a character (a master from its prefab, then its body) on the summoner's side.
using System;
using UnityEngine;

namespace RoR2
{
    public class MasterSummon
    {
        public GameObject masterPrefab;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        /// <summary>The body whose team and master the summon joins.</summary>
        public GameObject summonerBodyObject;
        public TeamIndex? teamIndexOverride;
        /// <summary>An inventory whose items the summon starts with.</summary>
        public Inventory inventoryToCopy;
        /// <summary>Whether the summon takes the run's ambient level (the stand-in's run has none, so it keeps its own).</summary>
        public bool? useAmbientLevel;
        /// <summary>Whether the team's member limit is ignored (the stand-in sets no limit).</summary>
        public bool ignoreTeamMemberLimit;
        /// <summary>Runs on the new master before its body spawns.</summary>
        public Action<CharacterMaster> preSpawnSetupCallback;

        /// <summary>Makes the master, ties it to the summoner, runs the setup callback, then spawns and starts its body; null without a master prefab.</summary>
        public CharacterMaster Perform()
        {
            if (!masterPrefab)
            {
                return null;
            }
            GameObject masterObject = UnityEngine.Object.Instantiate(masterPrefab, position, rotation);
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            if (!master)
            {
                UnityEngine.Object.Destroy(masterObject);
                return null;
            }
            CharacterBody summonerBody = summonerBodyObject ? summonerBodyObject.GetComponent<CharacterBody>() : null;
            if (teamIndexOverride.HasValue)
            {
                master.teamIndex = teamIndexOverride.Value;
            }
            else if (summonerBody && summonerBody.teamComponent)
            {
                master.teamIndex = summonerBody.teamComponent.teamIndex;
            }
            if (summonerBody && summonerBody.master)
            {
                MinionOwnership ownership = master.minionOwnership ? master.minionOwnership : masterObject.AddComponent<MinionOwnership>();
                ownership.SetOwner(summonerBody.master);
            }
            if (inventoryToCopy && master.inventory)
            {
                master.inventory.CopyItemsFrom(inventoryToCopy);
            }
            preSpawnSetupCallback?.Invoke(master);
            if (master.bodyPrefab)
            {
                GameObject bodyObject = UnityEngine.Object.Instantiate(master.bodyPrefab, position, rotation);
                CharacterBody body = bodyObject.GetComponent<CharacterBody>();
                if (body)
                {
                    if (body.teamComponent)
                    {
                        body.teamComponent.teamIndex = master.teamIndex;
                    }
                    body.master = master;
                    Scheduler.StartNow(body);
                }
            }
            return master;
        }
    }
}
