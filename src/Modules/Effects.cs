/*
 * Builds recoloured effect prefabs from stock game assets and collects an EffectDef for each one.
 * RegisterEffects calls each builder and stores the resulting prefab on Main. A typical builder
 * goes through CloneObject, which loads the asset with Addressables, clones it with PrefabAPI,
 * recolours and rescales it with Recolor, and passes it to CreateEffectFromObject.
 * CreateEffectFromObject sets up the EffectComponent, then CreateAndAddEffectDef appends the
 * definition to the static effectDefs list. That list is shared state read later when the content
 * pack is filled, so the builders must run before then.
 */
using GalvoVel.Changes;
using EntityStates.VoidMegaCrabMonster;
using R2API;
using RoR2;
using RoR2BepInExPack;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using static RoR2.EffectDef;
using Object = UnityEngine.Object;

namespace GalvoVel.Modules
{
    public static class Effects
    {

        /// <summary>
        /// Each builder also appends an EffectDef to effectDefs, so this has to finish before the
        /// content pack copies that list.
        /// </summary>
        internal static void RegisterEffects()
        {
            Main.transmitterPrefab = CreateTransmitterEffect();
            Main.gestureFailEffect = CreateGestureEffect();
            Main.discChargeEffect = CreateDiscChargeEffect();
            Main.scopeCritEffect = CreateScopeCritEffect();

            Main.beaconPulseEffect = CreateBeaconEffect();

        }

        private static GameObject CreateBeaconEffect()
        {
            // overrideEffect rewrites the stock EffectComponent so that this sound, scaling and
            // positioning apply. Because colorTemp is 0, colour temperature is switched off on
            // every light.
            return CloneObject(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_TeamWarCry.TeamWarCryActivation_prefab, "BraleriaBeaconPulseEffect", Color.yellow, Color.yellow, 1.5f, 0, true, "Play_GG_StageEvent_AccessCodes_CorrectActivation", overrideEffect: true);
        }

        private static GameObject CreateGestureEffect()
        {
            // A scale of 0.6 shrinks particle start sizes, line widths and light transforms to 60
            // percent of their stock values.
            return CloneObject(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_DeathProjectile.DeathProjectileTickEffect_prefab, "BraleriaGestureFailEffect", new Color(0f, 0f, 1f, 1f), new Color(0f, 0f, 1f, 1f), 0.6f, 0.0f, true, "Play_ui_artifact_delusion_failure", overrideEffect: true);
        }

        private static GameObject CreateTransmitterEffect()
        {
            // colorMesh false leaves mesh materials untouched. colorTemp 50 is above zero, so
            // every light gets colorTemperature 50 with useColorTemperature enabled. No override
            // is set, so the stock EffectComponent keeps its own sound and settings.
            return CloneObject("RoR2/DLC3/Items/ShieldBooster/ShieldEMPPulseEffectVoid.prefab", "BraleriaUnstableTransmitterPulse", new Color(1f, 0.2f, 0f, 1f), new Color(1f, 0.3f, 0f, 1f), 1f, 50, false);
        }


        private static GameObject CreateScopeCritEffect()
        {
            // Uses the default colorTemp of 0, meshes recoloured and no override. The 0.5 scale
            // halves particle start sizes and light scales.
            GameObject scopeCrit = CloneObject(GameAssetPathsBetter.RoR2_Base_Bandit2.Bandit2KillEffect_prefab, "BraleriaLaserScopeCritEffect", new Color(0.9f, 0f, 0f, 1f), new Color(0.9f, 0f, 0f, 1f), 0.5f);
            Utils.DumpComponents(scopeCrit);

            // The array is fetched once before the loop, so destroying objects inside the loop
            // does not change which entries are iterated.
            foreach (Transform childTransform in scopeCrit.GetComponentsInChildren<Transform>())
            {
                // Transform.ToString includes the object's name, so this matches any descendant
                // whose name contains "Splatter". DestroyImmediate removes it at once, before the
                // prefab is returned.
                if (childTransform.ToString().Contains("Splatter"))
                {
                    GameObject.DestroyImmediate(childTransform.gameObject);
                }
            }
            return scopeCrit;
        }

