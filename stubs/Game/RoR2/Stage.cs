// Stand-in for the game: the stage being played.
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class Stage : NetworkBehaviour
    {
        /// <summary>Raised when a stage starts.</summary>
        public static event Action<Stage> onStageStartGlobal;

        public static Stage instance { get; private set; }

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

        /// <summary>The stage begins: the server tells every master, then the start is announced.</summary>
        public void Start()
        {
            if (NetworkServer.active)
            {
                foreach (CharacterMaster master in CharacterMaster.readOnlyInstancesList)
                {
                    master.OnServerStageBegin(this);
                }
            }
            onStageStartGlobal?.Invoke(this);
        }
    }
}
