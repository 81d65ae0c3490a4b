// Stand-in for the game: the zone the team holds while the teleporter (or a similar event) charges.
using System;
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class HoldoutZoneController : MonoBehaviour
    {
        public float baseRadius = 60f;

        // From 0 to 1 as the zone charges.
        public float charge;

        private readonly Dictionary<TeamIndex, GameObject> blightZones = new Dictionary<TeamIndex, GameObject>();

        public float currentRadius { get; set; }

        private void Awake()
        {
            // The radius is set once here and nothing in this stub changes it afterwards, whereas
            // the game's zone recomputes its current radius while it runs.
            currentRadius = baseRadius;
        }

        // True for a body whose core is within the charging radius of the origin.
        public static bool IsBodyInChargingRadius(HoldoutZoneController holdoutZoneController, Vector3 origin, float chargingRadiusSqr, CharacterBody characterBody) =>
            HookEndpointManager.Run<On.RoR2.HoldoutZoneController.orig_IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody>(MethodBase.GetCurrentMethod(), IsBodyInChargingRadiusBody)(holdoutZoneController, origin, chargingRadiusSqr, characterBody);

        private static bool IsBodyInChargingRadiusBody(HoldoutZoneController holdoutZoneController, Vector3 origin, float chargingRadiusSqr, CharacterBody characterBody) =>
            characterBody != null && (characterBody.corePosition - origin).sqrMagnitude <= chargingRadiusSqr;

        // While the zone is not yet charged, each team holding the blight item keeps one blight zone on it; otherwise there is none.
        public void UpdateBlightZones() =>
            HookEndpointManager.Run<Action<HoldoutZoneController>>(MethodBase.GetCurrentMethod(), UpdateBlightZonesBody)(this);

        private static void UpdateBlightZonesBody(HoldoutZoneController self)
        {
            if (!NetworkServer.active)
            {
                return;
            }
            for (TeamIndex team = 0; team < TeamIndex.Count; team++)
            {
                bool wanted = self.charge < 1f && TeamHoldsItem(team, DLC4Content.Items.BlightZone);
                self.blightZones.TryGetValue(team, out GameObject zone);
                if (wanted && zone == null)
                {
                    zone = new GameObject("BlightZone");
                    zone.transform.SetParent(self.transform, false);
                    zone.AddComponent<TeamComponent>().teamIndex = team;
                    zone.AddComponent<BlightZoneController>().OnStartClient();
                    NetworkServer.Spawn(zone);
                    self.blightZones[team] = zone;
                }
                else if (!wanted && zone != null)
                {
                    Destroy(zone);
                    self.blightZones.Remove(team);
                }
            }
        }

        private static bool TeamHoldsItem(TeamIndex team, ItemDef itemDef)
        {
            foreach (TeamComponent member in TeamComponent.GetTeamMembers(team))
            {
                Inventory inventory = member.body != null ? member.body.inventory : null;
                if (inventory != null && inventory.GetItemCountEffective(itemDef) > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
