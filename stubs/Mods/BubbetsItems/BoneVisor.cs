// Stand-in for the BubbetsItems companion: the Bone Visor item, its buff, and the bone shard it drops.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Mods;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace BubbetsItems.Items.BarrierItems
{
    public class BoneVisor : SharedBase
    {
        /// <summary>The buff a collected shard gives; it stacks.</summary>
        public static readonly BuffDef BuffDef = ModContent.Buff("BoneVisorBuff", canStack: true);

        /// <summary>The shard object that a drop copies: a team filter and the pickup.</summary>
        public static readonly GameObject ShardPrefab = MakeShardPrefab();

        public readonly ItemDef ItemDef = ModContent.Item("BoneVisor", "BUB_BONEVISOR_NAME", "BUB_BONEVISOR_PICKUP", "BUB_BONEVISOR_DESC");

        private static GameObject MakeShardPrefab()
        {
            var prefab = new GameObject("BoneShard");
            prefab.AddComponent<TeamFilter>();
            prefab.AddComponent<BonePickup>();
            return prefab;
        }

        /// <summary>The item's kill handler: runs its hook chain around the plain body.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDeath(DamageReport report) =>
            HookEndpointManager.Run<Action<BoneVisor, DamageReport>>(MethodBase.GetCurrentMethod(), OnDeathBody)(this, report);

        // A kill by a holder of the item drops one shard where the victim was, for the killer's team to collect.
        private static void OnDeathBody(BoneVisor self, DamageReport report)
        {
            if (!NetworkServer.active || !report.attackerBody || !report.attackerBody.inventory || !report.victim)
            {
                return;
            }
            if (report.attackerBody.inventory.GetItemCountEffective(self.ItemDef) <= 0)
            {
                return;
            }
            GameObject shard = Object.Instantiate(ShardPrefab, report.victim.transform.position, Quaternion.identity);
            shard.GetComponent<TeamFilter>().teamIndex = report.attackerTeamIndex;
            NetworkServer.Spawn(shard);
        }
    }

    /// <summary>A dropped bone shard: alive until collected, on the team of its filter; baseObject is the whole shard.</summary>
    public class BonePickup : MonoBehaviour
    {
        public bool alive = true;
        public TeamFilter teamFilter;
        public GameObject baseObject;

        private void Awake()
        {
            teamFilter = GetComponent<TeamFilter>();
            baseObject = gameObject;
        }

        /// <summary>A collider staying in the shard's trigger: runs its hook chain around the plain body.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTriggerStay(Collider other) =>
            HookEndpointManager.Run<Action<BonePickup, Collider>>(MethodBase.GetCurrentMethod(), OnTriggerStayBody)(this, other);

        private static void OnTriggerStayBody(BonePickup self, Collider other) =>
            throw new NotSupportedException("BubbetsItems.Items.BarrierItems.BonePickup.OnTriggerStay: the companion's own rule for what a collected shard grants is not part of the stand-in.");
    }
}
