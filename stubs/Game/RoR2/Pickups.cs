// Stand-in for the game: the small pickups a body collects by touching them (health packs, ammo packs, antler shards).
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    // Makes a pickup drift toward the bodies of its team.
    public class GravitatePickup : MonoBehaviour
    {
    }

    // Heals the first body of its team that touches it, then is gone.
    public class HealthPickup : MonoBehaviour
    {
        public GameObject baseObject;
        public TeamFilter teamFilter;
        public GameObject pickupEffect;
        public float flatHealing;
        public float fractionalHealing;
        public bool alive = true;

        public void OnTriggerStay(Collider other) =>
            HookEndpointManager.Run<On.RoR2.HealthPickup.orig_OnTriggerStay>(MethodBase.GetCurrentMethod(), OnTriggerStayBody)(this, other);

        private static void OnTriggerStayBody(HealthPickup self, Collider other)
        {
            if (!NetworkServer.active || !self.alive || TeamComponent.GetObjectTeam(other.gameObject) != self.teamFilter.teamIndex)
            {
                return;
            }
            CharacterBody body = other.GetComponent<CharacterBody>();
            if (body == null || body.healthComponent == null)
            {
                return;
            }
            body.OnPickup(CharacterBody.PickupClass.Minor);
            body.healthComponent.Heal(self.flatHealing + body.healthComponent.fullHealth * self.fractionalHealing, default(ProcChainMask), true);
            self.alive = false;
            // The pickupEffect field is never spawned in this stub, unlike the game, which shows
            // it through EffectManager when the pack is taken.
            Object.Destroy(self.baseObject);
        }
    }

    // Refills the skills of the first body of its team that touches it, then is gone.
    public class AmmoPickup : MonoBehaviour
    {
        public GameObject baseObject;
        public TeamFilter teamFilter;
        public GameObject pickupEffect;
        public bool alive = true;

        public void OnTriggerStay(Collider other) =>
            HookEndpointManager.Run<On.RoR2.AmmoPickup.orig_OnTriggerStay>(MethodBase.GetCurrentMethod(), OnTriggerStayBody)(this, other);

        private static void OnTriggerStayBody(AmmoPickup self, Collider other)
        {
            if (!NetworkServer.active || !self.alive || TeamComponent.GetObjectTeam(other.gameObject) != self.teamFilter.teamIndex)
            {
                return;
            }
            SkillLocator skillLocator = other.GetComponent<SkillLocator>();
            if (skillLocator == null)
            {
                return;
            }
            CharacterBody body = other.GetComponent<CharacterBody>();
            if (body != null)
            {
                body.OnPickup(CharacterBody.PickupClass.Minor);
            }
            foreach (GenericSkill skill in new[] { skillLocator.primary, skillLocator.secondary, skillLocator.utility, skillLocator.special })
            {
                if (skill != null)
                {
                    skill.ApplyAmmoPack();
                }
            }
            self.alive = false;
            // As in HealthPickup, pickupEffect is never spawned here, whereas the game shows it
            // when the ammo pack is taken.
            Object.Destroy(self.baseObject);
        }
    }

    // A shard of the elusive antlers: a body of its team that touches it gains the antlers' speed buff.
    public class ElusiveAntlersPickup : MonoBehaviour
    {
        public enum ElusiveAntlersDestroyCondition
        {
            None,
            KilledDuringBuff
        }

        public GameObject baseObject;
        public TeamFilter teamFilter;
        public GameObject pickupEffect;
        public AK.Wwise.Event shardPickupEvent;
        public float shardPickupBuffTimeSeconds = 10f;
        public ElusiveAntlersDestroyCondition destroyCondition;

        public void OnTriggerStay(Collider other) =>
            HookEndpointManager.Run<System.Action<ElusiveAntlersPickup, Collider>>(MethodBase.GetCurrentMethod(), OnTriggerStayBody)(this, other);

        private static void OnTriggerStayBody(ElusiveAntlersPickup self, Collider other)
        {
            if (!NetworkServer.active || TeamComponent.GetObjectTeam(other.gameObject) != self.teamFilter.teamIndex)
            {
                return;
            }
            CharacterBody body = other.GetComponent<CharacterBody>();
            if (body == null || body.healthComponent == null || !body.healthComponent.alive)
            {
                return;
            }
            body.AddTimedBuff(DLC2Content.Buffs.ElusiveAntlersBuff, self.shardPickupBuffTimeSeconds);
            body.OnPickup(CharacterBody.PickupClass.Minor);
            self.destroyCondition = ElusiveAntlersDestroyCondition.KilledDuringBuff;
            Object.Destroy(self.baseObject);
        }
    }
}
