// Stand-in for the game: the components an effect prefab carries (its effect settings and its visual priority).
using UnityEngine;

namespace RoR2
{
    public class EffectComponent : MonoBehaviour
    {
        public EffectIndex effectIndex = EffectIndex.Invalid;
        public bool applyScale;
        public bool parentToReferencedTransform;
        public bool positionAtReferencedTransform;
        public string soundName;
        public GameObject referencedObject;
    }

    public class VFXAttributes : MonoBehaviour
    {
        public enum VFXPriority
        {
            Low,
            Always
        }

        public VFXPriority vfxPriority;
        public bool DoNotPool;
    }
}