        private static GameObject CreateDiscChargeEffect()
        {
            // Everything after the colours is left at its default: scale 1 leaves sizes alone,
            // with no sound and no override.
            return CloneObject(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC3_Items_ShockDamageAura.ShockDamageAuraPulse_prefab, "BraleriaResonanceDiscCharge", new Color(0.9f, 0f, 0.6f, 1f), new Color(0.9f, 0f, 0.8f, 1f));
        }

        /// <summary>
        /// Appends without checking, so adding the same def twice registers it twice.
        /// </summary>
        internal static void AddEffectDef(EffectDef effectDef)
        {
            effectDefs.Add(effectDef);
        }

        private static GameObject CreateBurdenWaveEffect()
        {
            return CloneObject("RoR2/Base/IgniteOnKill/IgniteExplosionVFX.prefab", "BraleriaBurdenWave", new Color(1f, 0f, 1f, 1f), new Color(1f, 0f, 1f, 1f), 1f, 0.0f, false);
        }


        private static GameObject CreateDaisyFieldEffect()
        {
            GameObject daisyField = CloneObject("RoR2/Base/Mushroom/MushroomWard.prefab", "BraleriaDaisyField", Color.green, Color.green, 1f, 0f, false, recolor: false);
            GameObject rangeIndicator = daisyField.transform.Find("Indicator").gameObject;
            if (rangeIndicator != null)
            {
                int childrenCount = rangeIndicator.transform.childCount;

                Log.Message(childrenCount);
                for (int i = 0; i < childrenCount; i++)
                {
                    Transform child = rangeIndicator.transform.GetChild(i);
                    if (child != null)
                    {
                        if (child.name == "MushroomMeshes")
                        {
                            GameObject.Destroy(child.gameObject);
                        }
                    }
                }
            }
            return daisyField;
        }
        static GameObject finder = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Mushroom.MushroomWard_prefab).WaitForCompletion();

        private static GameObject CreateTracer()
        {
            GameObject customTracer = CloneTracer("RoR2/Base/Huntress/TracerHuntressSnipe.prefab", "TracerStormboundAurelioniteLaser", Color.red, new Color(1f, 0.04f, 0.04f, 1f), 2);
            UnityEngine.Object.Destroy(customTracer.transform.Find("TracerHead").gameObject);
            return customTracer;
        }
        /// <summary>
        /// Returns null if the asset cannot be loaded. Otherwise it returns a clone with
        /// VFXAttributes ensured, optionally recoloured, and already registered through
        /// CreateEffectFromObject, which adds the EffectComponent where the asset has none.
        /// </summary>
        private static GameObject CloneObject(string originalObjectName, string newObjectName, Color color1, Color color2, float scaleMult = 1f, float colorTemp = 0f, bool colorMesh = true, string soundName = "", bool parentToTransform = false, bool recolor = true, bool overrideEffect = false)
        {
            // WaitForCompletion blocks until the asset is loaded, so the caller gets the asset
            // itself rather than a pending handle.
            GameObject originalObject = Addressables.LoadAssetAsync<GameObject>(originalObjectName).WaitForCompletion();
            if (originalObject == null)
            {
                Log.Warning(originalObjectName + " is null!");
                return null;
            }


            // The false argument asks PrefabAPI not to register the clone as a network prefab.
            GameObject clonedObject = PrefabAPI.InstantiateClone(originalObject, newObjectName, false);
            if (clonedObject.GetComponent<VFXAttributes>() == null)
            {
                clonedObject.AddComponent<VFXAttributes>();
            }
            // Always priority and DoNotPool are forced even when the stock asset already had its
            // own VFXAttributes.
            clonedObject.GetComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;
            clonedObject.GetComponent<VFXAttributes>().DoNotPool = true;

            // With recolor false, scaleMult, colorTemp and colorMesh are ignored as well, because
            // all of them are applied only inside Recolor.
            if (recolor)
            {
                clonedObject.Recolor(color1, color2, scaleMult, colorTemp, colorMesh);
            }
            CreateEffectFromObject(clonedObject, soundName, parentToTransform, overrideEffect);



            return clonedObject;
        }

