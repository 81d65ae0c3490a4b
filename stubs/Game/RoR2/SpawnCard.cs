// Stand-in for the game: spawn cards, which tell the director what to spawn and where it may go.
using RoR2.Navigation;
using UnityEngine;

namespace RoR2
{
    public class SpawnCard : ScriptableObject
    {
        public enum EliteRules
        {
            Default,
            ArtifactOnly
        }

        public struct SpawnResult
        {
            public bool success;
            public GameObject spawnedInstance;
            public DirectorSpawnRequest spawnRequest;
        }

        public GameObject prefab;
        public bool sendOverNetwork;
        public HullClassification hullSize;
        public MapNodeGroup.GraphType nodeGraphType;
        public NodeFlags requiredFlags;
        public NodeFlags forbiddenFlags;
        public int directorCreditCost;
        public bool occupyPosition;
        public EliteRules eliteRules;

        // Makes a copy of the prefab at the place the director found.
        public virtual SpawnResult DoSpawn(Vector3 position, Quaternion rotation, DirectorSpawnRequest spawnRequest)
        {
            if (!prefab)
            {
                return new SpawnResult { success = false, spawnRequest = spawnRequest };
            }
            GameObject spawnedInstance = Object.Instantiate(prefab, position, rotation);
            return new SpawnResult { success = true, spawnedInstance = spawnedInstance, spawnRequest = spawnRequest };
        }
    }

    public class CharacterSpawnCard : SpawnCard
    {
        // Summons the master at the place the director found, on the request's team, so its body spawns with it;
        // the spawned instance is the master's object.
        public override SpawnResult DoSpawn(Vector3 position, Quaternion rotation, DirectorSpawnRequest spawnRequest)
        {
            CharacterMaster master = new MasterSummon
            {
                masterPrefab = prefab,
                position = position,
                rotation = rotation,
                teamIndexOverride = spawnRequest.teamIndexOverride,
                ignoreTeamMemberLimit = spawnRequest.ignoreTeamMemberLimit
            }.Perform();
            return new SpawnResult { success = master, spawnedInstance = master ? master.gameObject : null, spawnRequest = spawnRequest };
        }
    }

    public class InteractableSpawnCard : SpawnCard
    {
        public int maxSpawnsPerStage;
    }
}
