// Stand-in for the game: the character body, its stats, buffs and item behaviours.
using System;
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace RoR2
{
    /// <summary>The size class of a body, as the navigation graph sorts them.</summary>
    public enum HullClassification
    {
        Human,
        Golem,
        BeetleQueen
    }

    public class CharacterBody : NetworkBehaviour
    {
        [Flags]
        public enum BodyFlags : uint
        {
            None = 0u,
            IgnoreKnockback = 1u << 0,
            IgnoreKnockup = 1u << 1,
            Mechanical = 1u << 2
        }

        public enum PickupClass
        {
            Minor,
            Buff,
            InBarrier
        }

        /// <summary>A buff stack with its own clock: timer is what is left, totalDuration what it was given.</summary>
        public class TimedBuff
        {
            public BuffIndex buffIndex;
            public float timer;
            public float totalDuration;
        }

        /// <summary>A component that an item adds to the body holding it; stack is the holder's item count.</summary>
        public class ItemBehavior : MonoBehaviour
        {
            public CharacterBody body;
            public int stack;
        }

        /// <summary>The effects the body code spawns (blank placeholders: no game art exists here).</summary>
        public static class CommonAssets
        {
            public static GameObject barrierOnCooldownPrefab = Load(nameof(barrierOnCooldownPrefab));
            public static GameObject knockbackFinEffect = Load(nameof(knockbackFinEffect));
            public static GameObject shockDamagePulseEffect = Load(nameof(shockDamagePulseEffect));

            private static GameObject Load(string name) => Addressables.LoadAssetAsync<GameObject>("CharacterBody/" + name).WaitForCompletion();
        }

        private static readonly List<CharacterBody> instancesListValue = new List<CharacterBody>();

        /// <summary>Every live body.</summary>
        public static IReadOnlyList<CharacterBody> instancesList => instancesListValue;

        /// <summary>Raised when a body gains the first stack of a buff.</summary>
        public static event Action<CharacterBody, BuffDef> onBuffFirstStackGained;

        /// <summary>Raised when a skill of this body is used (the host is the authority of every body).</summary>
        public event Action<GenericSkill> onSkillActivatedAuthority;

        // How long a body must go without dealing or taking damage to count as out of combat (and without taking it, out of danger).
        private const float outOfCombatDelay = 5f;
        private const float outOfDangerDelay = 7f;

        public BodyFlags bodyFlags;
        public HullClassification hullClassification;
        public float radius = 1f;

        // Base stats, the per-level growth and the level; RecalculateStats turns them into the stats below.
        public float baseMaxHealth = 100f;
        public float baseRegen;
        public float baseMaxShield;
        public float baseMoveSpeed = 7f;
        public float baseDamage = 12f;
        public float baseAttackSpeed = 1f;
        public float baseCrit = 1f;
        public float baseArmor;
        public int baseJumpCount = 1;
        public float baseJumpPower = 15f;
        public float levelMaxHealth;
        public float levelRegen;
        public float levelMaxShield;
        public float levelMoveSpeed;
        public float levelDamage;
        public float levelAttackSpeed;
        public float levelCrit;
        public float levelArmor;
        public float level = 1f;

        // The stats as last computed by RecalculateStats.
        public float maxHealth;
        public float regen;
        public float maxShield;
        public float moveSpeed;
        public float damage;
        public float attackSpeed;
        public float crit;
        public float critMultiplier = 2f;
        public float armor;
        public int maxJumpCount;
        public float jumpPower;
        public float maxBarrier;
        public float barrierDecayRate;
        public float cursePenalty = 1f;

        /// <summary>Whether the body's master is a player's.</summary>
        public bool isPlayerControlled => master && master.playerCharacterMasterController;
        /// <summary>Whether the body has spawned as many pickups (Elusive Antlers shards) as it may.</summary>
        public bool isSpawnPickupsMaxed;
        public bool isChampion;
        public bool isFlying;
        public bool isSprinting;

        public float outOfCombatStopwatch = outOfCombatDelay;
        public float outOfDangerStopwatch = outOfDangerDelay;

        /// <summary>The buffs held now, one entry per held buff.</summary>
        public readonly List<BuffIndex> activeBuffsList = new List<BuffIndex>();

        public List<TimedBuff> timedBuffs = new List<TimedBuff>();

        private Dictionary<BuffIndex, int> buffCounts = new Dictionary<BuffIndex, int>();

        private readonly List<(DamageInfo damageInfo, float timeLeft)> delayedDamage = new List<(DamageInfo, float)>();

        private CharacterMaster masterValue;
        private bool recalculating;
        private bool statsDirty;
        private float announcedLevel = 1f;
        private HealthComponent cachedHealthComponent;
        private TeamComponent cachedTeamComponent;
        private SkillLocator cachedSkillLocator;
        private CharacterMotor cachedCharacterMotor;
        private EquipmentSlot cachedEquipmentSlot;
        private InputBankTest cachedInputBank;
        private HurtBoxGroup cachedHurtBoxGroup;

        /// <summary>
        /// The master this body belongs to. Setting it ties the two (the master's GetBody finds this body) and hands
        /// the body the master's inventory: its changes reach OnInventoryChanged here and in the health component.
        /// </summary>
        public CharacterMaster master
        {
            get => masterValue;
            set
            {
                if (masterValue == value)
                {
                    return;
                }
                if (masterValue && masterValue.inventory)
                {
                    masterValue.inventory.onInventoryChanged -= OnInventoryChanged;
                }
                masterValue = value;
                if (masterValue)
                {
                    masterValue.bodyInstanceObject = gameObject;
                    if (masterValue.inventory)
                    {
                        masterValue.inventory.onInventoryChanged += OnInventoryChanged;
                    }
                }
                if (healthComponent)
                {
                    healthComponent.WatchInventory();
                }
                if (inventory)
                {
                    OnInventoryChanged();
                }
            }
        }

        public Inventory inventory => masterValue ? masterValue.inventory : null;

        // The sibling components, found on first ask so the order the components were added in does not matter.
        public HealthComponent healthComponent => cachedHealthComponent ? cachedHealthComponent : (cachedHealthComponent = GetComponent<HealthComponent>());

        public TeamComponent teamComponent => cachedTeamComponent ? cachedTeamComponent : (cachedTeamComponent = GetComponent<TeamComponent>());

        public SkillLocator skillLocator => cachedSkillLocator ? cachedSkillLocator : (cachedSkillLocator = GetComponent<SkillLocator>());

        public CharacterMotor characterMotor => cachedCharacterMotor ? cachedCharacterMotor : (cachedCharacterMotor = GetComponent<CharacterMotor>());

        public EquipmentSlot equipmentSlot => cachedEquipmentSlot ? cachedEquipmentSlot : (cachedEquipmentSlot = GetComponent<EquipmentSlot>());

        public InputBankTest inputBank => cachedInputBank ? cachedInputBank : (cachedInputBank = GetComponent<InputBankTest>());

        /// <summary>The body's main hurtbox: its hurtbox group's, or else the first hurtbox under it.</summary>
        public HurtBox mainHurtBox
        {
            get
            {
                if (!cachedHurtBoxGroup)
                {
                    cachedHurtBoxGroup = GetComponentInChildren<HurtBoxGroup>();
                }
                return cachedHurtBoxGroup && cachedHurtBoxGroup.mainHurtBox ? cachedHurtBoxGroup.mainHurtBox : GetComponentInChildren<HurtBox>();
            }
        }

        public Vector3 corePosition => transform.position;

        public Vector3 footPosition => transform.position;

        public Transform coreTransform => transform;

        public bool isBoss => masterValue && masterValue.isBoss;

        /// <summary>Holds a buff that is an elite's aspect.</summary>
        public bool isElite
        {
            get
            {
                foreach (BuffIndex buffIndex in activeBuffsList)
                {
                    BuffDef buffDef = BuffCatalog.GetBuffDef(buffIndex);
                    if (buffDef && buffDef.eliteDef)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>Whether the body is a drone: a mechanical body.</summary>
        public bool IsDrone => (bodyFlags & BodyFlags.Mechanical) != 0;

        /// <summary>Whether this body is the local player's (on a single-player host, any player's body).</summary>
        public bool localPlayerAuthority => isPlayerControlled;

        /// <summary>Whether this peer moves the body; the host, the only peer here, moves every body.</summary>
        public bool hasEffectiveAuthority => true;

        public bool hasCloakBuff => HasBuff(RoR2Content.Buffs.Cloak);

        public bool outOfCombat => outOfCombatStopwatch >= outOfCombatDelay;

        public bool outOfDanger => outOfDangerStopwatch >= outOfDangerDelay;

        private void Awake()
        {
            // A copy made by Instantiate starts with the original's buffs, in collections of its own.
            buffCounts = new Dictionary<BuffIndex, int>(buffCounts);
            timedBuffs = timedBuffs.ConvertAll(t => new TimedBuff { buffIndex = t.buffIndex, timer = t.timer, totalDuration = t.totalDuration });
            HealthComponent health = GetComponent<HealthComponent>();
            if (health)
            {
                health.body = this;
            }
            RecalculateStats();
        }

        private void OnEnable() => instancesListValue.Add(this);

        private void OnDisable() => instancesListValue.Remove(this);

        public void Start() =>
            HookEndpointManager.Run<On.RoR2.CharacterBody.orig_Start>(MethodBase.GetCurrentMethod(), StartBody)(this);

        private static void StartBody(CharacterBody self)
        {
            self.RecalculateStats();
            if (self.healthComponent)
            {
                self.healthComponent.health = self.maxHealth;
                self.healthComponent.shield = self.maxShield;
            }
        }

        /// <summary>One physics step: timed buffs run down, combat clocks run up, delayed damage comes due.</summary>
        public void FixedUpdate()
        {
            float deltaTime = Time.fixedDeltaTime;
            outOfCombatStopwatch += deltaTime;
            outOfDangerStopwatch += deltaTime;
            for (int i = timedBuffs.Count - 1; i >= 0; i--)
            {
                if (i >= timedBuffs.Count)
                {
                    continue;
                }
                TimedBuff timedBuff = timedBuffs[i];
                timedBuff.timer -= deltaTime;
                if (timedBuff.timer <= 0f)
                {
                    timedBuffs.Remove(timedBuff);
                    RemoveBuff(timedBuff.buffIndex);
                }
            }
            if (NetworkServer.active)
            {
                UpdateDelayedDamage(deltaTime);
            }
        }

        #region Buffs

        public int GetBuffCount(BuffIndex buffIndex) => buffCounts.TryGetValue(buffIndex, out int count) ? count : 0;

        public int GetBuffCount(BuffDef buffDef) => buffDef ? GetBuffCount(buffDef.buffIndex) : 0;

        public bool HasBuff(BuffIndex buffIndex) => GetBuffCount(buffIndex) > 0;

        public bool HasBuff(BuffDef buffDef) => buffDef && HasBuff(buffDef.buffIndex);

        public void AddBuff(BuffIndex buffIndex)
        {
            if (buffIndex == BuffIndex.None)
            {
                return;
            }
            BuffDef buffDef = BuffCatalog.GetBuffDef(buffIndex);
            int count = GetBuffCount(buffIndex);
            if (count > 0 && buffDef && !buffDef.canStack)
            {
                return;
            }
            SetBuffCount(buffIndex, count + 1);
        }

        public void AddBuff(BuffDef buffDef)
        {
            if (buffDef)
            {
                AddBuff(buffDef.buffIndex);
            }
        }

        public void RemoveBuff(BuffIndex buffIndex)
        {
            int count = GetBuffCount(buffIndex);
            if (count > 0)
            {
                SetBuffCount(buffIndex, count - 1);
            }
        }

        public void RemoveBuff(BuffDef buffDef)
        {
            if (buffDef)
            {
                RemoveBuff(buffDef.buffIndex);
            }
        }

        /// <summary>Sets a buff's stack count; the first stack gained and the last lost are announced, and the stats recomputed.</summary>
        public void SetBuffCount(BuffIndex buffIndex, int newCount)
        {
            if (buffIndex == BuffIndex.None)
            {
                return;
            }
            newCount = Math.Max(0, newCount);
            int oldCount = GetBuffCount(buffIndex);
            if (oldCount == newCount)
            {
                return;
            }
            BuffDef buffDef = BuffCatalog.GetBuffDef(buffIndex);
            if (newCount == 0)
            {
                buffCounts.Remove(buffIndex);
                activeBuffsList.Remove(buffIndex);
            }
            else
            {
                buffCounts[buffIndex] = newCount;
                if (oldCount == 0)
                {
                    activeBuffsList.Add(buffIndex);
                }
            }
            if (oldCount == 0)
            {
                onBuffFirstStackGained?.Invoke(this, buffDef);
            }
            else if (newCount == 0)
            {
                OnBuffFinalStackLost(buffDef);
            }
            RecalculateStats();
        }

        /// <summary>Adds one stack that runs out after duration seconds; a buff that cannot stack has its one stack's clock refreshed instead.</summary>
        public void AddTimedBuff(BuffIndex buffIndex, float duration)
        {
            if (buffIndex == BuffIndex.None)
            {
                return;
            }
            BuffDef buffDef = BuffCatalog.GetBuffDef(buffIndex);
            if (buffDef && !buffDef.canStack && HasBuff(buffIndex))
            {
                TimedBuff existing = timedBuffs.Find(t => t.buffIndex == buffIndex);
                if (existing != null)
                {
                    existing.timer = Math.Max(existing.timer, duration);
                    existing.totalDuration = Math.Max(existing.totalDuration, duration);
                }
                else
                {
                    timedBuffs.Add(new TimedBuff { buffIndex = buffIndex, timer = duration, totalDuration = duration });
                }
                return;
            }
            timedBuffs.Add(new TimedBuff { buffIndex = buffIndex, timer = duration, totalDuration = duration });
            AddBuff(buffIndex);
        }

        public void AddTimedBuff(BuffDef buffDef, float duration)
        {
            if (buffDef)
            {
                AddTimedBuff(buffDef.buffIndex, duration);
            }
        }

        /// <summary>Adds a timed stack while under maxStacks; at the cap the stack closest to running out gets the new duration instead.</summary>
        public void AddTimedBuff(BuffDef buffDef, float duration, int maxStacks)
        {
            if (!buffDef)
            {
                return;
            }
            if (GetBuffCount(buffDef) < maxStacks)
            {
                AddTimedBuff(buffDef.buffIndex, duration);
                return;
            }
            TimedBuff oldest = OldestTimedBuff(buffDef.buffIndex);
            if (oldest != null)
            {
                oldest.timer = duration;
                oldest.totalDuration = duration;
            }
        }

        /// <summary>The same as AddTimedBuff: the host is the authority of every body.</summary>
        public void AddTimedBuffAuthority(BuffIndex buffIndex, float duration) => AddTimedBuff(buffIndex, duration);

        /// <summary>Gives every timed stack of the buff this duration; with none held, adds one if asked to.</summary>
        public void SetTimedBuffDurationIfPresent(BuffDef buffDef, float duration, bool shouldAddIfNotAlreadyHeld = false)
        {
            if (!buffDef)
            {
                return;
            }
            bool found = false;
            foreach (TimedBuff timedBuff in timedBuffs)
            {
                if (timedBuff.buffIndex == buffDef.buffIndex)
                {
                    timedBuff.timer = duration;
                    timedBuff.totalDuration = duration;
                    found = true;
                }
            }
            if (!found && shouldAddIfNotAlreadyHeld)
            {
                AddTimedBuff(buffDef.buffIndex, duration);
            }
        }

        /// <summary>Takes away the timed stacks of the buff (and the stacks they gave).</summary>
        public void ClearTimedBuffs(BuffIndex buffIndex)
        {
            for (int i = timedBuffs.Count - 1; i >= 0; i--)
            {
                if (i < timedBuffs.Count && timedBuffs[i].buffIndex == buffIndex)
                {
                    timedBuffs.RemoveAt(i);
                    RemoveBuff(buffIndex);
                }
            }
        }

        public void ClearTimedBuffs(BuffDef buffDef)
        {
            if (buffDef)
            {
                ClearTimedBuffs(buffDef.buffIndex);
            }
        }

        /// <summary>Takes away every stack of the buff, timed or not.</summary>
        public void ClearAllBuffs(BuffDef buffDef)
        {
            if (!buffDef)
            {
                return;
            }
            timedBuffs.RemoveAll(timedBuff => timedBuff.buffIndex == buffDef.buffIndex);
            SetBuffCount(buffDef.buffIndex, 0);
        }

        /// <summary>Takes away the timed stack of the buff closest to running out.</summary>
        public void RemoveOldestTimedBuff(BuffIndex buffIndex)
        {
            TimedBuff oldest = OldestTimedBuff(buffIndex);
            if (oldest != null)
            {
                timedBuffs.Remove(oldest);
                RemoveBuff(buffIndex);
            }
        }

        public void RemoveOldestTimedBuff(BuffDef buffDef)
        {
            if (buffDef)
            {
                RemoveOldestTimedBuff(buffDef.buffIndex);
            }
        }

        /// <summary>The longest total duration among the buff's timed stacks; false if none is held.</summary>
        public bool TryGetTimedBuffHighestTotalDuration(BuffIndex buffIndex, out float highestTotalDuration)
        {
            highestTotalDuration = 0f;
            bool found = false;
            foreach (TimedBuff timedBuff in timedBuffs)
            {
                if (timedBuff.buffIndex == buffIndex)
                {
                    highestTotalDuration = found ? Math.Max(highestTotalDuration, timedBuff.totalDuration) : timedBuff.totalDuration;
                    found = true;
                }
            }
            return found;
        }

        private TimedBuff OldestTimedBuff(BuffIndex buffIndex)
        {
            TimedBuff oldest = null;
            foreach (TimedBuff timedBuff in timedBuffs)
            {
                if (timedBuff.buffIndex == buffIndex && (oldest == null || timedBuff.timer < oldest.timer))
                {
                    oldest = timedBuff;
                }
            }
            return oldest;
        }

        /// <summary>Called when the last stack of a buff goes.</summary>
        public void OnBuffFinalStackLost(BuffDef buffDef) =>
            HookEndpointManager.Run<On.RoR2.CharacterBody.orig_OnBuffFinalStackLost>(MethodBase.GetCurrentMethod(), OnBuffFinalStackLostBody)(this, buffDef);

        private static void OnBuffFinalStackLostBody(CharacterBody self, BuffDef buffDef)
        {
        }

        #endregion

        #region Stats

        /// <summary>Computes the stats from the base values and the level, then applies the coefficients RecalculateStatsAPI collected before; a level above the last one announces a level-up.</summary>
        public void RecalculateStats()
        {
            if (recalculating)
            {
                // A buff changed while the stats were being computed: compute them again once this pass ends.
                statsDirty = true;
                return;
            }
            recalculating = true;
            try
            {
                do
                {
                    statsDirty = false;
                    ComputeStats();
                }
                while (statsDirty);
                if (level > announcedLevel)
                {
                    announcedLevel = level;
                    GlobalEventManager.CharacterLevelUp(this);
                }
            }
            finally
            {
                recalculating = false;
            }
        }

        private void ComputeStats()
        {
            var args = R2API.RecalculateStatsAPI.GetStatCoefficientsFor(this);
            float levelsGained = Math.Max(0f, level - 1f);
            maxHealth = baseMaxHealth + levelMaxHealth * levelsGained;
            regen = baseRegen + levelRegen * levelsGained;
            maxShield = baseMaxShield + levelMaxShield * levelsGained;
            moveSpeed = baseMoveSpeed + levelMoveSpeed * levelsGained;
            damage = baseDamage + levelDamage * levelsGained;
            attackSpeed = baseAttackSpeed + levelAttackSpeed * levelsGained;
            crit = baseCrit + levelCrit * levelsGained;
            armor = baseArmor + levelArmor * levelsGained;
            maxJumpCount = baseJumpCount;
            jumpPower = baseJumpPower;
            critMultiplier = 2f;
            R2API.RecalculateStatsAPI.ApplyStatCoefficients(this, args);
            maxBarrier = maxHealth + maxShield;
            barrierDecayRate = maxBarrier / 30f;
            if (healthComponent)
            {
                healthComponent.health = Math.Min(healthComponent.health, healthComponent.fullHealth);
                healthComponent.shield = Math.Min(healthComponent.shield, healthComponent.fullShield);
                healthComponent.barrier = Math.Min(healthComponent.barrier, maxBarrier);
            }
        }

        /// <summary>The inventory changed: the stats are recomputed.</summary>
        public void OnInventoryChanged() =>
            HookEndpointManager.Run<On.RoR2.CharacterBody.orig_OnInventoryChanged>(MethodBase.GetCurrentMethod(), OnInventoryChangedBody)(this);

        private static void OnInventoryChangedBody(CharacterBody self)
        {
            Items.BaseItemBodyBehavior.UpdateBodyItemBehaviors(self);
            self.RecalculateStats();
        }

        /// <summary>Adds the behaviour T (or updates its stack) while stack is above 0, and removes it at 0.</summary>
        public T AddItemBehavior<T>(int stack) where T : ItemBehavior
        {
            T behavior = GetComponent<T>();
            if (stack > 0)
            {
                if (!behavior)
                {
                    behavior = gameObject.AddComponent<T>();
                    behavior.body = this;
                    behavior.stack = stack;
                    behavior.enabled = true;
                    // Unity would call Start before the next frame, once body and stack are set; no frames run here, so it is called now.
                    Scheduler.StartNow(behavior);
                    return behavior;
                }
                behavior.body = this;
                behavior.stack = stack;
                return behavior;
            }
            if (behavior)
            {
                Destroy(behavior);
            }
            return null;
        }

        /// <summary>A crit roll against the body's crit chance, with its master's luck.</summary>
        public bool RollCrit() =>
            HookEndpointManager.Run<On.RoR2.CharacterBody.orig_RollCrit>(MethodBase.GetCurrentMethod(), RollCritBody)(this);

        private static bool RollCritBody(CharacterBody self) => Util.CheckRoll(self.crit, self.masterValue);

        /// <summary>The damage bonus from the multikill buffs (Kinetic Dampener's stacks).</summary>
        private float GetIncreasedDamageFromMultiKillBuffsForCharacter(int itemCount, int buffCount) =>
            HookEndpointManager.Run<Func<CharacterBody, int, int, float>>(MethodBase.GetCurrentMethod(), GetIncreasedDamageFromMultiKillBuffsForCharacterBody)(this, itemCount, buffCount);

        private static float GetIncreasedDamageFromMultiKillBuffsForCharacterBody(CharacterBody self, int itemCount, int buffCount) =>
            throw new NotSupportedException("CharacterBody.GetIncreasedDamageFromMultiKillBuffsForCharacter: the stock multikill damage rule is not part of the stand-in.");

        /// <summary>Lengthens the multikill window after a kill (only IL-hooked; the stand-in keeps no multikill window).</summary>
        private void AddIncreasedDamageMultiKillTime()
        {
        }

        /// <summary>Whether the body is standing still.</summary>
        public bool GetNotMoving() => !characterMotor || characterMotor.velocity == Vector3.zero;

        /// <summary>Refreshes the buff visuals on the body (only IL-hooked; no visuals exist here).</summary>
        private void UpdateAllTemporaryVisualEffects()
        {
        }

        #endregion

        #region Events

        /// <summary>A skill of this body went on cooldown (only IL-hooked; no stock item reacts to it here).</summary>
        public void OnSkillCooldown(GenericSkill skill, int stocksConsumed)
        {
        }

        /// <summary>The body picked something up.</summary>
        public void OnPickup(PickupClass pickupClass) =>
            HookEndpointManager.Run<On.RoR2.CharacterBody.orig_OnPickup>(MethodBase.GetCurrentMethod(), OnPickupBody)(this, pickupClass);

        private static void OnPickupBody(CharacterBody self, PickupClass pickupClass)
        {
        }

        /// <summary>The body killed another (the server's kill bookkeeping for the killer).</summary>
        public void OnKilledOtherServer(DamageReport damageReport) =>
            HookEndpointManager.Run<On.RoR2.CharacterBody.orig_OnKilledOtherServer>(MethodBase.GetCurrentMethod(), OnKilledOtherServerBody)(this, damageReport);

        private static void OnKilledOtherServerBody(CharacterBody self, DamageReport damageReport)
        {
        }

        /// <summary>Sends a vine orb from an object to a hurtbox, carrying the given debuffs to it.</summary>
        public void CreateVineOrbChain(GameObject sourceObject, HurtBox targetHurtBox, List<Orbs.VineOrb.SplitDebuffInformation> splitDebuffInformation)
        {
            if (!sourceObject || !targetHurtBox)
            {
                return;
            }
            var vineOrb = new Orbs.VineOrb
            {
                origin = sourceObject.transform.position,
                target = targetHurtBox,
                splitDebuffInformation = new List<Orbs.VineOrb.SplitDebuffInformation>(splitDebuffInformation)
            };
            Orbs.OrbManager.instance.AddOrb(vineOrb);
        }

        /// <summary>The body jumped.</summary>
        public void TriggerJumpEventGlobally() =>
            HookEndpointManager.Run<On.RoR2.CharacterBody.orig_TriggerJumpEventGlobally>(MethodBase.GetCurrentMethod(), TriggerJumpEventGloballyBody)(this);

        private static void TriggerJumpEventGloballyBody(CharacterBody self)
        {
        }

        /// <summary>A skill of this body was used.</summary>
        public void OnSkillActivated(GenericSkill skill)
        {
            onSkillActivatedAuthority?.Invoke(skill);
        }

        /// <summary>The body dealt or took damage: it is in combat again.</summary>
        public void OnDamageDealtOrTaken(bool taken)
        {
            outOfCombatStopwatch = 0f;
            if (taken)
            {
                outOfDangerStopwatch = 0f;
            }
        }

        #endregion

        #region Delayed damage

        /// <summary>The damage still held back.</summary>
        internal float delayedDamageTotal
        {
            get
            {
                float total = 0f;
                foreach (var (damageInfo, _) in delayedDamage)
                {
                    total += damageInfo.damage;
                }
                return total;
            }
        }

        /// <summary>Holds back the second half of a hit, to be taken timeUntilDamage seconds later.</summary>
        public void SecondHalfOfDelayedDamage(DamageInfo halfDamage, float timeUntilDamage) =>
            HookEndpointManager.Run<On.RoR2.CharacterBody.orig_SecondHalfOfDelayedDamage>(MethodBase.GetCurrentMethod(), SecondHalfOfDelayedDamageBody)(this, halfDamage, timeUntilDamage);

        private static void SecondHalfOfDelayedDamageBody(CharacterBody self, DamageInfo halfDamage, float timeUntilDamage)
        {
            self.delayedDamage.Add((halfDamage, timeUntilDamage));
        }

        /// <summary>Runs the held-back hits' clocks down by deltaTime and deals those that come due.</summary>
        public void UpdateDelayedDamage(float deltaTime) =>
            HookEndpointManager.Run<On.RoR2.CharacterBody.orig_UpdateDelayedDamage>(MethodBase.GetCurrentMethod(), UpdateDelayedDamageBody)(this, deltaTime);

        private static void UpdateDelayedDamageBody(CharacterBody self, float deltaTime)
        {
            var due = new List<DamageInfo>();
            for (int i = self.delayedDamage.Count - 1; i >= 0; i--)
            {
                var (damageInfo, timeLeft) = self.delayedDamage[i];
                timeLeft -= deltaTime;
                if (timeLeft <= 0f)
                {
                    self.delayedDamage.RemoveAt(i);
                    due.Add(damageInfo);
                }
                else
                {
                    self.delayedDamage[i] = (damageInfo, timeLeft);
                }
            }
            foreach (DamageInfo damageInfo in due)
            {
                if (self.healthComponent)
                {
                    self.healthComponent.TakeDamage(damageInfo);
                }
            }
        }

        #endregion
    }
}
