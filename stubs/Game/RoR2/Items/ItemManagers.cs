// Stand-in for the game: the static item managers and helpers of the RoR2.Items namespace that the plug-in hooks.
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2.Items
{
    // Drops a war banner where a body holding the item levels up.
    public static class WardOnLevelManager
    {
        private static readonly GameObject wardPrefab = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>("Prefabs/NetworkedObjects/WarbannerWard").WaitForCompletion();

        public static void Init() =>
            HookEndpointManager.Run<On.RoR2.Items.WardOnLevelManager.orig_Init>(MethodBase.GetCurrentMethod(), InitBody)();

        private static void InitBody()
        {
            GlobalEventManager.onCharacterLevelUp += OnCharacterLevelUp;
        }

        public static void OnCharacterLevelUp(CharacterBody characterBody)
        {
            if (!NetworkServer.active || characterBody == null || characterBody.inventory == null)
            {
                return;
            }
            if (characterBody.inventory.GetItemCountEffective(RoR2Content.Items.WardOnLevel) <= 0)
            {
                return;
            }
            GameObject ward = Object.Instantiate(wardPrefab, characterBody.transform.position, Quaternion.identity);
            ward.GetComponent<TeamFilter>().teamIndex = characterBody.teamComponent.teamIndex;
            NetworkServer.Spawn(ward);
        }
    }

    // The executive card's part in a purchase.
    public static class MultiShopCardUtils
    {
        // A purchase made while holding the card leaves the rest of the multishop open.
        public static void OnPurchase(CostTypeDef.PayCostContext context, int moneyCost) =>
            HookEndpointManager.Run<On.RoR2.Items.MultiShopCardUtils.orig_OnPurchase>(MethodBase.GetCurrentMethod(), OnPurchaseBody)(context, moneyCost);

        private static void OnPurchaseBody(CostTypeDef.PayCostContext context, int moneyCost)
        {
            CharacterMaster master = context.activatorMaster;
            if (master == null || master.inventory == null || master.inventory.currentEquipmentIndex != DLC1Content.Equipment.MultiShopCard.equipmentIndex)
            {
                return;
            }
            if (context.purchasedObject == null)
            {
                return;
            }
            ShopTerminalBehavior terminal = context.purchasedObject.GetComponent<ShopTerminalBehavior>();
            if (terminal != null && terminal.serverMultiShopController != null)
            {
                terminal.serverMultiShopController.SetCloseOnTerminalPurchase(context.purchasedObject.GetComponent<PurchaseInteraction>(), false);
            }
        }
    }

    // Knows which item each void item corrupts.
    public static class ContagiousItemManager
    {
        private static readonly Dictionary<ItemIndex, ItemIndex> originalToTransformed = new Dictionary<ItemIndex, ItemIndex>();

        // Reads the contagious pairs from the item catalog: each pair's first item turns into its second.
        public static void Init()
        {
            originalToTransformed.Clear();
            foreach (ItemDef.Pair pair in ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem])
            {
                if (pair.itemDef1 != null && pair.itemDef2 != null)
                {
                    originalToTransformed[pair.itemDef1.itemIndex] = pair.itemDef2.itemIndex;
                }
            }
        }
    }
}
