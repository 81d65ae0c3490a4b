// Stand-in for the game: damage over time (bleed, burn, poison…) on a victim, and how it is inflicted.
using System;
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    /// <summary>Everything needed to inflict one damage-over-time stack.</summary>
    public struct InflictDotInfo
    {
        public GameObject victimObject;
        public GameObject attackerObject;
        public HurtBox hitHurtBox;
        public DotController.DotIndex dotIndex;
        public float duration;
        public float damageMultiplier;
        /// <summary>If set, the whole damage the stack should deal; its duration is worked out from it.</summary>
        public float? totalDamage;
        public uint? maxStacksFromAttacker;
    }

    /// <summary>The damage-over-time stacks on one victim; each ticks at its kind's interval until its time runs out.</summary>
    public class DotController : NetworkBehaviour
    {
        /// <summary>
        /// The game's DotIndex has more stock kinds than these four. So a kind added through
        /// RegisterDotDef gets a lower index here than it would in the game.
        /// </summary>
        public enum DotIndex
        {
            None = -1,
            Bleed,
            Burn,
            Poison,
            Fracture,
            Count
        }

        /// <summary>A kind of damage over time: how often it ticks, the share of the attacker's damage each tick deals, and the buff it shows as.</summary>
        public class DotDef
        {
            public float interval;
            public float damageCoefficient;
            public DamageColorIndex damageColorIndex;
            public BuffDef associatedBuff;
        }

        /// <summary>One stack on the victim.</summary>
        public class DotStack
        {
            public DotIndex dotIndex;
            public DotDef dotDef;
            public GameObject attackerObject;
            public TeamIndex attackerTeam;
            public float timer;
            public float totalDuration;
            public float damage;
            public DamageTypeCombo damageType;
            internal float tickTimer;
        }

        private static readonly List<DotDef> dotDefs = new List<DotDef>();
        private static readonly Dictionary<GameObject, DotController> controllers = new Dictionary<GameObject, DotController>();

        public GameObject victimObject;

        public readonly List<DotStack> dotStackList = new List<DotStack>();

        /// <summary>The kind's def; the stock kinds tick every quarter second for a fifth of the attacker's damage.</summary>
        public static DotDef GetDotDef(DotIndex dotIndex)
        {
            EnsureStockDefs();
            return dotIndex >= 0 && (int)dotIndex < dotDefs.Count ? dotDefs[(int)dotIndex] : null;
        }

        /// <summary>Adds a new kind (DotAPI registers modded kinds here); its index follows the ones before it.</summary>
        internal static DotIndex RegisterDotDef(DotDef dotDef)
        {
            EnsureStockDefs();
            dotDefs.Add(dotDef);
            return (DotIndex)(dotDefs.Count - 1);
        }

        private static void EnsureStockDefs()
        {
            if (dotDefs.Count > 0)
            {
                return;
            }
            // In the game, Bleed shows as the Bleeding buff. This stub's Bleed def has no
            // associated buff, so a bleed stack adds and removes none.
            dotDefs.Add(new DotDef { interval = 0.25f, damageCoefficient = 0.2f, damageColorIndex = DamageColorIndex.Default });
            dotDefs.Add(new DotDef { interval = 0.25f, damageCoefficient = 0.2f, damageColorIndex = DamageColorIndex.Item, associatedBuff = RoR2Content.Buffs.OnFire });
            dotDefs.Add(new DotDef { interval = 0.25f, damageCoefficient = 0.2f, damageColorIndex = DamageColorIndex.Item, associatedBuff = RoR2Content.Buffs.Poisoned });
            dotDefs.Add(new DotDef { interval = 0.25f, damageCoefficient = 0.2f, damageColorIndex = DamageColorIndex.Item });
        }

        public static DotController FindDotController(GameObject victimObject) =>
            victimObject && controllers.TryGetValue(victimObject, out DotController controller) && controller ? controller : null;

        private void OnEnable()
        {
            if (victimObject)
            {
                controllers[victimObject] = this;
            }
        }

        private void OnDestroy()
        {
            if (victimObject && controllers.TryGetValue(victimObject, out DotController controller) && controller == this)
            {
                controllers.Remove(victimObject);
            }
        }

        public bool HasDotActive(DotIndex dotIndex) => dotStackList.Exists(dotStack => dotStack.dotIndex == dotIndex);

        /// <summary>Inflicts a stack on the victim (the server only; the victim must have a health component).</summary>
        public static void InflictDot(ref InflictDotInfo inflictDotInfo) =>
            HookEndpointManager.Run<On.RoR2.DotController.orig_InflictDot_refInflictDotInfo>(MethodBase.GetCurrentMethod(), InflictDotBody)(ref inflictDotInfo);

        private static void InflictDotBody(ref InflictDotInfo inflictDotInfo)
        {
            if (!NetworkServer.active || !inflictDotInfo.victimObject || !inflictDotInfo.victimObject.GetComponent<HealthComponent>())
            {
                return;
            }
            DotController controller = FindDotController(inflictDotInfo.victimObject);
            if (!controller)
            {
                controller = inflictDotInfo.victimObject.AddComponent<DotController>();
                controller.victimObject = inflictDotInfo.victimObject;
                controllers[controller.victimObject] = controller;
            }
            controller.AddDot(inflictDotInfo.attackerObject, inflictDotInfo.duration, inflictDotInfo.hitHurtBox, inflictDotInfo.dotIndex, inflictDotInfo.damageMultiplier,
                inflictDotInfo.maxStacksFromAttacker, inflictDotInfo.totalDamage, null);
        }

        public static void InflictDot(GameObject victimObject, GameObject attackerObject, DotIndex dotIndex, float duration, float damageMultiplier, uint? maxStacksFromAttacker = null) =>
            InflictDot(victimObject, attackerObject, null, dotIndex, duration, damageMultiplier, maxStacksFromAttacker);

        public static void InflictDot(GameObject victimObject, GameObject attackerObject, HurtBox hitHurtBox, DotIndex dotIndex, float duration, float damageMultiplier, uint? maxStacksFromAttacker = null)
        {
            var inflictDotInfo = new InflictDotInfo
            {
                victimObject = victimObject,
                attackerObject = attackerObject,
                hitHurtBox = hitHurtBox,
                dotIndex = dotIndex,
                duration = duration,
                damageMultiplier = damageMultiplier,
                maxStacksFromAttacker = maxStacksFromAttacker
            };
            InflictDot(ref inflictDotInfo);
        }

        /// <summary>
        /// Adds one stack: each tick deals the attacker's damage times the kind's coefficient times damageMultiplier; with a total
        /// damage, the duration is the ticks that total needs. An attacker at its stack limit has its oldest stack replaced.
        /// </summary>
        private void AddDot(GameObject attackerObject, float duration, HurtBox hitHurtBox, DotIndex dotIndex, float damageMultiplier, uint? maxStacksFromAttacker, float? totalDamage, DotIndex? preUpgradeDotIndex)
        {
            DotDef dotDef = GetDotDef(dotIndex);
            if (dotDef == null || damageMultiplier < 0f)
            {
                return;
            }
            CharacterBody attackerBody = attackerObject ? attackerObject.GetComponent<CharacterBody>() : null;
            float tickDamage = (attackerBody ? attackerBody.damage : 0f) * dotDef.damageCoefficient * damageMultiplier;
            if (totalDamage.HasValue && tickDamage > 0f)
            {
                duration = (float)Math.Ceiling(totalDamage.Value / tickDamage) * dotDef.interval;
            }
            if (maxStacksFromAttacker.HasValue)
            {
                List<DotStack> fromAttacker = dotStackList.FindAll(dotStack => dotStack.dotIndex == dotIndex && dotStack.attackerObject == attackerObject);
                if (fromAttacker.Count >= maxStacksFromAttacker.Value && fromAttacker.Count > 0)
                {
                    DotStack oldest = fromAttacker[0];
                    foreach (DotStack dotStack in fromAttacker)
                    {
                        if (dotStack.timer < oldest.timer)
                        {
                            oldest = dotStack;
                        }
                    }
                    RemoveDotStack(oldest);
                }
            }
            dotStackList.Add(new DotStack
            {
                dotIndex = dotIndex,
                dotDef = dotDef,
                attackerObject = attackerObject,
                attackerTeam = TeamComponent.GetObjectTeam(attackerObject),
                timer = duration,
                totalDuration = duration,
                damage = tickDamage,
                damageType = DamageType.Generic
            });
            CharacterBody victimBody = victimObject ? victimObject.GetComponent<CharacterBody>() : null;
            if (victimBody && dotDef.associatedBuff)
            {
                victimBody.AddBuff(dotDef.associatedBuff);
            }
        }

        private void RemoveDotStack(DotStack dotStack)
        {
            dotStackList.Remove(dotStack);
            CharacterBody victimBody = victimObject ? victimObject.GetComponent<CharacterBody>() : null;
            if (victimBody && dotStack.dotDef.associatedBuff)
            {
                victimBody.RemoveBuff(dotStack.dotDef.associatedBuff);
            }
        }

        /// <summary>One physics step: each stack ticks its damage at its interval and ends when its time is up.</summary>
        private void FixedUpdate()
        {
            if (!NetworkServer.active)
            {
                return;
            }
            float deltaTime = Time.fixedDeltaTime;
            HealthComponent healthComponent = victimObject ? victimObject.GetComponent<HealthComponent>() : null;
            foreach (DotStack dotStack in dotStackList.ToArray())
            {
                dotStack.timer -= deltaTime;
                dotStack.tickTimer += deltaTime;
                while (dotStack.tickTimer >= dotStack.dotDef.interval && healthComponent && healthComponent.alive)
                {
                    dotStack.tickTimer -= dotStack.dotDef.interval;
                    healthComponent.TakeDamage(new DamageInfo
                    {
                        attacker = dotStack.attackerObject,
                        damage = dotStack.damage,
                        position = victimObject.transform.position,
                        procCoefficient = 0f,
                        damageType = dotStack.damageType,
                        damageColorIndex = dotStack.dotDef.damageColorIndex
                    });
                }
                if (dotStack.timer <= 0f)
                {
                    RemoveDotStack(dotStack);
                }
            }
        }
    }
}
