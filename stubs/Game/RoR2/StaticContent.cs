// Stand-in for the game: its shipped content. Every def that RoR2Content, DLC1Content… name is made here once, in a fixed order, and registered in its catalog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RoR2.ExpansionManagement;
using UnityEngine;

namespace RoR2
{
    internal static class StaticContent
    {
        // The content classes, in the order their defs are made and indexed.
        private static readonly Type[] contentClasses =
        {
            typeof(RoR2Content), typeof(JunkContent), typeof(DLC1Content), typeof(DLC2Content), typeof(DLC3Content), typeof(DLC4Content)
        };

        private static readonly Dictionary<(Type, string), object> contents = new Dictionary<(Type, string), object>();

        // The game's buffs, named above, that stack as the game has them (a buff not listed holds one stack):
        // those the plug-in's rules give or count in stacks.
        private static readonly HashSet<string> stackingBuffs = new HashSet<string>
        {
            "LaserTurbineKillCharge", "KillMoveSpeed", "ElementalRingVoidCooldown", "AttackSpeedPerNearbyAllyOrEnemyBuff",
            "DelayedDamageBuff", "DelayedDamageDebuff", "ElusiveAntlersBuff", "ExtraBossMissile", "Frost",
            "JumpDamageStrikeCharge", "MidasTouchCooldown"
        };

        // The elite aspect buffs named above, each with the name of the elite it marks: the game's aspect buff carries its EliteDef.
        private static readonly Dictionary<string, string> aspectElites = new Dictionary<string, string>
        {
            ["EliteVoid"] = "Void"
        };

        // The game's tier of each item named above that has one (the others have none): the drop rules read it.
        private static readonly Dictionary<string, ItemTier> itemTiers = new Dictionary<string, ItemTier>
        {
            // The base game.
            ["AlienHead"] = ItemTier.Tier3, ["ArmorReductionOnHit"] = ItemTier.Tier3, ["AutoCastEquipment"] = ItemTier.Lunar,
            ["Bandolier"] = ItemTier.Tier2, ["BarrierOnKill"] = ItemTier.Tier1, ["BarrierOnOverHeal"] = ItemTier.Tier3,
            ["Behemoth"] = ItemTier.Tier3, ["BeetleGland"] = ItemTier.Boss, ["BleedOnHitAndExplode"] = ItemTier.Boss,
            ["BonusGoldPackOnKill"] = ItemTier.Tier2,
            ["BossDamageBonus"] = ItemTier.Tier1, ["BounceNearby"] = ItemTier.Tier3, ["Crowbar"] = ItemTier.Tier1,
            ["DeathMark"] = ItemTier.Tier2, ["Feather"] = ItemTier.Tier2, ["FlatHealth"] = ItemTier.Tier1,
            ["GhostOnKill"] = ItemTier.Tier3, ["HeadHunter"] = ItemTier.Tier3, ["HealOnCrit"] = ItemTier.Tier2,
            ["HealWhileSafe"] = ItemTier.Tier1, ["Icicle"] = ItemTier.Tier3, ["IgniteOnKill"] = ItemTier.Tier1,
            ["Knurl"] = ItemTier.Boss, ["LaserTurbine"] = ItemTier.Tier3, ["NovaOnHeal"] = ItemTier.Tier3,
            ["NovaOnLowHealth"] = ItemTier.Boss, ["ParentEgg"] = ItemTier.Boss, ["PersonalShield"] = ItemTier.Tier1,
            ["Phasing"] = ItemTier.Tier2, ["ScrapGreen"] = ItemTier.Tier2, ["ScrapRed"] = ItemTier.Tier3,
            ["ScrapWhite"] = ItemTier.Tier1, ["ScrapYellow"] = ItemTier.Boss, ["ShockNearby"] = ItemTier.Tier3,
            ["SlowOnHit"] = ItemTier.Tier2, ["SprintArmor"] = ItemTier.Tier2, ["SprintWisp"] = ItemTier.Boss,
            ["TPHealingNova"] = ItemTier.Tier2, ["WardOnLevel"] = ItemTier.Tier1,
            // The first expansion, with its void items.
            ["BearVoid"] = ItemTier.VoidTier1, ["ChainLightningVoid"] = ItemTier.VoidTier2, ["CritDamage"] = ItemTier.Tier3,
            ["CritGlassesVoid"] = ItemTier.VoidTier1, ["ElementalRingVoid"] = ItemTier.VoidTier2, ["FragileDamageBonus"] = ItemTier.Tier1,
            ["FreeChest"] = ItemTier.Tier2, ["GoldOnHurt"] = ItemTier.Tier1, ["HealingPotion"] = ItemTier.Tier1,
            ["ImmuneToDebuff"] = ItemTier.Tier3, ["MinorConstructOnKill"] = ItemTier.Boss, ["MissileVoid"] = ItemTier.VoidTier2,
            ["MoreMissile"] = ItemTier.Tier3, ["MoveSpeedOnKill"] = ItemTier.Tier2, ["StrengthenBurn"] = ItemTier.Tier2,
            // The second expansion.
            ["AttackSpeedPerNearbyAllyOrEnemy"] = ItemTier.Tier1, ["BarrageOnBoss"] = ItemTier.Tier3, ["DelayedDamage"] = ItemTier.Tier1,
            ["ExtraShrineItem"] = ItemTier.Tier2, ["ItemDropChanceOnKill"] = ItemTier.Tier3, ["KnockBackHitEnemies"] = ItemTier.Tier2,
            ["OnLevelUpFreeUnlock"] = ItemTier.Lunar, ["SpeedBoostPickup"] = ItemTier.Tier1, ["TeleportOnLowHealth"] = ItemTier.Tier2,
            ["TriggerEnemyDebuffs"] = ItemTier.Tier2,
            // The third expansion.
            ["DronesDropDynamite"] = ItemTier.Tier2, ["Duplicator"] = ItemTier.Tier3, ["JumpDamageStrike"] = ItemTier.Tier2,
            ["ShockDamageAura"] = ItemTier.Boss, ["SpeedOnPickup"] = ItemTier.Tier2
        };

