// Stand-in for the game: visual effects (their defs, the data an effect is spawned with, and the manager that spawns them).
using UnityEngine;

namespace RoR2
{
    public enum EffectIndex
    {
        Invalid = -1
    }

    public class EffectDef
    {
        public GameObject prefab;

        public EffectDef(GameObject prefab) => this.prefab = prefab;
    }

    public class EffectData
    {
        public Vector3 origin;
        public Vector3 start;
        public Quaternion rotation = Quaternion.identity;
        public float scale = 1f;
        public Color color = Color.white;
        // What the effect follows: a networked object, or a hurt box.
        public GameObject rootObject;
        public HurtBox hurtBoxReference;

        public void SetNetworkedObjectReference(GameObject networkedObject) => rootObject = networkedObject;

        public void SetHurtBoxReference(HurtBox hurtBox) => hurtBoxReference = hurtBox;
    }

    // No renderer exists here, so a spawned effect shows nothing: spawning does no more than return.
    public static class EffectManager
    {
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
        }

        public static void SimpleEffect(GameObject effectPrefab, Vector3 position, Quaternion rotation, bool transmit)
        {
        }

        public static void SimpleImpactEffect(GameObject effectPrefab, Vector3 hitPos, Vector3 normal, bool transmit)
        {
        }
    }
}
