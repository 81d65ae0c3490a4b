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
                return NewItem(name, prefix + "_NAME", prefix + "_PICKUP", prefix + "_DESC");
            }
            if (type == typeof(EquipmentDef))
            {
                return MakeEquipment(name);
            }
            if (type == typeof(BuffDef))
            {
                BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();
                buffDef.name = name;
                BuffCatalog.Register(buffDef);
                return buffDef;
            }
            if (type == typeof(EliteDef))
            {
                EliteDef eliteDef = ScriptableObject.CreateInstance<EliteDef>();
                eliteDef.name = name;
                eliteDef.eliteEquipmentDef = MakeEquipment("Elite" + name + "Equipment");
                return eliteDef;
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
            var prefab = new GameObject(name) { isPlaceholder = true };
            CharacterBody body = prefab.GetComponent<CharacterBody>();
            BodyCatalog.Register(prefab);
            return body;
        }
    }
}
