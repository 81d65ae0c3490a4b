// Stand-in for the game: the info of the current scene (its def and its navigation graphs).
using RoR2.Navigation;
using UnityEngine;

namespace RoR2
{
    public class SceneInfo : MonoBehaviour
    {
        public static SceneInfo instance { get; private set; }

        public SceneDef sceneDef;
        public NodeGraph groundNodes;
        public NodeGraph airNodes;
        public bool countsAsStage;

        private void OnEnable()
        {
            instance = this;
        }

        private void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
