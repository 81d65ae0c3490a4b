// Stand-in for the vanillaVoid companion: the Crystal Lotus item, its slowing field (handler and token) and its curves.
using System;
using System.Runtime.CompilerServices;
using RoR2;
using RoR2.Projectile;
using Mods;
using UnityEngine;

namespace vanillaVoid.Items
{
    public class CrystalLotus : ItemBase<CrystalLotus>
    {
        /// <summary>The slow the field's ward gives.</summary>
        public static BuffDef lotusSlow = ModContent.Buff("LotusSlow", canStack: false, isDebuff: true);

        /// <summary>Where the last teleporter event with a lotus took place.</summary>
        public static Vector3 teleporterPos;

        /// <summary>The field's rise, from 0 to 1.</summary>
        public static AnimationCurve speedCurveRise = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

        /// <summary>Projectile speed over the slow's duration: stopped (0) at the pulse, back to full (1) at its end.</summary>
        public AnimationCurve speedCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

        public Material lotusMaterial = vanillaVoidPlugin.MainAssets.LoadAsset<Material>("lotusMaterial");

        public CrystalLotus() : base("VV_ITEM_BARRIERLOTUS_ITEM")
        {
        }

        // The field's work during a holdout zone's nova update; the plug-in only rewrites it by IL, which is not applied here.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CrystalLotusNova(On.RoR2.HoldoutZoneController.orig_UpdateHealingNovas orig, HoldoutZoneController self, bool isCharging) =>
            throw new NotSupportedException("vanillaVoid.Items.CrystalLotus.CrystalLotusNova: the companion's own field rule is not part of the stand-in.");

        /// <summary>The state of one zone's slowing field.</summary>
        public class LotusHandler : MonoBehaviour
        {
            public float lotusTimer;
            public float slowCoeffValue = 1f;
            public float risingCoeffValue;
            public bool rise;
            public bool isEnding;
            public float previousPulseFraction;
            public float secondsUntilAttempt;
            public float currentCharge;
            public Material matInstance;
            public GameObject lotusColliderInstance;
            public SlowDownProjectiles slowComp;
            public BuffWard buffComp;

            /// <summary>Ends the slow: projectiles back to full speed, the slowing parts switched off.</summary>
            public void EndSlowIntermediate()
            {
                isEnding = true;
                slowCoeffValue = 1f;
                if (slowComp)
                {
                    slowComp.slowDownCoefficient = 1f;
                    slowComp.enabled = false;
                }
                if (buffComp)
                {
                    buffComp.enabled = false;
                }
            }

            /// <summary>Shows the pulse at the object (the effect is a blank placeholder: no art exists here).</summary>
            public void PlayEffect(GameObject origin)
            {
                GameObject effect = vanillaVoidPlugin.MainAssets.LoadAsset<GameObject>("lotusPulseEffect");
                EffectManager.SimpleEffect(effect, origin.transform.position, Quaternion.identity, true);
            }
        }

        /// <summary>Put on the field object: the handler it belongs to.</summary>
        public class LotusToken : MonoBehaviour
        {
            public LotusHandler handler;
        }
    }
}
