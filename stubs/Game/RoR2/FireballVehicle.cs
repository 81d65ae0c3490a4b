// Stand-in for the game: the fireball a passenger rides until it detonates.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class FireballVehicle : MonoBehaviour
    {
        public float duration = 3f;
        public float targetSpeed = 40f;
        public float acceleration = 50f;
        public float blastDamageCoefficient = 8f;
        public float blastRadius = 10f;
        public float blastForce;
        public float blastProcCoefficient = 1f;
        public Vector3 blastBonusForce;
        public BlastAttack.FalloffModel blastFalloffModel;
        public GameObject explosionEffectPrefab;
        public string explosionSoundString;
        public float overlapDamageCoefficient = 1f;
        public float overlapFireFrequency = 5f;
        public float overlapResetFrequency = 1f;
        public float overlapVehicleDurationBonusPerHit;

        public VehicleSeat vehicleSeat;
        public Rigidbody rigidbody;
        public OverlapAttack overlapAttack;
        public float age;
        public float overlapFireAge;
        public float overlapResetAge;
        public bool hasDetonatedServer;

        public void Awake() =>
            HookEndpointManager.Run<On.RoR2.FireballVehicle.orig_Awake>(MethodBase.GetCurrentMethod(), AwakeBody)(this);

        private static void AwakeBody(FireballVehicle self)
        {
            self.vehicleSeat = self.GetComponent<VehicleSeat>();
            self.rigidbody = self.GetComponent<Rigidbody>();
            self.overlapAttack = new OverlapAttack();
        }

        // Ages while it carries a passenger, and detonates when its time is up.
        public void FixedUpdate() =>
            HookEndpointManager.Run<On.RoR2.FireballVehicle.orig_FixedUpdate>(MethodBase.GetCurrentMethod(), FixedUpdateBody)(this);

        /// <summary>
        /// Unlike the game, which also pushes the fireball toward targetSpeed and fires its overlap
        /// attack at overlapFireFrequency, this stub only ages it and detonates on time.
        /// </summary>
        private static void FixedUpdateBody(FireballVehicle self)
        {
            if (self.vehicleSeat == null || !self.vehicleSeat.hasPassenger)
            {
                return;
            }
            self.age += Time.fixedDeltaTime;
            if (NetworkServer.active && self.age >= self.duration)
            {
                self.DetonateServer();
            }
        }

        // Once only: a blast from the passenger around the fireball, then the fireball is gone.
        public void DetonateServer() =>
            HookEndpointManager.Run<On.RoR2.FireballVehicle.orig_DetonateServer>(MethodBase.GetCurrentMethod(), DetonateServerBody)(this);

        /// <summary>
        /// The game also spawns explosionEffectPrefab and plays explosionSoundString here. This
        /// stub fires only the blast, and only when a passenger body exists.
        /// </summary>
        private static void DetonateServerBody(FireballVehicle self)
        {
            if (self.hasDetonatedServer)
            {
                return;
            }
            self.hasDetonatedServer = true;
            CharacterBody body = self.vehicleSeat != null ? self.vehicleSeat.currentPassengerBody : null;
            if (body != null)
            {
                new BlastAttack
                {
                    attacker = body.gameObject,
                    inflictor = self.gameObject,
                    teamIndex = body.teamComponent.teamIndex,
                    baseDamage = self.blastDamageCoefficient * body.damage,
                    baseForce = self.blastForce,
                    bonusForce = self.blastBonusForce,
                    position = self.transform.position,
                    radius = self.blastRadius,
                    procCoefficient = self.blastProcCoefficient,
                    falloffModel = self.blastFalloffModel
                }.Fire();
            }
            Destroy(self.gameObject);
        }
    }
}
