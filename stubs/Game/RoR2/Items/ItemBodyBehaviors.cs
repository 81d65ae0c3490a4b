// Stand-in for the game: small item behaviours of the RoR2.Items namespace that the plug-in hooks, edits or names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2.Orbs;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2.Items
{
    // Cloaks its body for a while when the body falls to low health, then cools down.
    public class PhasingBodyBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => RoR2Content.Items.Phasing;

        private const float cooldownDuration = 30f;

        public float buffDuration = 5f;
        public GameObject effectPrefab;

        public void FixedUpdate() =>
            HookEndpointManager.Run<On.RoR2.Items.PhasingBodyBehavior.orig_FixedUpdate>(MethodBase.GetCurrentMethod(), FixedUpdateBody)(this);

        private static void FixedUpdateBody(PhasingBodyBehavior self)
        {
            CharacterBody body = self.body;
            if (body == null || body.healthComponent == null || !body.healthComponent.alive || !body.healthComponent.isHealthLow)
            {
                return;
            }
            if (body.hasCloakBuff || body.HasBuff(RoR2Content.Buffs.PhasingCooldown))
            {
                return;
            }
            body.AddTimedBuff(RoR2Content.Buffs.Cloak, self.buffDuration);
            body.AddTimedBuff(RoR2Content.Buffs.CloakSpeed, self.buffDuration);
            body.AddTimedBuff(RoR2Content.Buffs.PhasingCooldown, cooldownDuration);
        }
    }

    // Fires a devil orb at the nearest enemy while its body sprints.
    public class SprintWispBodyBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => RoR2Content.Items.SprintWisp;

        private const float fireRange = 40f;

        public GameObject projectilePrefab;

        public TeamIndex teamIndex => body != null && body.teamComponent != null ? body.teamComponent.teamIndex : TeamIndex.None;

        public void Fire()
        {
            var search = new BullseyeSearch
            {
                searchOrigin = body.corePosition,
                teamMaskFilter = TeamMask.GetEnemyTeams(teamIndex),
                maxDistanceFilter = fireRange,
                sortMode = BullseyeSearch.SortMode.Distance,
                filterByLoS = false
            };
            search.RefreshCandidates();
            HurtBox target = search.GetResults().FirstOrDefault();
            if (target == null)
            {
                return;
            }
            DevilOrb orb = new DevilOrb
            {
                origin = body.corePosition,
                target = target
            };
            OrbManager.instance.AddOrb(orb);
        }
    }

    // Shocks the enemies near its body every interval.
    public class ShockNearbyBodyBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => RoR2Content.Items.ShockNearby;

        private const float shockInterval = 0.5f;

        private float shockTimer;

        public void FixedUpdate()
        {
            if (!NetworkServer.active || body == null)
            {
                return;
            }
            shockTimer += Time.fixedDeltaTime;
            if (shockTimer < shockInterval)
            {
                return;
            }
            shockTimer -= shockInterval;
            float damageCoefficient = 2f;
            float range = 35f;
            var hurtBoxes = new List<HurtBox>();
            new SphereSearch
            {
                origin = body.corePosition,
                radius = range,
                mask = LayerIndex.entityPrecise.mask
            }.RefreshCandidates().FilterCandidatesByHurtBoxTeam(TeamMask.GetEnemyTeams(body.teamComponent.teamIndex)).FilterCandidatesByDistinctHurtBoxEntities().GetHurtBoxes(hurtBoxes);
            foreach (HurtBox hurtBox in hurtBoxes)
            {
                hurtBox.healthComponent.TakeDamage(new DamageInfo
                {
                    attacker = body.gameObject,
                    inflictor = gameObject,
                    damage = body.damage * damageCoefficient,
                    position = hurtBox.transform.position,
                    crit = body.RollCrit(),
                    damageColorIndex = DamageColorIndex.Item,
                    inflictedHurtbox = hurtBox
                });
            }
        }
    }

    // Has each drone its body's master owns throw dynamite at the nearest enemy every interval.
    public class DroneDynamiteBehaviour : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => DLC3Content.Items.DronesDropDynamite;

        private const float throwInterval = 3f;
        private const float throwRange = 60f;

        private static readonly GameObject dynamitePrefab = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/DronesDropDynamite/DroneDynamiteProjectile.prefab").WaitForCompletion();

        private float throwTimer;

        public void FixedUpdate()
        {
            if (!NetworkServer.active || body == null || body.master == null)
            {
                return;
            }
            throwTimer += Time.fixedDeltaTime;
            if (throwTimer < throwInterval)
            {
                return;
            }
            throwTimer -= throwInterval;
            float damageCoefficient = 2.4f + 0.85f * (stack - 1);
            foreach (CharacterMaster minion in CharacterMaster.readOnlyInstancesList)
            {
                CharacterBody drone = minion.minionOwnership != null && minion.minionOwnership.ownerMaster == body.master ? minion.GetBody() : null;
                if (drone == null || !drone.IsDrone)
                {
                    continue;
                }
                var search = new BullseyeSearch
                {
                    searchOrigin = drone.corePosition,
                    teamMaskFilter = TeamMask.GetEnemyTeams(drone.teamComponent.teamIndex),
                    maxDistanceFilter = throwRange,
                    sortMode = BullseyeSearch.SortMode.Distance,
                    filterByLoS = false
                };
                search.RefreshCandidates();
                HurtBox target = search.GetResults().FirstOrDefault();
                if (target == null)
                {
                    continue;
                }
                ProjectileManager.instance.FireProjectile(new FireProjectileInfo
                {
                    projectilePrefab = dynamitePrefab,
                    position = drone.corePosition,
                    rotation = Quaternion.LookRotation(target.transform.position - drone.corePosition),
                    owner = body.gameObject,
                    target = target.gameObject,
                    damage = body.damage * damageCoefficient,
                    crit = body.RollCrit(),
                    damageColorIndex = DamageColorIndex.Item
                });
            }
        }
    }

    // Summons an allied beetle guard near its body every interval, up to one guard per stack.
    public class BeetleGlandBodyBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => RoR2Content.Items.BeetleGland;

        private const float summonInterval = 30f;

        private static readonly CharacterSpawnCard guardSpawnCard = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<CharacterSpawnCard>("SpawnCards/CharacterSpawnCards/cscBeetleGuardAlly").WaitForCompletion();

        private readonly List<GameObject> guards = new List<GameObject>();
        private float summonTimer;

        public void FixedUpdate()
        {
            if (!NetworkServer.active || body == null || DirectorCore.instance == null)
            {
                return;
            }
            summonTimer += Time.fixedDeltaTime;
            if (summonTimer < summonInterval)
            {
                return;
            }
            summonTimer = 0f;
            guards.RemoveAll(guard => guard == null);
            if (guards.Count >= stack)
            {
                return;
            }
            var request = new DirectorSpawnRequest(guardSpawnCard, new DirectorPlacementRule
            {
                placementMode = DirectorPlacementRule.PlacementMode.Approximate,
                position = body.corePosition,
                minDistance = 3f,
                maxDistance = 40f
            }, new Xoroshiro128Plus(Run.instance != null ? Run.instance.seed : 0UL));
            request.teamIndexOverride = body.teamComponent.teamIndex;
            request.ignoreTeamMemberLimit = true;
            request.onSpawnedServer = OnGuardSpawned;
            DirectorCore.instance.TrySpawnObject(request);
        }

        private void OnGuardSpawned(SpawnCard.SpawnResult result)
        {
            if (result.success && result.spawnedInstance != null)
            {
                guards.Add(result.spawnedInstance);
            }
        }
    }

    // Carries the frost relic's icicle aura.
    public class IcicleBodyBehavior : BaseItemBodyBehavior
    {
        /// <summary>
        /// The stub only loads this prefab and never makes an aura from it. The game's behaviour
        /// spawns the icicle aura on the server while its body holds the item.
        /// </summary>
        public static GameObject icicleAuraPrefab = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Icicle/IcicleAura.prefab").WaitForCompletion();

        [ItemDefAssociation]
        private static ItemDef GetItemDef() =>
            HookEndpointManager.Run<Func<ItemDef>>(MethodBase.GetCurrentMethod(), GetItemDefBody)();

        private static ItemDef GetItemDefBody() => RoR2Content.Items.Icicle;
    }

    // Carries the genesis loop's nova: an object attached to its body whose state machine starts ready.
    public class VagrantNovaItemBodyAttachmentBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => RoR2Content.Items.NovaOnLowHealth;

        private GameObject attachment;

        /// <summary>
        /// This stub builds a bare local object and parents it under the body. The game instead
        /// spawns a networked body attachment from a prefab and attaches it to the body.
        /// </summary>
        private void Start()
        {
            attachment = new GameObject("VagrantNovaItemBodyAttachment");
            attachment.transform.SetParent(body.transform, false);
            attachment.AddComponent<EntityStateMachine>().initialStateType = new EntityStates.SerializableEntityStateType(typeof(EntityStates.VagrantNovaItem.ReadyState));
        }

        private void OnDestroy()
        {
            Destroy(attachment);
        }
    }

    // Shocks around its body's drones.
    public class DroneShockDamageBodyBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        public static ItemDef GetItemDef() =>
            HookEndpointManager.Run<Func<ItemDef>>(MethodBase.GetCurrentMethod(), GetItemDefBody)();

        private static ItemDef GetItemDefBody() => DLC3Content.Items.ShockDamageAura;
    }

    // Brands enemies its body's skills hit often enough.
    public class CausticPheromonesBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => DLC4Content.Items.CausticPheromones;

        // Only IL-edited by the plug-in. A brand is the game's soul-brand buff, which no content here holds.
        public void OnServerDamageDealt(DamageReport damageReport)
        {
            throw new NotSupportedException("CausticPheromonesBehavior.OnServerDamageDealt: branding needs the game's soul-brand buff, which no content here holds.");
        }
    }

    // Lets a thrown body carry its owner's movement items.
    public class PhysicsProjectileBehavior : MonoBehaviour
    {
        // A movement item is one tagged as sprint-related.
        public bool isMovementItem(ItemIndex index) =>
            HookEndpointManager.Run<On.RoR2.Items.PhysicsProjectileBehavior.orig_isMovementItem>(MethodBase.GetCurrentMethod(), IsMovementItemBody)(this, index);

        private static bool IsMovementItemBody(PhysicsProjectileBehavior self, ItemIndex index)
        {
            ItemDef itemDef = ItemCatalog.GetItemDef(index);
            return itemDef != null && itemDef.ContainsTag(ItemTag.SprintRelated);
        }
    }

    // Lengthens the life of temporary items its body picks up.
    public class DuplicatorBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => DLC3Content.Items.Duplicator;

        // Seconds a new temporary item lasts per stack.
        private const int decaySecondsPerStack = 10;

        // Only IL-edited by the plug-in.
        public float CalculateNewItemDecayDuration() => decaySecondsPerStack * stack;
    }
}
