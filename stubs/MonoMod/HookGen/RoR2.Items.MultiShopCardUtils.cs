// Stand-in for MonoMod's generated hooks of RoR2.Items.MultiShopCardUtils: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2.Items
{
    public static class MultiShopCardUtils
    {
        public delegate void orig_OnPurchase(global::RoR2.CostTypeDef.PayCostContext context, int moneyCost);
        public delegate void hook_OnPurchase(orig_OnPurchase orig, global::RoR2.CostTypeDef.PayCostContext context, int moneyCost);
        public static event hook_OnPurchase OnPurchase
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.MultiShopCardUtils), "OnPurchase", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.MultiShopCardUtils), "OnPurchase", value);
        }
    }
}
