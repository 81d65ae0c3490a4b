// Stand-in for the game: the item behaviour that spends one item to save its body when the body falls to low health.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;

namespace RoR2
{
    public class TeleportOnLowHealthBehavior : CharacterBody.ItemBehavior
    {
        // True while the behaviour watches its body's health.
        private bool watching;

        public void Start() =>
            HookEndpointManager.Run<On.RoR2.TeleportOnLowHealthBehavior.orig_Start>(MethodBase.GetCurrentMethod(), StartBody)(this);

        private static void StartBody(TeleportOnLowHealthBehavior self)
        {
            self.TryAdd();
        }

        // Starts watching the body's health, once the body has health to watch.
        public void TryAdd() =>
            HookEndpointManager.Run<On.RoR2.TeleportOnLowHealthBehavior.orig_TryAdd>(MethodBase.GetCurrentMethod(), TryAddBody)(this);

        private static void TryAddBody(TeleportOnLowHealthBehavior self)
        {
            self.watching = self.body != null && self.body.healthComponent != null;
        }

        public void Update() =>
            HookEndpointManager.Run<On.RoR2.TeleportOnLowHealthBehavior.orig_Update>(MethodBase.GetCurrentMethod(), UpdateBody)(this);

        private static void UpdateBody(TeleportOnLowHealthBehavior self)
        {
            if (self.watching && self.body.healthComponent.isHealthLow)
            {
                TryProc(self.body.healthComponent, self.stack);
            }
        }

        public void OnDisable() =>
            HookEndpointManager.Run<On.RoR2.TeleportOnLowHealthBehavior.orig_OnDisable>(MethodBase.GetCurrentMethod(), OnDisableBody)(this);

        private static void OnDisableBody(TeleportOnLowHealthBehavior self)
        {
            self.watching = false;
        }

        // A living body at low health that holds the item is saved: one item is spent (turned
        // into its consumed form) unless the use is free. True when it procs.
        public static bool TryProc(HealthComponent healthComponent, int itemCount, bool isFreeUse = false) =>
            HookEndpointManager.Run<System.Func<HealthComponent, int, bool, bool>>(MethodBase.GetCurrentMethod(), TryProcBody)(healthComponent, itemCount, isFreeUse);

        private static bool TryProcBody(HealthComponent healthComponent, int itemCount, bool isFreeUse)
        {
            if (healthComponent == null || !healthComponent.alive || itemCount <= 0 || !healthComponent.isHealthLow)
            {
                return false;
            }
            Inventory inventory = healthComponent.body != null ? healthComponent.body.inventory : null;
            if (!isFreeUse)
            {
                if (inventory == null || inventory.GetItemCountEffective(DLC2Content.Items.TeleportOnLowHealth) <= 0)
                {
                    return false;
                }
                inventory.RemoveItem(DLC2Content.Items.TeleportOnLowHealth);
                inventory.GiveItem(DLC2Content.Items.TeleportOnLowHealthConsumed);
            }
            return true;
        }
    }
}
