// Stand-in for the game: interactables (purchases, shop terminals, multishops, shrines) and the IInteractable they share.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace RoR2
{
    // Something an Interactor can use.
    public interface IInteractable
    {
    }

    // A purchase: using it raises onPurchase with the one who used it.
    public class PurchaseInteraction : NetworkBehaviour, IInteractable
    {
        public class PurchaseEvent : UnityEvent<Interactor>
        {
        }

        public string displayNameToken;
        public string contextToken;
        public CostTypeIndex costType;
        public int cost;
        public bool automaticallyScaleCostWithDifficulty = true;
        public bool isShrine;
        public bool available = true;
        public PurchaseEvent onPurchase = new PurchaseEvent();

        // Used by the activator: while it is available, the purchase is made (onPurchase is raised).
        public void OnInteractionBegin(Interactor activator)
        {
            if (available)
            {
                onPurchase.Invoke(activator);
            }
        }
    }

    // The group of terminals of one multishop: a purchase at one terminal closes the others unless told otherwise.
    public class MultiShopController : NetworkBehaviour
    {
        private readonly Dictionary<PurchaseInteraction, bool> closeOnTerminalPurchase = new Dictionary<PurchaseInteraction, bool>();

        public void SetCloseOnTerminalPurchase(PurchaseInteraction terminalPurchaseInteraction, bool doCloseMultiShop)
        {
            if (terminalPurchaseInteraction != null)
            {
                closeOnTerminalPurchase[terminalPurchaseInteraction] = doCloseMultiShop;
            }
        }
    }

    // One terminal of a multishop.
    public class ShopTerminalBehavior : NetworkBehaviour
    {
        public MultiShopController serverMultiShopController;
    }

    // One terminal of a drone vendor multishop.
    public class DroneVendorTerminalBehavior : NetworkBehaviour
    {
        public MultiShopController serverMultiShopController;
    }

    // Hands the interaction on to another object.
    public class ProxyInteraction : NetworkBehaviour, IInteractable
    {
    }

    public class ShrineHealingBehavior : NetworkBehaviour
    {
    }

    public class ShrineColossusAccessBehavior : NetworkBehaviour
    {
    }

    public class ShrineBossBehavior : NetworkBehaviour
    {
    }
}
