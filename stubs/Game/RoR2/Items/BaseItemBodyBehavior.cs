// Stand-in for the game: the base of the item behaviours a body carries while it holds their item.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace RoR2.Items
{
    public abstract class BaseItemBodyBehavior : MonoBehaviour
    {
        public CharacterBody body;
        public int stack;

        // Marks the static method (ItemDef GetItemDef()) that names the item a behaviour belongs to.
        [AttributeUsage(AttributeTargets.Method)]
        public class ItemDefAssociationAttribute : Attribute
        {
            public Type behaviorTypeOverride;
            public bool useOnServer = true;
            public bool useOnClient = true;
        }

        private static List<(Type behaviorType, MethodInfo getItemDef)> associations;

        // Each behaviour type with its associated GetItemDef, found once by the attribute.
        private static List<(Type behaviorType, MethodInfo getItemDef)> Associations
        {
            get
            {
                if (associations == null)
                {
                    associations = new List<(Type, MethodInfo)>();
                    foreach (Type type in typeof(BaseItemBodyBehavior).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseItemBodyBehavior)) && !t.IsAbstract))
                    {
                        foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                        {
                            var attribute = method.GetCustomAttribute<ItemDefAssociationAttribute>();
                            if (attribute != null)
                            {
                                associations.Add((attribute.behaviorTypeOverride ?? type, method));
                            }
                        }
                    }
                }
                return associations;
            }
        }

        // Gives the body each associated behaviour whose item it holds (with the count as stack)
        // and takes away those whose item it no longer holds. A GetItemDef that answers null
        // means the behaviour belongs to no item.
        internal static void UpdateBodyItemBehaviors(CharacterBody body)
        {
            if (body == null)
            {
                return;
            }
            foreach (var (behaviorType, getItemDef) in Associations)
            {
                var itemDef = (ItemDef)getItemDef.Invoke(null, null);
                int count = itemDef != null && body.inventory != null ? body.inventory.GetItemCountEffective(itemDef) : 0;
                var behavior = (BaseItemBodyBehavior)body.GetComponent(behaviorType);
                if (count > 0)
                {
                    if (behavior == null)
                    {
                        behavior = (BaseItemBodyBehavior)body.gameObject.AddComponent(behaviorType);
                        behavior.body = body;
                        behavior.stack = count;
                        // Unity would call Start before the next frame; no frames run here, so it is called now.
                        Scheduler.StartNow(behavior);
                    }
                    behavior.stack = count;
                }
                else if (behavior != null)
                {
                    Destroy(behavior);
                }
            }
        }
    }
}
