// Stand-in for the game: the character master (the lasting part of a character: inventory, money, team, its body).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class CharacterMaster : NetworkBehaviour
    {
        private static readonly List<CharacterMaster> instancesListValue = new List<CharacterMaster>();

        /// <summary>Every live master.</summary>
        public static readonly ReadOnlyCollection<CharacterMaster> readOnlyInstancesList = new ReadOnlyCollection<CharacterMaster>(instancesListValue);

        /// <summary>Every live master (the same list as readOnlyInstancesList).</summary>
        public static IReadOnlyList<CharacterMaster> instancesList => instancesListValue;

        /// <summary>Raised with the amount each time the master collects money.</summary>
        public event Action<float> OnGoldCollected;

        /// <summary>The body this master spawns as.</summary>
        public GameObject bodyPrefab;

        /// <summary>The body this master is playing now (tied by CharacterBody.master).</summary>
        public GameObject bodyInstanceObject;

        public MasterCatalog.MasterIndex masterIndex;

        public TeamIndex teamIndex;

        public bool isBoss;

        public uint money;

        public float luck;

        private bool deadAndOutOfLives;

        private Inventory cachedInventory;
        private MinionOwnership cachedMinionOwnership;
        private PlayerCharacterMasterController cachedPlayerCharacterMasterController;

        public Inventory inventory => cachedInventory ? cachedInventory : (cachedInventory = GetComponent<Inventory>());

        public MinionOwnership minionOwnership => cachedMinionOwnership ? cachedMinionOwnership : (cachedMinionOwnership = GetComponent<MinionOwnership>());

        public PlayerCharacterMasterController playerCharacterMasterController =>
            cachedPlayerCharacterMasterController ? cachedPlayerCharacterMasterController : (cachedPlayerCharacterMasterController = GetComponent<PlayerCharacterMasterController>());

        public bool hasBody => GetBody();

        // A master made on a placeholder prefab stands for one of the game's masters, each of which names its
        // body: without one, it spawns as a placeholder body prefab named after it.
        private void Awake()
        {
            if (!bodyPrefab && gameObject.isPlaceholder)
            {
                bodyPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/" + gameObject.name.Replace("(Clone)", "").Replace("Master", "Body"));
            }
        }

        private void OnEnable() => instancesListValue.Add(this);

        private void OnDisable() => instancesListValue.Remove(this);

        public CharacterBody GetBody()
        {
            if (!bodyInstanceObject)
            {
                return null;
            }
            CharacterBody body = bodyInstanceObject.GetComponent<CharacterBody>();
            return body && body.master == this ? body : null;
        }

        /// <summary>Adds money; a collection (rather than a transfer) is announced to OnGoldCollected.</summary>
        public void GiveMoney(uint amount, bool isCollected)
        {
            money += amount;
            if (isCollected)
            {
                OnGoldCollected?.Invoke(amount);
            }
        }

        /// <summary>How many deployables of one kind this master may keep at once.</summary>
        public int GetDeployableSameSlotLimit(DeployableSlot slot) =>
            HookEndpointManager.Run<On.RoR2.CharacterMaster.orig_GetDeployableSameSlotLimit>(MethodBase.GetCurrentMethod(), GetDeployableSameSlotLimitBody)(this, slot);

        private static int GetDeployableSameSlotLimitBody(CharacterMaster self, DeployableSlot slot)
        {
            throw new NotSupportedException("CharacterMaster.GetDeployableSameSlotLimit: the stock deployable limits are not part of the stand-in.");
        }

        /// <summary>A new stage began: the server tells each master.</summary>
        public void OnServerStageBegin(Stage stage) =>
            HookEndpointManager.Run<On.RoR2.CharacterMaster.orig_OnServerStageBegin>(MethodBase.GetCurrentMethod(), OnServerStageBeginBody)(this, stage);

        private static void OnServerStageBeginBody(CharacterMaster self, Stage stage)
        {
        }

        /// <summary>The master's body died.</summary>
        public void OnBodyDeath(CharacterBody body)
        {
            if (NetworkServer.active)
            {
                deadAndOutOfLives = !TryReviveOnBodyDeath(body);
            }
        }

        /// <summary>Whether the master's body died and nothing brought it back.</summary>
        public bool IsDeadAndOutOfLivesServer() => deadAndOutOfLives && !(GetBody() && GetBody().healthComponent && GetBody().healthComponent.alive);

        /// <summary>Tries the master's ways back from death; none are part of the stand-in, so it revives no one.</summary>
        public bool TryReviveOnBodyDeath(CharacterBody body)
        {
            return false;
        }
    }

    /// <summary>Ties a minion's master to the master that owns it.</summary>
    public class MinionOwnership : NetworkBehaviour
    {
        public CharacterMaster ownerMaster { get; private set; }

        public void SetOwner(CharacterMaster newOwnerMaster)
        {
            ownerMaster = newOwnerMaster;
        }
    }

    /// <summary>Marks a master as a player's.</summary>
    public class PlayerCharacterMasterController : NetworkBehaviour
    {
        private static readonly List<PlayerCharacterMasterController> instancesList = new List<PlayerCharacterMasterController>();

        /// <summary>Every live player's master controller.</summary>
        public static readonly ReadOnlyCollection<PlayerCharacterMasterController> instances = new ReadOnlyCollection<PlayerCharacterMasterController>(instancesList);

        private CharacterMaster cachedMaster;

        public CharacterMaster master => cachedMaster ? cachedMaster : (cachedMaster = GetComponent<CharacterMaster>());

        /// <summary>Whether the player is connected (every player of a single-player host is).</summary>
        public bool isConnected => isActiveAndEnabled;

        private void OnEnable() => instancesList.Add(this);

        private void OnDisable() => instancesList.Remove(this);
    }
}
