// Stand-in for the game: vehicle seats and the zipline that carries a passenger along a line.
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2
{
    // Holds at most one passenger; ejecting it tells whoever listens.
    public class VehicleSeat : MonoBehaviour
    {
        public GameObject passengerBodyObject;

        public event Action<GameObject> onPassengerExit;

        public bool hasPassenger => passengerBodyObject != null;

        public CharacterBody currentPassengerBody => passengerBodyObject != null ? passengerBodyObject.GetComponent<CharacterBody>() : null;

        public InputBankTest currentPassengerInputBank => passengerBodyObject != null ? passengerBodyObject.GetComponent<InputBankTest>() : null;

        public void AssignPassenger(GameObject passenger)
        {
            if (hasPassenger)
            {
                EjectPassenger();
            }
            passengerBodyObject = passenger;
        }

        public void EjectPassenger()
        {
            GameObject passenger = passengerBodyObject;
            if (passenger == null)
            {
                return;
            }
            passengerBodyObject = null;
            onPassengerExit?.Invoke(passenger);
        }
    }

    // The car on a zipline; it is spent when its passenger gets off.
    public class ZiplineVehicle : MonoBehaviour
    {
        public VehicleSeat vehicleSeat;

        private void Awake()
        {
            vehicleSeat = GetComponent<VehicleSeat>() ?? gameObject.AddComponent<VehicleSeat>();
            vehicleSeat.onPassengerExit += OnPassengerExit;
        }

        public void OnPassengerExit(GameObject passenger) =>
            HookEndpointManager.Run<On.RoR2.ZiplineVehicle.orig_OnPassengerExit>(MethodBase.GetCurrentMethod(), OnPassengerExitBody)(this, passenger);

        private static void OnPassengerExitBody(ZiplineVehicle self, GameObject passenger)
        {
            Destroy(self.gameObject);
        }
    }

    // A line between two points with one car waiting at point A.
    public class ZiplineController : MonoBehaviour
    {
        private Vector3 pointAPosition;
        private Vector3 pointBPosition;

        public ZiplineVehicle currentZiplineVehicle;

        public void SetPointAPosition(Vector3 position)
        {
            pointAPosition = position;
        }

        public void SetPointBPosition(Vector3 position)
        {
            pointBPosition = position;
        }

        // Replaces the car with a new one at point A.
        public void RebuildZiplineVehicle() =>
            HookEndpointManager.Run<On.RoR2.ZiplineController.orig_RebuildZiplineVehicle>(MethodBase.GetCurrentMethod(), RebuildZiplineVehicleBody)(this);

        private static void RebuildZiplineVehicleBody(ZiplineController self)
        {
            if (self.currentZiplineVehicle != null)
            {
                Destroy(self.currentZiplineVehicle.gameObject);
            }
            var car = new GameObject("ZiplineVehicle");
            car.transform.position = self.pointAPosition;
            car.transform.rotation = Quaternion.LookRotation(self.pointBPosition - self.pointAPosition);
            car.AddComponent<VehicleSeat>();
            self.currentZiplineVehicle = car.AddComponent<ZiplineVehicle>();
        }
    }
}
