// Stand-in for the game: the frost relic's aura of icicles around its owner, which strikes around the owner while it holds icicles.
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class IcicleAuraController : NetworkBehaviour
    {
        public struct OwnerInfo
        {
            public GameObject gameObject;
            public CharacterBody characterBody;

            public OwnerInfo(GameObject gameObject)
            {
                this.gameObject = gameObject;
                characterBody = gameObject != null ? gameObject.GetComponent<CharacterBody>() : null;
            }
        }

        public float baseIcicleAttackInterval = 0.25f;
        public float icicleBaseRadius = 6f;
        public float icicleRadiusPerIcicle = 2f;
        public int baseIcicleMax = 6;
        public int icicleMaxPerStack = 6;
        public int icicleCountOnFirstKill = 1;
        public float icicleDamageCoefficientPerTick = 1f;
        public float icicleDamageCoefficientPerTickPerIcicle = 1f;
        public ParticleSystem[] auraParticles = new ParticleSystem[0];

        // Seconds each icicle has left.
        public List<float> icicleLifetimes = new List<float>();

        public OwnerInfo cachedOwnerInfo;
        public int finalIcicleCount;
        public int maxIcicleCount;

        private GameObject owner;
        private float attackStopwatch;

        public GameObject Networkowner
        {
            get => owner;
            // The setter only stores the owner and rebuilds the cached owner info. Unlike a
            // UNet-generated SyncVar property, which also marks the value dirty so clients receive
            // it, this setter marks nothing for network sync.
            set
            {
                owner = value;
                cachedOwnerInfo = new OwnerInfo(value);
            }
        }

        // The aura lights up.
        public void OnIciclesActivated() =>
            HookEndpointManager.Run<On.RoR2.IcicleAuraController.orig_OnIciclesActivated>(MethodBase.GetCurrentMethod(), OnIciclesActivatedBody)(this);

        private static void OnIciclesActivatedBody(IcicleAuraController self)
        {
            foreach (ParticleSystem particle in self.auraParticles)
            {
                particle.Play();
            }
        }

        // Icicles melt as their lifetimes run out, and the owner's Frost Relics set how many count; while any
        // are held, the aura strikes around its owner every attack interval, wider and harder for each icicle.
        public void FixedUpdate()
        {
            for (int i = icicleLifetimes.Count - 1; i >= 0; i--)
            {
                icicleLifetimes[i] -= Time.fixedDeltaTime;
                if (icicleLifetimes[i] <= 0f)
                {
                    icicleLifetimes.RemoveAt(i);
                }
            }
            Inventory ownerInventory = cachedOwnerInfo.characterBody ? cachedOwnerInfo.characterBody.inventory : null;
            int ownerStack = ownerInventory ? ownerInventory.GetItemCountEffective(RoR2Content.Items.Icicle) : 0;
            maxIcicleCount = baseIcicleMax + icicleMaxPerStack * (ownerStack - 1);
            int previousCount = finalIcicleCount;
            finalIcicleCount = Mathf.Min(icicleLifetimes.Count, maxIcicleCount);
            if (previousCount == 0 && finalIcicleCount > 0)
            {
                OnIciclesActivated();
            }
            CharacterBody ownerBody = cachedOwnerInfo.characterBody;
            if (!NetworkServer.active || ownerBody == null || finalIcicleCount <= 0)
            {
                return;
            }
            attackStopwatch += Time.fixedDeltaTime;
            if (attackStopwatch < baseIcicleAttackInterval)
            {
                return;
            }
            attackStopwatch -= baseIcicleAttackInterval;
            new BlastAttack
            {
                attacker = owner,
                inflictor = gameObject,
                teamIndex = ownerBody.teamComponent.teamIndex,
                position = transform.position,
                radius = icicleBaseRadius + icicleRadiusPerIcicle * finalIcicleCount,
                baseDamage = ownerBody.damage * (icicleDamageCoefficientPerTick + icicleDamageCoefficientPerTickPerIcicle * finalIcicleCount),
                crit = ownerBody.RollCrit(),
                damageType = DamageTypeCombo.Generic
            }.Fire();
        }
    }
}
