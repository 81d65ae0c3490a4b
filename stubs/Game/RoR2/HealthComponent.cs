// Stand-in for the game: a character's health, shield and barrier, and the damage and healing that change them.
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace RoR2
{
    public class HealthComponent : NetworkBehaviour
    {
        /// <summary>The holder's counts of the items the damage and healing code reads, refreshed when its inventory changes.</summary>
        public struct ItemCounts
        {
            public int barrierOnOverHeal;
            public int parentEgg;
            public int novaOnHeal;
            public int healingPotion;
            public int fragileDamageBonus;
            public int unstableTransmitter;

            public ItemCounts(Inventory inventory)
            {
                barrierOnOverHeal = inventory.GetItemCountEffective(RoR2Content.Items.BarrierOnOverHeal);
                parentEgg = inventory.GetItemCountEffective(RoR2Content.Items.ParentEgg);
                novaOnHeal = inventory.GetItemCountEffective(RoR2Content.Items.NovaOnHeal);
                healingPotion = inventory.GetItemCountEffective(DLC1Content.Items.HealingPotion);
                fragileDamageBonus = inventory.GetItemCountEffective(DLC1Content.Items.FragileDamageBonus);
                unstableTransmitter = inventory.GetItemCountEffective(DLC2Content.Items.TeleportOnLowHealth);
            }
        }

        /// <summary>What the health bar shows, as fractions of the full combined health.</summary>
        public struct HealthBarValues
        {
            /// <summary>The share of the bar held back as delayed damage still to come.</summary>
            public float echoFraction;
        }

        /// <summary>The effects the damage code spawns (blank placeholders: no game art exists here).</summary>
        public static class AssetReferences
        {
            public static GameObject gainCoinsImpactEffectPrefab = Load(nameof(gainCoinsImpactEffectPrefab));
            public static GameObject crowbarImpactEffectPrefab = Load(nameof(crowbarImpactEffectPrefab));
            public static GameObject fragileDamageBonusBreakEffectPrefab = Load(nameof(fragileDamageBonusBreakEffectPrefab));
            public static GameObject executeEffectPrefab = Load(nameof(executeEffectPrefab));
            public static GameObject permanentDebuffEffectPrefab = Load(nameof(permanentDebuffEffectPrefab));

            private static GameObject Load(string name) => Addressables.LoadAssetAsync<GameObject>("HealthComponent/" + name).WaitForCompletion();
        }

        /// <summary>Health at or below this share of the full health counts as low.</summary>
        private const float lowHealthFraction = 0.25f;

        public CharacterBody body;

        public float health;
        public float shield;
        public float barrier;

        public ItemCounts itemCounts;

        /// <summary>Healing stored up to be paid out by the devil orbs (Little Disciple): filled by the plug-in, spent by whoever pays it.</summary>
        public float devilOrbHealPool;

        private Inventory subscribedInventory;

        public float Networkhealth
        {
            get => health;
            set => health = value;
        }

        public bool alive => health > 0f;

        /// <summary>The body's max health, lowered by its curse.</summary>
        public float fullHealth => body ? body.maxHealth / Math.Max(1f, body.cursePenalty) : 0f;

        public float fullShield => body ? body.maxShield / Math.Max(1f, body.cursePenalty) : 0f;

        public float fullBarrier => body ? body.maxBarrier : 0f;

        public float fullCombinedHealth => fullHealth + fullShield;

        public float missingHealth => Math.Max(0f, fullHealth - health);

        public float combinedHealth => health + shield + barrier;

        public float combinedHealthFraction => fullCombinedHealth > 0f ? (health + shield) / fullCombinedHealth : 0f;

        public bool isHealthLow => fullHealth > 0f && health / fullHealth <= lowHealthFraction;

        private void Awake()
        {
            // A copy made by Instantiate is not yet following any inventory.
            subscribedInventory = null;
            if (!body)
            {
                body = GetComponent<CharacterBody>();
            }
        }

        private void OnEnable() => WatchInventory();

        private void OnDisable()
        {
            if (subscribedInventory)
            {
                subscribedInventory.onInventoryChanged -= OnInventoryChanged;
                subscribedInventory = null;
            }
        }

        /// <summary>Follows the body's inventory (the master may be tied to the body after this component woke).</summary>
        internal void WatchInventory()
        {
            Inventory inventory = body ? body.inventory : null;
            if (subscribedInventory == inventory)
            {
                return;
            }
            if (subscribedInventory)
            {
                subscribedInventory.onInventoryChanged -= OnInventoryChanged;
            }
            subscribedInventory = inventory;
            if (subscribedInventory)
            {
                subscribedInventory.onInventoryChanged += OnInventoryChanged;
                OnInventoryChanged();
            }
        }

        public bool IsHealthBelowThreshold(float threshold) => IsHealthBelowThreshold(health, threshold);

        /// <summary>Whether the given health is under the given share of the full health.</summary>
        public bool IsHealthBelowThreshold(float health, float threshold) => fullHealth > 0f && health / fullHealth < threshold;

        #region Damage

        public void TakeDamage(DamageInfo damageInfo)
        {
            if (damageInfo == null || !alive)
            {
                return;
            }
            TakeDamageProcess(damageInfo);
        }

        /// <summary>One hit: barrier, then shield, then health take the damage; a hit that empties health, or leaves the victim within its execute threshold, kills.</summary>
        public void TakeDamageProcess(DamageInfo damageInfo) =>
            HookEndpointManager.Run<On.RoR2.HealthComponent.orig_TakeDamageProcess>(MethodBase.GetCurrentMethod(), TakeDamageProcessBody)(this, damageInfo);

        private static void TakeDamageProcessBody(HealthComponent self, DamageInfo damageInfo)
        {
            if (!self.alive || damageInfo.rejected)
            {
                return;
            }
            CharacterBody attackerBody = damageInfo.attacker ? damageInfo.attacker.GetComponent<CharacterBody>() : null;
            float damage = damageInfo.damage;
            if (damageInfo.crit)
            {
                damage *= attackerBody ? attackerBody.critMultiplier : 2f;
            }
            damage = Math.Max(0f, damage);
            bool nonLethal = (damageInfo.damageType.damageType & DamageType.NonLethal) != 0;

            float remaining = damage;
            float fromBarrier = Math.Min(self.barrier, remaining);
            self.barrier -= fromBarrier;
            remaining -= fromBarrier;
            float fromShield = Math.Min(self.shield, remaining);
            self.shield -= fromShield;
            remaining -= fromShield;
            float fromHealth = remaining;
            if (nonLethal)
            {
                fromHealth = Math.Min(fromHealth, Math.Max(0f, self.health - 1f));
            }
            self.health -= fromHealth;
            float dealt = fromBarrier + fromShield + fromHealth;

            if (self.body)
            {
                self.body.OnDamageDealtOrTaken(true);
            }
            if (attackerBody)
            {
                attackerBody.OnDamageDealtOrTaken(false);
            }

            var damageReport = new DamageReport(damageInfo, self, dealt);
            GlobalEventManager.ServerDamageDealt(damageReport);

            if (self.alive && self.body && !nonLethal)
            {
                float executeFraction = R2API.ExecuteAPI.GetExecuteFraction(self.body);
                if (executeFraction > 0f && self.combinedHealthFraction <= executeFraction)
                {
                    self.health = 0f;
                }
            }
            if (!self.alive)
            {
                self.health = 0f;
                GlobalEventManager.ServerCharacterDeath(damageReport);
            }
        }

        /// <summary>Kills the body outright, credited to the attacker if one is given.</summary>
        public void Suicide(GameObject killerOverride = null, GameObject inflictorOverride = null)
        {
            if (!alive)
            {
                return;
            }
            var damageInfo = new DamageInfo
            {
                damage = health + shield + barrier,
                attacker = killerOverride,
                inflictor = inflictorOverride,
                position = transform.position,
                procCoefficient = 0f,
                damageType = DamageType.BypassArmor
            };
            barrier = 0f;
            shield = 0f;
            health = 0f;
            GlobalEventManager.ServerCharacterDeath(new DamageReport(damageInfo, this, damageInfo.damage));
        }

        /// <summary>Sends the body away to another place on the stage: no stage layout exists here.</summary>
        public void DoWarp(GameObject warper, CharacterBody warperBody)
        {
            throw new NotSupportedException("HealthComponent.DoWarp: no stage layout exists here to warp a body to.");
        }

        /// <summary>A hit parried (checked inside the damage process; only IL-hooked).</summary>
        public void ProcParry(DamageInfo damageInfo)
        {
            damageInfo.rejected = true;
        }

        #endregion

        #region Healing and barrier

        /// <summary>Raises health by amount, up to full health; returns how much was healed.</summary>
        public float Heal(float amount, ProcChainMask procChainMask, bool nonRegen = true) =>
            HookEndpointManager.Run<On.RoR2.HealthComponent.orig_Heal>(MethodBase.GetCurrentMethod(), HealBody)(this, amount, procChainMask, nonRegen);

        private static float HealBody(HealthComponent self, float amount, ProcChainMask procChainMask, bool nonRegen)
        {
            if (!self.alive || amount <= 0f)
            {
                return 0f;
            }
            float before = self.health;
            self.health = Math.Min(self.health + amount, Math.Max(self.fullHealth, before));
            return self.health - before;
        }

        /// <summary>Heals a share of the full health.</summary>
        public float HealFraction(float fraction, ProcChainMask procChainMask) => Heal(fraction * fullHealth, procChainMask, true);

        /// <summary>Sends a heal to the target object's health component (the network message of a heal).</summary>
        public static void SendHeal(GameObject target, float amount, bool isCrit, bool healingDisabled) =>
            HookEndpointManager.Run<Action<GameObject, float, bool, bool>>(MethodBase.GetCurrentMethod(), SendHealBody)(target, amount, isCrit, healingDisabled);

        private static void SendHealBody(GameObject target, float amount, bool isCrit, bool healingDisabled)
        {
            if (healingDisabled || !target)
            {
                return;
            }
            HealthComponent healthComponent = target.GetComponent<HealthComponent>();
            if (healthComponent)
            {
                healthComponent.Heal(amount, default, true);
            }
        }

        /// <summary>Adds barrier, up to the body's max barrier.</summary>
        public void AddBarrier(float value) =>
            HookEndpointManager.Run<On.RoR2.HealthComponent.orig_AddBarrier>(MethodBase.GetCurrentMethod(), AddBarrierBody)(this, value);

        private static void AddBarrierBody(HealthComponent self, float value)
        {
            if (!self.alive || value <= 0f)
            {
                return;
            }
            self.barrier = Math.Min(self.barrier + value, self.fullBarrier);
        }

        /// <summary>How fast barrier decays, per second: the body's barrier decay rate.</summary>
        public float GetBarrierDecayRate() =>
            HookEndpointManager.Run<On.RoR2.HealthComponent.orig_GetBarrierDecayRate>(MethodBase.GetCurrentMethod(), GetBarrierDecayRateBody)(this);

        private static float GetBarrierDecayRateBody(HealthComponent self) => self.body ? self.body.barrierDecayRate : 0f;

        /// <summary>The server's physics step: barrier decays and regen heals over deltaTime.</summary>
        public void ServerFixedUpdate(float deltaTime) =>
            HookEndpointManager.Run<On.RoR2.HealthComponent.orig_ServerFixedUpdate>(MethodBase.GetCurrentMethod(), ServerFixedUpdateBody)(this, deltaTime);

        private static void ServerFixedUpdateBody(HealthComponent self, float deltaTime)
        {
            if (!self.alive)
            {
                return;
            }
            self.barrier = Math.Max(0f, self.barrier - self.GetBarrierDecayRate() * deltaTime);
            if (self.body && self.body.regen > 0f)
            {
                self.Heal(self.body.regen * deltaTime, default, false);
            }
        }

        private void FixedUpdate()
        {
            if (NetworkServer.active)
            {
                ServerFixedUpdate(Time.fixedDeltaTime);
            }
        }

        /// <summary>The health bar's values.</summary>
        public HealthBarValues GetHealthBarValues() =>
            HookEndpointManager.Run<On.RoR2.HealthComponent.orig_GetHealthBarValues>(MethodBase.GetCurrentMethod(), GetHealthBarValuesBody)(this);

        private static HealthBarValues GetHealthBarValuesBody(HealthComponent self)
        {
            float full = self.fullCombinedHealth;
            return new HealthBarValues
            {
                echoFraction = full > 0f && self.body ? Math.Min(1f, self.body.delayedDamageTotal / full) : 0f
            };
        }

        #endregion

        /// <summary>The holder's inventory changed: the item counts are read again.</summary>
        private void OnInventoryChanged() =>
            HookEndpointManager.Run<Action<HealthComponent>>(MethodBase.GetCurrentMethod(), OnInventoryChangedBody)(this);

        private static void OnInventoryChangedBody(HealthComponent self)
        {
            Inventory inventory = self.body ? self.body.inventory : null;
            self.itemCounts = inventory ? new ItemCounts(inventory) : default;
        }
    }
}
