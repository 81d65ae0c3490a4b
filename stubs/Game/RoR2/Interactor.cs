// Stand-in for the game: the part of a character that interacts with things.
using UnityEngine;

namespace RoR2
{
    public class Interactor : MonoBehaviour
    {
        /// <summary>Interacts with an object that can be interacted with: a purchase begins its interaction, then the interaction is announced to OnInteractionsGlobal.</summary>
        public void AttemptInteraction(GameObject interactableObject)
        {
            IInteractable interactable = interactableObject ? interactableObject.GetComponent<IInteractable>() : null;
            if (interactable != null)
            {
                (interactable as PurchaseInteraction)?.OnInteractionBegin(this);
                GlobalEventManager.Interaction(this, interactable, interactableObject);
            }
        }
    }
}
