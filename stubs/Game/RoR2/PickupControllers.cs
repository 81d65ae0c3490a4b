// Stand-in for the game: the pickups lying in the world and the droplets that create them.
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    // Shows which pickup a pickup is.
    public class PickupDisplay : MonoBehaviour
    {
        public UniquePickup shownPickup;
    }

    // A pickup lying in the world.
    public class GenericPickupController : NetworkBehaviour
    {
        // Where and what to create.
        public struct CreatePickupInfo
        {
            public PickupIndex pickupIndex;
            public float decayValue;
            public Vector3 position;
            public Quaternion rotation;
        }

        public UniquePickup pickup;
        public PickupDisplay pickupDisplay;

        public bool Recycled { get; private set; }

        public bool NetworkRecycled
        {
            get => Recycled;
            set => Recycled = value;
        }

        // The display shows the current pickup.
        public void ForcePickupDisplayUpdate()
        {
            if (pickupDisplay != null)
            {
                pickupDisplay.shownPickup = pickup;
            }
        }

        public static GenericPickupController CreatePickup(in CreatePickupInfo createPickupInfo)
        {
            var pickupObject = new GameObject("GenericPickup");
            pickupObject.transform.position = createPickupInfo.position;
            pickupObject.transform.rotation = createPickupInfo.rotation;
            GenericPickupController controller = pickupObject.AddComponent<GenericPickupController>();
            controller.pickup = new UniquePickup(createPickupInfo.pickupIndex) { decayValue = createPickupInfo.decayValue };
            var display = new GameObject("PickupDisplay");
            display.transform.SetParent(pickupObject.transform, false);
            controller.pickupDisplay = display.AddComponent<PickupDisplay>();
            controller.ForcePickupDisplayUpdate();
            NetworkServer.Spawn(pickupObject);
            return controller;
        }
    }

    // A thrown pickup. Nothing here flies or falls, so a droplet lands where it was thrown from, at once.
    public class PickupDropletController : MonoBehaviour
    {
        public static void CreatePickupDroplet(GenericPickupController.CreatePickupInfo pickupInfo, Vector3 position, Vector3 velocity)
        {
            pickupInfo.position = position;
            pickupInfo.rotation = Quaternion.identity;
            GenericPickupController.CreatePickup(in pickupInfo);
        }

        public static void CreatePickupDroplet(UniquePickup pickup, Vector3 position, Vector3 velocity)
        {
            CreatePickupDroplet(new GenericPickupController.CreatePickupInfo { pickupIndex = pickup.pickupIndex, decayValue = pickup.decayValue }, position, velocity);
        }

        public static void CreatePickupDroplet(PickupIndex pickupIndex, Vector3 position, Vector3 velocity)
        {
            CreatePickupDroplet(new GenericPickupController.CreatePickupInfo { pickupIndex = pickupIndex }, position, velocity);
        }
    }
}
