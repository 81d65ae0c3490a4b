// Stand-in for the game: the lantern's sphere that counts the characters near its body.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2
{
    public class AttackSpeedPerNearbyCollider : MonoBehaviour
    {
        // The first item counts this many characters within this diameter; each further item adds the per-item amounts.
        private const int baseCharacterCount = 3;
        private const int characterCountPerItem = 1;
        private const float baseDiameter = 20f;
        private const float diameterPerItem = 10f;

        public CharacterBody body;
        public SphereCollider sphereCollider;
        public int maxCharacterCount;
        public float syncInterval = 1f;

        // Sizes the sphere for the body's items.
        public void Start() =>
            HookEndpointManager.Run<On.RoR2.AttackSpeedPerNearbyCollider.orig_Start>(MethodBase.GetCurrentMethod(), StartBody)(this);

        private static void StartBody(AttackSpeedPerNearbyCollider self)
        {
            if (self.sphereCollider == null)
            {
                self.sphereCollider = self.GetComponent<SphereCollider>();
            }
            if (self.body == null)
            {
                self.body = self.GetComponentInParent<CharacterBody>();
            }
            int itemCount = self.body != null && self.body.inventory != null ? self.body.inventory.GetItemCountEffective(DLC2Content.Items.AttackSpeedPerNearbyAllyOrEnemy) : 1;
            self.UpdateValues(itemCount, out float diameter);
            if (self.sphereCollider != null)
            {
                self.sphereCollider.radius = diameter / 2f;
            }
        }

        public void UpdateValues(int itemCount, out float diameter) =>
            HookEndpointManager.Run<On.RoR2.AttackSpeedPerNearbyCollider.orig_UpdateValues>(MethodBase.GetCurrentMethod(), UpdateValuesBody)(this, itemCount, out diameter);

        private static void UpdateValuesBody(AttackSpeedPerNearbyCollider self, int itemCount, out float diameter)
        {
            int extraItems = Mathf.Max(itemCount - 1, 0);
            self.maxCharacterCount = baseCharacterCount + extraItems * characterCountPerItem;
            diameter = baseDiameter + extraItems * diameterPerItem;
        }
    }
}