        /// <summary>
        /// Unlike CloneObject, this adds a NetworkIdentity itself, always recolours, and registers
        /// the def directly without the EffectComponent set-up.
        /// </summary>
        private static GameObject CloneTracer(string originalTracerName, string newTracerName, Color color1, Color color2, float widthMult = 1f, float? speed = null, float? length = null)
        {
            GameObject originalObject = Addressables.LoadAssetAsync<GameObject>(originalTracerName).WaitForCompletion();
            if (originalObject == null)
            {
                Log.Warning(originalTracerName + " is null!");
                return null;
            }

            GameObject clonedObject = PrefabAPI.InstantiateClone(originalObject, newTracerName, false);
            if (!clonedObject.GetComponent<EffectComponent>())
            {
                clonedObject.AddComponent<EffectComponent>();
            }
            if (!clonedObject.GetComponent<VFXAttributes>())
            {
                clonedObject.AddComponent<VFXAttributes>();
            }
            clonedObject.GetComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;
            clonedObject.GetComponent<VFXAttributes>().DoNotPool = true;
            if (!clonedObject.GetComponent<NetworkIdentity>())
            {
                clonedObject.AddComponent<NetworkIdentity>();
            }

            // A null argument keeps the stock value. For example, speed null leaves Tracer.speed
            // as it was. This relies on the root object having a Tracer component.
            clonedObject.GetComponent<Tracer>().speed = (speed != null) ? speed.Value : clonedObject.GetComponent<Tracer>().speed;
            clonedObject.GetComponent<Tracer>().length = (length != null) ? length.Value : clonedObject.GetComponent<Tracer>().length;

            // widthMult is passed as Recolor's scale, so it scales particle sizes and lights as
            // well as line widths. Because colorTemp defaults to 0, the lights lose colour
            // temperature.
            clonedObject.Recolor(color1, color2, widthMult);
            CreateAndAddEffectDef(clonedObject);
            return clonedObject;
        }

