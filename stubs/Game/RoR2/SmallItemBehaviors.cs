// Stand-in for the game: small item behaviours and followers of the RoR2 namespace that the plug-in hooks or edits.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    // The fin: its launch happens on hit; between hits the behaviour only counts its cooldown down.
    public class KnockbackFinBodyBehavior : CharacterBody.ItemBehavior
    {
        public float cooldownTimer;

        public void FixedUpdate() =>
            HookEndpointManager.Run<On.RoR2.KnockbackFinBodyBehavior.orig_FixedUpdate>(MethodBase.GetCurrentMethod(), FixedUpdateBody)(this);

        private static void FixedUpdateBody(KnockbackFinBodyBehavior self)
        {
            if (self.cooldownTimer > 0f)
            {
                self.cooldownTimer -= Time.fixedDeltaTime;
            }
        }
    }

    // The void fungus: heals its sprinting body a share of its health every period.
    public class MushroomVoidBehavior : CharacterBody.ItemBehavior
    {
        public static float healPeriodSeconds = 0.5f;

        // Share of full health healed per second and per stack.
        private const float healFractionPerSecond = 0.01f;

        public HealthComponent healthComponent;

        private float healTimer;

        private void Awake()
        {
            healthComponent = GetComponent<HealthComponent>();
        }

        public void FixedUpdate()
        {
            if (!NetworkServer.active || body == null || healthComponent == null || !body.isSprinting)
            {
                return;
            }
            healTimer += Time.fixedDeltaTime;
            if (healTimer >= healPeriodSeconds)
            {
                healTimer -= healPeriodSeconds;
                healthComponent.HealFraction(healFractionPerSecond * healPeriodSeconds * stack, default(ProcChainMask));
            }
        }
    }

    // A woodsprite: heals the body it follows.
    public class HealingFollowerController : MonoBehaviour
    {
        public HealthComponent cachedTargetHealthComponent;

        // Follows (and heals) the given object from now on; null leaves it without a target.
        public void AssignNewTarget(GameObject target)
        {
            cachedTargetHealthComponent = target != null ? target.GetComponent<HealthComponent>() : null;
        }

        public void DoHeal(float healFraction) =>
            HookEndpointManager.Run<On.RoR2.HealingFollowerController.orig_DoHeal>(MethodBase.GetCurrentMethod(), DoHealBody)(this, healFraction);

        private static void DoHealBody(HealingFollowerController self, float healFraction)
        {
            if (NetworkServer.active && self.cachedTargetHealthComponent != null)
            {
                self.cachedTargetHealthComponent.HealFraction(healFraction, default(ProcChainMask));
            }
        }
    }

    // The friend unit: petting it uses its skill, and it cannot be petted again until the skill is ready.
    public class FriendUnitController : MonoBehaviour, IInteractable
    {
        public GenericSkill genericSkill;

        private bool interactable = true;

        public void SetInteractibility(bool value)
        {
            interactable = value;
        }

        public void PetFriendUnit(Interactor interactor) =>
            HookEndpointManager.Run<On.RoR2.FriendUnitController.orig_PetFriendUnit>(MethodBase.GetCurrentMethod(), PetFriendUnitBody)(this, interactor);

        private static void PetFriendUnitBody(FriendUnitController self, Interactor interactor)
        {
            if (self.interactable && self.genericSkill != null && self.genericSkill.ExecuteIfReady())
            {
                self.SetInteractibility(false);
            }
        }
    }
}