        // Reads the fields of the content classes (reading metadata does not run their initializers,
        // which ask Get for the def) and makes one def per field: class by class, group by group,
        // field by field in declaration order. Body prefabs come last, when every catalog is full.
        static StaticContent()
        {
            // The four expansions that DLC1Content … DLC4Content come with.
            for (int number = 1; number <= 4; number++)
            {
                ExpansionDef expansionDef = ScriptableObject.CreateInstance<ExpansionDef>();
                expansionDef.name = "DLC" + number;
                expansionDef.nameToken = "DLC" + number + "_NAME";
                ExpansionCatalog.Register(expansionDef);
            }
            var bodyFields = new List<(Type, FieldInfo)>();
            foreach (Type contentClass in contentClasses)
            {
                foreach (Type group in contentClass.GetNestedTypes().OrderBy(t => t.MetadataToken))
                {
                    foreach (FieldInfo field in group.GetFields(BindingFlags.Public | BindingFlags.Static).OrderBy(f => f.MetadataToken))
                    {
                        if (field.FieldType == typeof(CharacterBody))
                        {
                            bodyFields.Add((group, field));
                            continue;
                        }
                        contents[(group, field.Name)] = Make(field.FieldType, field.Name);
                    }
                }
            }
            foreach ((Type group, FieldInfo field) in bodyFields)
            {
                contents[(group, field.Name)] = MakeBodyPrefab(field.Name);
            }
            // The masters the plug-in's rules look for (their prefabs answer for their AI): the greater wisp's,
            // and two champions', whose bodies drop from the boss tier.
            MakeMasterPrefab("GreaterWispMaster", RoR2Content.BodyPrefabs.GreaterWispBody);
            foreach (string champion in new[] { "ElectricWorm", "TitanGold" })
            {
                CharacterBody body = MakeBodyPrefab(champion + "Body");
                body.isChampion = true;
                PickupDropTable bossDropTable = ScriptableObject.CreateInstance<PickupDropTable>();
                bossDropTable.entries.AddRange(itemTiers.Where(pair => pair.Value == ItemTier.Boss)
                    .Select(pair => PickupCatalog.FindPickupIndex(ItemCatalog.FindItemIndex(pair.Key))));
                body.GetComponent<DeathRewards>().bossDropTable = bossDropTable;
                MakeMasterPrefab(champion + "Master", body);
            }
        }

