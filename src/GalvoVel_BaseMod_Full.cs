/*
 * Clones and recolors stock game prefabs into new effects, gathers them with any new buffs into
 * static lists, and hands both lists to the game's content manager as one content pack. On load,
 * the plugin entry point starts logging, builds the content pack provider (which creates the
 * effects and subscribes to content collection), then configures and initializes Main.
 * Effects.CloneObject and CloneTracer load a source asset, clone it, make sure it has the effect
 * and VFX components, recolor it through Recolor, and wrap it in an EffectDef kept in
 * Effects.effectDefs. ContentPacks copies effectDefs and Buffs.buffDefs into its pack only when
 * the game asks for static content, so every effect and buff must be created before that point.
 */
using BepInEx;
using UnityEngine;
using RoR2;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.Collections;
using System.Linq;
using UnityEngine.AddressableAssets;
using static GalvoVel.Modules.Effects;
using R2API;
using RoR2.ContentManagement;
using System;
using static RoR2.DotController;
using GalvoVel.Modules;
using GalvoVel.Changes;

namespace GalvoVel
{
    /// <summary>
    /// The hard dependency means the plugin will not load without R2API; the soft dependencies only
    /// make BepInEx load those plugins first when they are installed.
    /// </summary>
    [BepInPlugin("com.Renvirix.GalvoVel", "GalvoVel", "1.5.1")]

    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.kking117.FlatItemBuff", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("bubbet.bubbetsitems", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.TeamMoonstorm", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("acanthi.seekingthevoid", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("shirograhm.TooManyItems", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.Zenithrium.vanillaVoid", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.pittabread.Meltdown", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.Hex3.Nautilus", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("RigsInRags.RigsArsenal", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("com.groovesalad.GrooveSaladSpikestripContent", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("Samuel17.SuperCyanTweaks", BepInDependency.DependencyFlags.SoftDependency)]
    public class BaseMain : BaseUnityPlugin
    {
        //Awake is run when the game loads
        public void Awake()
        {
            // Must run first: every Log method calls through _logSource, which stays null until
            // Init, so any earlier log call would throw a NullReferenceException.
            Log.Init(Logger);
            // Creating the effects here, during Awake, puts their EffectDefs in the list before
            // the content manager later asks this provider for its static content.
            new ContentPacks().Initialize();
            Main braleria = new Main();
            // The config file is handed to Main before Initialize runs.
            braleria.SetupConfig(Config);
            braleria.Initialize();
        }
    }

    /// <summary>
    /// Static wrapper over the plugin's BepInEx log source, so any class can log without holding
    /// the Logger.
    /// </summary>
    internal static class Log
    {
        private static BepInEx.Logging.ManualLogSource _logSource;

        internal static void Init(BepInEx.Logging.ManualLogSource logSource)
        {
            _logSource = logSource;
        }

        internal static void Debug(object data) => _logSource.LogDebug(data);
        internal static void Error(object data) => _logSource.LogError(data);
        internal static void Fatal(object data) => _logSource.LogFatal(data);
        internal static void Info(object data) => _logSource.LogInfo(data);
        internal static void Message(object data) => _logSource.LogMessage(data);
        internal static void Warning(object data) => _logSource.LogWarning(data);
    }
}

namespace GalvoVel.Modules
{
    public static class DamageTypes
    {
        /// <summary>
        /// Reserved once, when the DamageTypes class is initialized; each call to ReserveDamageType
        /// hands out a distinct modded damage type.
        /// </summary>
        public static DamageAPI.ModdedDamageType breachingFinProc = DamageAPI.ReserveDamageType();
    }
    public static class Buffs
    {
        /// <summary>
        /// Builds a BuffDef with no elite link and records it in buffDefs; a buff only reaches the
        /// game if it is added before LoadStaticContentAsync copies the list.
        /// </summary>
        internal static BuffDef AddNewBuff(string buffName, Sprite buffIcon, Color buffColor, bool canStack, bool isDebuff, bool isCooldown, bool isHidden)
        {
            BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();
            buffDef.name = buffName;
            buffDef.buffColor = buffColor;
            buffDef.canStack = canStack;
            buffDef.isDebuff = isDebuff;
            buffDef.eliteDef = null;
            buffDef.iconSprite = buffIcon;
            buffDef.isCooldown = isCooldown;
            buffDef.isHidden = isHidden;
            buffDefs.Add(buffDef);
            return buffDef;
        }
        internal static List<BuffDef> buffDefs = new List<BuffDef>();
    }

    public static class Effects
    {
        internal static void RegisterEffects()
        {
            Main.transmitterPrefab = CreateTransmitterEffect();
        }

        private static GameObject CreateTransmitterEffect()
        {
            // colorTemp is 50, so Recolor switches every light in the pulse to color temperature
            // mode; colorMesh is false, so mesh materials keep their colors and only lines,
            // particles and lights are tinted.
            GameObject newEffect = CloneObject("RoR2/DLC3/Items/ShieldBooster/ShieldEMPPulseEffectVoid.prefab", "BraleriaUnstableTransmitterPulse", new Color(1, 0.2f, 0.0f, 1), new Color(1, 0.3f, 0.0f, 1), 1, 50, false, "", false, true);
            return newEffect;
        }

        private static GameObject CreateBurdenWaveEffect()
        {
            // colorTemp 0 makes Recolor turn color temperature off on the explosion's lights, so
            // they show plain magenta.
            GameObject newEffect = CloneObject("RoR2/Base/IgniteOnKill/IgniteExplosionVFX.prefab", "BraleriaBurdenWave", new Color(1, 0, 1, 1), new Color(1, 0, 1, 1), 1, 0, false, "", false, true);
            return newEffect;
        }

        private static GameObject CreateDaisyFieldEffect()
        {
            // recolor is false, so the two green colors are ignored and the ward keeps its
            // original look apart from the removed meshes.
            GameObject newEffect = CloneObject("RoR2/Base/Mushroom/MushroomWard.prefab", "BraleriaDaisyField", Color.green, Color.green, 1, 0, false, "", false, false);
            GameObject indicator = newEffect.transform.Find("Indicator").gameObject;
            if(indicator != null)
            {
                int childCount = indicator.transform.childCount;
                Log.Message(childCount);
                // Unity's Destroy is deferred to the end of the frame, so childCount and the child
                // indices stay the same while this loop runs.
                for (int i = 0; i < childCount; i++)
                {
                    Transform child = indicator.transform.GetChild(i);
                    if (child != null)
                    {
                        if (child.name == "MushroomMeshes")
                        {
                            UnityEngine.Object.Destroy(child.gameObject);
                        }
                    }
                }
            }
            return newEffect;
        }

        private static GameObject CreateTracer()
        {
            // widthMult 2 doubles line widths, particle start sizes and light scales; the
            // TracerHead child is then removed from the clone.
            GameObject newTracer = CloneTracer("RoR2/Base/Huntress/TracerHuntressSnipe.prefab", "TracerStormboundAurelioniteLaser", Color.red, new Color(1, .04f, .04f, 1), 2);
            UnityEngine.Object.Destroy(newTracer.transform.Find("TracerHead").gameObject);
            return newTracer;
        }
        /// <summary>
        /// Loaded synchronously when the Effects class is first initialized, blocking until the
        /// asset is ready.
        /// </summary>
        static GameObject finder = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Mushroom.MushroomWard_prefab).WaitForCompletion();

        /// <summary>
        /// Returns null when the address does not resolve; otherwise logs every component of the
        /// source, clones it, and ensures EffectComponent and VFXAttributes exist. An
        /// EffectComponent that the source already has keeps its own settings, and soundName and
        /// parentToTransform only apply to one added here. The clone is always set to highest VFX
        /// priority and never pooled.
        /// </summary>
        private static GameObject CloneObject(string originalObjectName, string newObjectName, Color color1, Color color2, float scaleMult = 1, float colorTemp = 0, bool colorMesh = true, string soundName = "", bool parentToTransform = false, bool recolor = true)
        {
            GameObject newObject;
            GameObject originalObject = Addressables.LoadAssetAsync<GameObject>(originalObjectName).WaitForCompletion();
            if (originalObject == null)
            {
                Log.Warning(originalObjectName + " is null!");
                return null;
            }
            Component[] components = originalObject.GetComponentsInChildren(typeof(Component));
            foreach (Component comp in components)
            {
                Log.Message(comp);
            }
            // The false argument clones the prefab without registering it as a network object.
            newObject = PrefabAPI.InstantiateClone(originalObject, newObjectName, false);

            if (newObject.GetComponent<EffectComponent>() == null)
            {
                EffectComponent addedEffectComponent = newObject.AddComponent<EffectComponent>();
                addedEffectComponent.applyScale = true;
                addedEffectComponent.effectIndex = EffectIndex.Invalid;
                addedEffectComponent.parentToReferencedTransform = parentToTransform;
                addedEffectComponent.positionAtReferencedTransform = true;
                addedEffectComponent.soundName = soundName;
            }

            if (newObject.GetComponent<VFXAttributes>() == null)
            {
                newObject.AddComponent<VFXAttributes>();
            }
            newObject.GetComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;
            newObject.GetComponent<VFXAttributes>().DoNotPool = true;

            if (recolor)
            {
                Recolor(newObject, color1, color2, scaleMult, colorTemp, colorMesh);
            }

            // CreateEffectFromObject only adds an EffectComponent when one is missing, which
            // cannot happen here after the step above, so its sound and parent arguments have no
            // effect on this path.
            CreateEffectFromObject(newObject, soundName, parentToTransform);
            return newObject;
        }

        /// <summary>
        /// The source prefab must carry a Tracer component, because its speed and length are read
        /// and written unconditionally.
        /// </summary>
        private static GameObject CloneTracer(string originalTracerName, string newTracerName, Color color1, Color color2, float widthMult = 1, float? speed = null, float? length = null)
        {
            GameObject originalTracer = Addressables.LoadAssetAsync<GameObject>(originalTracerName).WaitForCompletion();
            if (originalTracer == null)
            {
                Log.Warning(originalTracerName + " is null!");
                return null;
            }
            GameObject newTracer = PrefabAPI.InstantiateClone(originalTracer, newTracerName, false);

            if (!newTracer.GetComponent<EffectComponent>()) { newTracer.AddComponent<EffectComponent>(); }

            if (!newTracer.GetComponent<VFXAttributes>())
            {
                newTracer.AddComponent<VFXAttributes>();
            }
            newTracer.GetComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;
            newTracer.GetComponent<VFXAttributes>().DoNotPool = true;

            if (!newTracer.GetComponent<NetworkIdentity>()) { newTracer.AddComponent<NetworkIdentity>(); }

            // A null argument keeps the source value: with speed null and a source speed of 200,
            // the clone stays at 200; with speed 50, it becomes 50.
            newTracer.GetComponent<Tracer>().speed = (speed == null) ? newTracer.GetComponent<Tracer>().speed : (float)speed;
            newTracer.GetComponent<Tracer>().length = (length == null) ? newTracer.GetComponent<Tracer>().length : (float)length;
            Recolor(newTracer, color1, color2, widthMult);
            // The pooling flag is left at its default, but DoNotPool was already set to true
            // above, so the tracer is still never pooled.
            CreateAndAddEffectDef(newTracer);
            return newTracer;
        }

        /// <summary>
        /// Extension method that tints every line, particle system, light and, when colorMesh is
        /// true, mesh renderer under the object, scaling sizes by widthMult as it goes.
        /// </summary>
        private static void Recolor(this GameObject thingToColor, Color color1, Color color2, float widthMult = 1, float colorTemp = 0, bool colorMesh = true)
        {
            bool foundstart = true;
            foreach (LineRenderer lineRend in thingToColor.GetComponentsInChildren<LineRenderer>())
            {
                bool foundend = true;
                lineRend.startColor = color1;
                lineRend.endColor = color2;
                // Line widths are only touched when widthMult differs from 1, so the default
                // leaves them as they are.
                if (widthMult != 1)
                {
                    lineRend.widthMultiplier *= widthMult;
                }
            }

            foreach (ParticleSystem particleSystem in thingToColor.GetComponentsInChildren<ParticleSystem>())
            {
                ParticleSystem.MainModule particleMain = particleSystem.main;
                ParticleSystem.MinMaxCurve startSize = particleMain.startSize;
                // All three size forms are scaled, so constant, random-between-constants and curve
                // sizes all grow: with widthMult 2, a start size of 0.5 becomes 1.
                startSize.constantMin *= widthMult;
                startSize.constantMax *= widthMult;
                startSize.curveMultiplier *= widthMult;
                particleMain.startSize = startSize;
                // A single-color gradient replaces any gradient or random color the particles had
                // before.
                particleMain.startColor = new ParticleSystem.MinMaxGradient(color1);

                ParticleSystem.TrailModule trails = particleSystem.trails;
                // Trails are only recolored when already enabled; the gradient runs from color1 at
                // birth to color2 at death, alpha included.
                if (trails.enabled)
                {
                    Gradient gradient = new Gradient();
                    GradientColorKey[] gradientColorKeys = new GradientColorKey[]
                    {
            new GradientColorKey
            (color1, 0f),
            new GradientColorKey
            (color2, 1f)
                    };
                    GradientAlphaKey[] gradientAlphaKeys = new GradientAlphaKey[]
                    {
            new GradientAlphaKey
            (color1.a, 0f),
            new GradientAlphaKey
            (color2.a, 1f)
                    };
                    gradient.SetKeys(gradientColorKeys, gradientAlphaKeys);
                    trails.colorOverLifetime = new ParticleSystem.MinMaxGradient(gradient);
                }
            }
            foreach (Light light in thingToColor.GetComponentsInChildren<Light>())
            {
                // Any positive colorTemp turns on color temperature; zero or a negative value
                // turns it off, leaving light.color alone to set the hue.
                if (colorTemp > 0)
                {
                    light.colorTemperature = colorTemp;
                    light.useColorTemperature = true;
                }
                else
                {
                    light.useColorTemperature = false;
                }
                light.color = color1;
                light.transform.localScale *= widthMult;
            }

            foreach (ParticleSystemRenderer material in thingToColor.GetComponentsInChildren<ParticleSystemRenderer>())
            {
                // Reading .material gives each renderer its own material instance, so the shared
                // source material is not changed. Three common color property names are set
                // because different shaders use different ones, and only the ones the shader has
                // take effect.
                material.material.SetColor("_MainColor", color1);
                material.material.SetColor("_Color", color1);
                material.material.SetColor("_TintColor", color2);
            }

            if (colorMesh)
            {
                foreach (MeshRenderer meshRenderer in thingToColor.GetComponentsInChildren<MeshRenderer>())
                {
                    meshRenderer.material.SetColor("_MainColor", color1);
                    meshRenderer.material.SetColor("_Color", color1);
                    meshRenderer.material.SetColor("_TintColor", color2);
                }
            }

        }
        /// <summary>
        /// Filled by CreateAndAddEffectDef and read once by ContentPacks.LoadStaticContentAsync.
        /// </summary>
        public static List<EffectDef> effectDefs = new List<EffectDef>();

        internal static void AddEffectDef(EffectDef effectDef)
        {
            effectDefs.Add(effectDef);
        }
        /// <summary>
        /// With donotPool true, the prefab gets a VFXAttributes if needed and is marked never to be
        /// pooled; with the default false, pooling settings are left as they are.
        /// </summary>
        internal static EffectDef CreateAndAddEffectDef(GameObject effectPrefab, bool donotPool = false)
        {
            if (donotPool)
            {
                VFXAttributes vfxAttributes = effectPrefab.GetComponent<VFXAttributes>();
                if (vfxAttributes == null)
                {
                    vfxAttributes = effectPrefab.AddComponent<VFXAttributes>();
                }
                vfxAttributes.DoNotPool = true;
            }
            EffectDef effectDef = new EffectDef(effectPrefab);
            AddEffectDef(effectDef);
            return effectDef;
        }
        internal static void CreateEffectFromObject(GameObject newEffect, string soundName, bool parentToTransform)
        {
            var destr = newEffect.AddComponent<DestroyOnTimer>();
            // The spawned effect object is destroyed six seconds after it appears.
            destr.duration = 6;
            newEffect.AddComponent<NetworkIdentity>();
            if (!newEffect.GetComponent<VFXAttributes>())
            {
                newEffect.AddComponent<VFXAttributes>().vfxPriority = VFXAttributes.VFXPriority.Always;
            }
            EffectComponent effectComponent = newEffect.GetComponent<EffectComponent>();
            if (!effectComponent)
            {
                effectComponent = newEffect.AddComponent<EffectComponent>();
                effectComponent.applyScale = true;
                effectComponent.effectIndex = EffectIndex.Invalid;
                effectComponent.parentToReferencedTransform = parentToTransform;
                effectComponent.positionAtReferencedTransform = true;
                effectComponent.soundName = soundName;
            }
            CreateAndAddEffectDef(newEffect);
        }
    }

    /// <summary>
    /// Content pack provider that the content manager queries during loading; it stays registered
    /// through its event subscription after Initialize.
    /// </summary>
    internal class ContentPacks : IContentPackProvider
    {
        public string identifier => "com.Renvirix.BraleriaModpackBaseMod";
        internal ContentPack contentPack = new ContentPack();

        public void Initialize()
        {
            Effects.RegisterEffects();
            // The handler runs when the content manager collects providers and passes this
            // instance in.
            ContentManager.collectContentPackProviders += ContentManager_collectContentPackProviders;
        }

        private void ContentManager_collectContentPackProviders(ContentManager.AddContentPackProviderDelegate addContentPackProvider)
        {
            addContentPackProvider(this);
        }

        /// <summary>
        /// Copies the lists as arrays at this moment, so effects or buffs added afterwards are not
        /// in the pack. Progress is reported as complete at once, since nothing is loaded
        /// asynchronously.
        /// </summary>
        public IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args)
        {
            contentPack.identifier = identifier;
            contentPack.effectDefs.Add(Effects.effectDefs.ToArray());
            contentPack.buffDefs.Add(Buffs.buffDefs.ToArray());
            args.ReportProgress(1f);
            yield break;
        }

        public IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args)
        {
            // Copies the filled pack into the output object that the content manager supplies.
            ContentPack.Copy(contentPack, args.output);
            args.ReportProgress(1f);
            yield break;
        }

        public IEnumerator FinalizeAsync(FinalizeAsyncArgs args)
        {
            args.ReportProgress(1f);
            yield break;
        }
    }
}

namespace GalvoVel.Changes
{
    /// <summary>
    /// Holds one TemporaryVisualEffect reference in a public field that Unity serializes; the class
    /// has no behaviour of its own.
    /// </summary>
    public class MeatBuffVFX : MonoBehaviour
    {
        public TemporaryVisualEffect effect;
    }
}
