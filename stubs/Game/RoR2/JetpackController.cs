// Stand-in for the game: the milky chrysalis's wings, which lift their body for a while and then let go.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2
{
    public class JetpackController : MonoBehaviour
    {
        public static readonly int wingsReadyParamHash = "wingsReady".GetHashCode();
        public static readonly int flyParamHash = "fly".GetHashCode();

        // Seconds the wings carry their body.
        public float duration = 15f;

        public CharacterBody targetBody;
        public Animator wingAnimator;
        public float stopwatch;

        private bool showingMotionLines;

        public void Start() =>
            HookEndpointManager.Run<On.RoR2.JetpackController.orig_Start>(MethodBase.GetCurrentMethod(), StartBody)(this);

        private static void StartBody(JetpackController self)
        {
            self.stopwatch = 0f;
            self.SetupWings();
        }

        // Counts the flight time, and lets go of the body when it is over.
        public void MyFixedUpdate(float deltaTime) =>
            HookEndpointManager.Run<On.RoR2.JetpackController.orig_MyFixedUpdate>(MethodBase.GetCurrentMethod(), MyFixedUpdateBody)(this, deltaTime);

        private static void MyFixedUpdateBody(JetpackController self, float deltaTime)
        {
            if (self.targetBody == null)
            {
                return;
            }
            self.stopwatch += deltaTime;
            if (self.stopwatch >= self.duration)
            {
                self.ReleaseBody();
            }
        }

        public void SetupWings()
        {
            wingAnimator = GetComponentInChildren<Animator>();
        }

        public void ShowMotionLines(bool show)
        {
            showingMotionLines = show;
        }

        // The wings let go of their body and are gone.
        public void ReleaseBody()
        {
            targetBody = null;
            ShowMotionLines(false);
            Destroy(gameObject);
        }
    }
}
