// Stand-in for the vanillaVoid companion: the plug-in BepInEx loads (it subscribes the blade's death handler), its asset bundle, the lotus field object, and the item found by name only.
using BepInEx;
using Mods;
using vanillaVoid.Items;
using RoR2;
using RoR2.Projectile;
using UnityEngine;

namespace vanillaVoid
{
    [BepInPlugin("com.Zenithrium.vanillaVoid", "vanillaVoid", "1.0.0")]
    public class vanillaVoidPlugin : BaseUnityPlugin
    {
        /// <summary>The companion's assets (no bundle file exists here: each gives a blank placeholder).</summary>
        public static AssetBundle MainAssets = new AssetBundle();

        /// <summary>The object a lotus field copies: its team, trigger sphere, projectile slow and buff ward.</summary>
        public static GameObject lotusCollider = MakeLotusCollider();

        /// <summary>The item the plug-in finds by its name, VV_ITEM_CORE_ITEM.</summary>
        private static readonly ItemDef coreItemDef = ModContent.Item("VV_ITEM_CORE_ITEM", "VV_ITEM_CORE_ITEM_NAME", "VV_ITEM_CORE_ITEM_PICKUP", "VV_ITEM_CORE_ITEM_DESCRIPTION");

        private void Awake()
        {
            ItemBase<ExeBlade>.instance.Hooks();
        }

        private static GameObject MakeLotusCollider()
        {
            var prefab = new GameObject("LotusCollider");
            prefab.AddComponent<TeamFilter>();
            prefab.AddComponent<SphereCollider>();
            prefab.AddComponent<SlowDownProjectiles>();
            prefab.AddComponent<BuffWard>();
            return prefab;
        }
    }
}
