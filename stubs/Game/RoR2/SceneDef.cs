// Stand-in for the game: the definition of a scene (a stage or a menu).
using UnityEngine;

namespace RoR2
{
    public enum SceneType
    {
        Invalid,
        Stage,
        UntimedStage
    }

    public class SceneDef : ScriptableObject
    {
        public SceneType sceneType;
        public bool allowItemsToSpawnObjects;
        public bool prohibitOnStageStartItemRegeneration;
    }
}