        // Calling it makes sure the content above is made and registered.
        internal static void EnsureLoaded()
        {
        }

        internal static T Get<T>(Type group, string name) => (T)contents[(group, name)];

        private static object Make(Type type, string name)
        {
            if (type == typeof(ItemDef))
            {
                string prefix = "ITEM_" + name.ToUpperInvariant();
                ItemDef itemDef = NewItem(name, prefix + "_NAME", prefix + "_PICKUP", prefix + "_DESC");
                if (itemTiers.TryGetValue(name, out ItemTier tier))
                {
                    itemDef.tier = tier;
                }
                return itemDef;
            }
            if (type == typeof(EquipmentDef))
            {
                return MakeEquipment(name);
            }
            if (type == typeof(BuffDef))
            {
                BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();
                buffDef.name = name;
                buffDef.canStack = stackingBuffs.Contains(name);
                if (aspectElites.TryGetValue(name, out string eliteName))
                {
                    buffDef.eliteDef = MakeElite(eliteName);
                }
                BuffCatalog.Register(buffDef);
                return buffDef;
            }
            if (type == typeof(EliteDef))
            {
                return MakeElite(name);
            }
            if (type == typeof(ItemRelationshipType))
            {
                ItemRelationshipType relationshipType = ScriptableObject.CreateInstance<ItemRelationshipType>();
                relationshipType.name = name;
                ItemCatalog.RegisterRelationshipType(relationshipType);
                return relationshipType;
            }
            throw new NotSupportedException("StaticContent: no content of type " + type.Name + " (" + name + ").");
        }

        /// <summary>An item def named as given, with its three text tokens, indexed in the item catalog.</summary>
        internal static ItemDef NewItem(string name, string nameToken, string pickupToken, string descriptionToken)
        {
            ItemDef itemDef = ScriptableObject.CreateInstance<ItemDef>();
            itemDef.name = name;
            itemDef.nameToken = nameToken;
            itemDef.pickupToken = pickupToken;
            itemDef.descriptionToken = descriptionToken;
            ItemCatalog.Register(itemDef);
            return itemDef;
        }

        // An elite def named as given, with its affix equipment.
        private static EliteDef MakeElite(string name)
        {
            EliteDef eliteDef = ScriptableObject.CreateInstance<EliteDef>();
            eliteDef.name = name;
            eliteDef.eliteEquipmentDef = MakeEquipment("Elite" + name + "Equipment");
            return eliteDef;
        }

        private static EquipmentDef MakeEquipment(string name)
        {
            EquipmentDef equipmentDef = ScriptableObject.CreateInstance<EquipmentDef>();
            equipmentDef.name = name;
            string prefix = "EQUIPMENT_" + name.ToUpperInvariant();
            equipmentDef.nameToken = prefix + "_NAME";
            equipmentDef.pickupToken = prefix + "_PICKUP";
            equipmentDef.descriptionToken = prefix + "_DESC";
            EquipmentCatalog.Register(equipmentDef);
            return equipmentDef;
        }

        // A body prefab is a prefab object (it answers for the components the game's prefab holds) with its body.
        private static CharacterBody MakeBodyPrefab(string name)
        {
            var prefab = new GameObject(name) { isPlaceholder = true, isAsset = true };
            CharacterBody body = prefab.GetComponent<CharacterBody>();
            BodyCatalog.Register(prefab);
            return body;
        }

        // A master prefab, likewise, whose master spawns as the given body.
        private static void MakeMasterPrefab(string name, CharacterBody body)
        {
            var prefab = new GameObject(name) { isPlaceholder = true, isAsset = true };
            prefab.GetComponent<CharacterMaster>().bodyPrefab = body.gameObject;
            MasterCatalog.Register(prefab);
        }
    }
}
