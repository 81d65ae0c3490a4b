// Stand-in for the game: the states of the resonance disc (laser turbine) that circles its owner.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using UnityEngine;

namespace EntityStates.LaserTurbine
{
    public class LaserTurbineBaseState : EntityState
    {
        public GenericOwnership genericOwnership;
        public SimpleLeash simpleLeash;
        public SimpleRotateToDirection simpleRotateToDirection;
        public LaserTurbineController laserTurbineController;

        // The body that owns the disc, as its controller keeps it.
        public CharacterBody ownerBody => laserTurbineController ? laserTurbineController.cachedOwnerBody : null;

        // The disc's parts sit on the disc's own object.
        public override void OnEnter()
        {
            base.OnEnter();
            genericOwnership = GetComponent<GenericOwnership>();
            simpleLeash = GetComponent<SimpleLeash>();
            simpleRotateToDirection = GetComponent<SimpleRotateToDirection>();
            laserTurbineController = GetComponent<LaserTurbineController>();
        }

        public float GetDamage() =>
            HookEndpointManager.Run<global::On.EntityStates.LaserTurbine.LaserTurbineBaseState.orig_GetDamage>(MethodBase.GetCurrentMethod(), GetDamageBody)(this);

        // The disc hits with its owner's damage stat; with no owner it deals nothing.
        private static float GetDamageBody(LaserTurbineBaseState self)
        {
            CharacterBody body = self.ownerBody;
            return body ? body.damage : 0f;
        }

        public Ray GetAimRay() =>
            HookEndpointManager.Run<global::On.EntityStates.LaserTurbine.LaserTurbineBaseState.orig_GetAimRay>(MethodBase.GetCurrentMethod(), GetAimRayBody)(this);

        // Aims from the disc along the way it faces.
        private static Ray GetAimRayBody(LaserTurbineBaseState self)
        {
            Transform transform = self.transform;
            return new Ray(transform.position, transform.forward);
        }
    }

    public class RechargeState : LaserTurbineBaseState
    {
        // Kills the owner has to score (as kill-charge buff stacks) before the disc is ready.
        public static int killChargesRequired;

        public Run.FixedTimeStamp startTime;
        public Run.FixedTimeStamp readyTime;

        public override void OnEnter() =>
            HookEndpointManager.Run<global::On.EntityStates.LaserTurbine.RechargeState.orig_OnEnter>(MethodBase.GetCurrentMethod(), self => self.OnEnterBody())(this);

        private void OnEnterBody()
        {
            base.OnEnter();
            if (isAuthority)
            {
                startTime = Run.FixedTimeStamp.now;
                readyTime = Run.FixedTimeStamp.zero;
            }
        }

        public override void FixedUpdate() =>
            HookEndpointManager.Run<global::On.EntityStates.LaserTurbine.RechargeState.orig_FixedUpdate>(MethodBase.GetCurrentMethod(), self => self.FixedUpdateBody())(this);

        // Ready once the owner holds the required kill charges.
        private void FixedUpdateBody()
        {
            base.FixedUpdate();
            CharacterBody body = ownerBody;
            if (isAuthority && body && body.GetBuffCount(RoR2Content.Buffs.LaserTurbineKillCharge) >= killChargesRequired)
            {
                readyTime = Run.FixedTimeStamp.now;
                outer.SetNextState(new ReadyState());
            }
        }
    }

    public class ReadyState : LaserTurbineBaseState
    {
        // Seconds the disc waits, ready, before it aims.
        public static float baseDuration;
    }

    public class AimState : LaserTurbineBaseState
    {
        public bool foundTarget;

        public override void OnEnter() =>
            HookEndpointManager.Run<global::On.EntityStates.LaserTurbine.AimState.orig_OnEnter>(MethodBase.GetCurrentMethod(), self => self.OnEnterBody())(this);

        // Looks for the nearest enemy of the owner's team.
        private void OnEnterBody()
        {
            base.OnEnter();
            CharacterBody body = ownerBody;
            if (body && body.teamComponent)
            {
                var search = new BullseyeSearch
                {
                    teamMaskFilter = TeamMask.GetEnemyTeams(body.teamComponent.teamIndex),
                    searchOrigin = body.corePosition,
                    sortMode = BullseyeSearch.SortMode.Distance,
                    filterByLoS = false
                };
                search.RefreshCandidates();
                foreach (HurtBox hurtBox in search.GetResults())
                {
                    foundTarget = hurtBox;
                    break;
                }
            }
        }
    }

    public class ChargeMainBeamState : LaserTurbineBaseState
    {
        // Seconds the disc charges its main beam.
        public static float baseDuration;
    }

    public class FireMainBeamState : LaserTurbineBaseState
    {
        // Damage coefficients (times GetDamage) of the main beam's hit and of each bomb that follows.
        public static float mainBeamDamageCoefficient;
        public static float secondBombDamageCoefficient;
    }
}