        /// <summary>
        /// GetComponentsInChildren includes the root object but skips inactive objects by default,
        /// so components on disabled children stay unchanged.
        /// </summary>
        private static void Recolor(this GameObject thingToColor, Color color1, Color color2, float widthMult = 1f, float colorTemp = 0f, bool colorMesh = true)
        {

            LineRenderer[] lines = thingToColor.GetComponentsInChildren<LineRenderer>();
            foreach (LineRenderer line in lines)
            {
                line.startColor = color1;
                line.endColor = color2;
                // A multiplier of exactly 1 skips the multiplication. A value of 2 turns a width
                // multiplier of 0.5 into 1.0.
                if (widthMult != 1)
                {
                    line.widthMultiplier *= widthMult;
                }
            }

            var particles = thingToColor.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particle in particles)
            {
                // particle.main is a struct that forwards writes to the particle system, so
                // assigning its properties changes the system without any reassignment.
                ParticleSystem.MainModule particleMain = particle.main;
                // Scales a constant, a range or a curve alike. For example, a constant of 2 with a
                // scale of 0.6 becomes 1.2.
                ParticleSystem.MinMaxCurve startSize = particleMain.startSize;
                startSize.constantMin *= widthMult;
                startSize.constantMax *= widthMult;
                startSize.curveMultiplier *= widthMult;
                particleMain.startSize = startSize;
                // Particles start in flat color1. color2 is used only for the trail gradients and
                // the _TintColor property.
                particleMain.startColor = new ParticleSystem.MinMaxGradient(color1);


                ParticleSystem.TrailModule trailMain = particle.trails;
                if (trailMain.enabled)
                {


                    // The trail fades in both colour and alpha from color1 at the start of its
                    // lifetime to color2 at the end.
                    Gradient gradient = new Gradient();
                    GradientColorKey[] colorKeys = new GradientColorKey[2];
                    colorKeys[0].color = color1;
                    colorKeys[0].time = 0f;
                    colorKeys[1].color = color2;
                    colorKeys[1].time = 1f;
                    GradientAlphaKey[] alphaKeys = new GradientAlphaKey[2];
                    alphaKeys[0].alpha = color1.a;
                    alphaKeys[0].time = 0f;
                    alphaKeys[1].alpha = color2.a;
                    alphaKeys[1].time = 1f;
                    gradient.SetKeys(colorKeys, alphaKeys);
                    trailMain.colorOverLifetime = new ParticleSystem.MinMaxGradient(gradient);
                }

            }
            var lights = thingToColor.GetComponentsInChildren<Light>();
            foreach (Light light in lights)
            {
                // Zero or negative values turn colour temperature off, so the light shows color1
                // unmodified.
                if (colorTemp > 0f)
                {
                    light.colorTemperature = colorTemp;
                    light.useColorTemperature = true;
                }
                else
                {
                    light.useColorTemperature = false;
                }
                light.color = color1;
                // Scales the light's transform by the same factor applied to the particles.
                light.transform.localScale *= widthMult;
            }
            var particleRenderers = thingToColor.GetComponentsInChildren<ParticleSystemRenderer>();
            foreach (ParticleSystemRenderer renderer in particleRenderers)
            {
                // Reading .material gives this renderer its own material instance. All three
                // property names are set so that shaders using any one of them pick up the
                // colours.
                renderer.material.SetColor("_MainColor", color1);
                renderer.material.SetColor("_Color", color1);
                renderer.material.SetColor("_TintColor", color2);
            }
            // When colorMesh is false, mesh surfaces keep their stock materials while particles,
            // lines and lights are still recoloured.
            if (colorMesh)
            {
                var meshRends = thingToColor.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer meshRend in meshRends)
                {
                    meshRend.material.SetColor("_MainColor", color1);
                    meshRend.material.SetColor("_Color", color1);
                    meshRend.material.SetColor("_TintColor", color2);
                }
            }
        }


        /// <summary>
        /// donotPool defaults to false, and callers in this class have already set DoNotPool
        /// themselves, so it is only a fallback here.
        /// </summary>
        internal static EffectDef CreateAndAddEffectDef(GameObject effectPrefab, bool donotPool = false)
        {
            if (donotPool)
            {
                VFXAttributes vfx = effectPrefab.GetComponent<VFXAttributes>();
                if (vfx == null)
                {
                    vfx = effectPrefab.AddComponent<VFXAttributes>();
                }
                vfx.DoNotPool = true;
            }
            EffectDef newEffectDef = new EffectDef(effectPrefab);
            AddEffectDef(newEffectDef);
            return newEffectDef;
        }

        /// <summary>
        /// When reached from CloneObject, VFXAttributes already exists, and for an asset with its
        /// own EffectComponent only overrideEffect decides whether sound, scale and positioning
        /// are written.
        /// </summary>
        internal static void CreateEffectFromObject(GameObject newEffect, string soundName, bool parentToTransform, bool overrideEffect)
        {
            // Every instance is destroyed 6 seconds after it spawns, whatever the length of its
            // particles.
            newEffect.AddComponent<DestroyOnTimer>().duration = 6f;
            newEffect.AddComponent<NetworkIdentity>();
            if (!newEffect.GetComponent<VFXAttributes>())
            {
                newEffect.AddComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;
            }
            EffectComponent effectComponent = newEffect.GetComponent<EffectComponent>();
            // If a new component is created it always gets the given settings. An existing
            // component is rewritten only when overrideEffect is true, so otherwise soundName and
            // parentToTransform are ignored.
            if (!effectComponent)
            {
                effectComponent = newEffect.AddComponent<EffectComponent>();
                effectComponent.applyScale = true;
                effectComponent.effectIndex = EffectIndex.Invalid;
                effectComponent.parentToReferencedTransform = parentToTransform;
                effectComponent.positionAtReferencedTransform = true;
                effectComponent.soundName = soundName;
            }
            else if (overrideEffect)
            {
                effectComponent.applyScale = true;
                effectComponent.effectIndex = EffectIndex.Invalid;
                effectComponent.parentToReferencedTransform = parentToTransform;
                effectComponent.positionAtReferencedTransform = true;
                effectComponent.soundName = soundName;
            }
            CreateAndAddEffectDef(newEffect);
        }

        /// <summary>
        /// Shared static list filled by the builders and read by ContentPacks when the content pack
        /// is loaded.
        /// </summary>
        public static List<EffectDef> effectDefs = new List<EffectDef>();

    }
}
