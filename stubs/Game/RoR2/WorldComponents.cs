// Stand-in for the game: small components and helpers that interactables, effects and bodies carry (names, pings, inspection, timers, forces).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace RoR2
{
    // The drops a body gives when it dies.
    public class DeathRewards : MonoBehaviour
    {
        public PickupDropTable bossDropTable;
    }

    // Named functions that animation and UI events call on an object.
    public class EventFunctions : MonoBehaviour
    {
    }

    // An energy meter (a supply drop's charge, for instance).
    public class GenericEnergyComponent : NetworkBehaviour
    {
    }

    // The token an object's name is read from.
    public class GenericDisplayNameProvider : MonoBehaviour
    {
        public string displayToken;
    }

    // What the inspect panel shows for an object.
    public class InspectDef : ScriptableObject
    {
        public RoR2.UI.InspectInfo Info;
    }

    public class GenericInspectInfoProvider : MonoBehaviour
    {
        public InspectDef InspectInfo;
        public bool canBeInspected = true;
    }

    // How an object shows when pinged.
    public class PingInfoProvider : MonoBehaviour
    {
        public Sprite pingIconOverride;
    }

    // How an object counts as special (its name and portrait, and what to hide or detach when it breaks out).
    public class SpecialObjectAttributes : MonoBehaviour
    {
        public string bestName;
        public Texture portraitIcon;
        public string breakoutStateMachineName;
        public List<MonoBehaviour> behavioursToDisable = new List<MonoBehaviour>();
        public List<GameObject> childObjectsToDisable = new List<GameObject>();
        public List<GameObject> objectsToDetach = new List<GameObject>();
        public List<Renderer> renderersToDisable = new List<Renderer>();
    }

    // Pulls (or pushes) the rigid bodies within its radius.
    public class RadialForce : MonoBehaviour
    {
        public float radius = 10f;
        public float forceMagnitude;
    }

    // Moves a rigid-bodied character.
    public class RigidbodyMotor : MonoBehaviour
    {
        public float mass = 1f;

        // An impulse on the character's rigid body: the force over its mass (or over 1 if it ignores mass).
        public void ApplyForceImpulse(ref PhysForceInfo forceInfo)
        {
            Rigidbody rigid = GetComponent<Rigidbody>();
            if (rigid == null)
            {
                return;
            }
            float effectiveMass = forceInfo.massIsOne || mass <= 0f ? 1f : mass;
            rigid.AddForce(forceInfo.force / effectiveMass, ForceMode.VelocityChange);
        }
    }

    // A bullet tracer effect.
    public class Tracer : MonoBehaviour
    {
        public float speed = 1f;
        public float length = 1f;
    }

    // Destroys its object once duration seconds have passed.
    public class DestroyOnTimer : MonoBehaviour
    {
        public float duration = 1f;

        private void Start()
        {
            Destroy(gameObject, duration);
        }
    }

    // Who owns an object (a drone's or a disc's owner).
    public class GenericOwnership : NetworkBehaviour
    {
    }

    // Keeps an object within a leash's length of a point.
    public class SimpleLeash : MonoBehaviour
    {
    }

    // Turns an object toward a direction.
    public class SimpleRotateToDirection : MonoBehaviour
    {
    }

    // Marks the oil slick that burns what it touches.
    public class OilController : MonoBehaviour
    {
    }

    // The camera that follows the local player.
    public class CameraRigController : MonoBehaviour
    {
        // No camera exists here: an aim ray is used as given, with no extra distance.
        public static Ray ModifyAimRayIfApplicable(Ray originalAimRay, GameObject target, out float extraRaycastDistance)
        {
            extraRaycastDistance = 0f;
            return originalAimRay;
        }
    }

    // The game application: onLoad is raised once its content has loaded.
    public static class RoR2Application
    {
        public static event Action onLoad;

        // The game has finished loading (the host calls this after the content load): raises onLoad.
        public static void FinishLoad() => onLoad?.Invoke();
    }

    // The game's resources by their old paths (the same placeholders as the global LegacyResourcesAPI).
    public static class LegacyResourcesAPI
    {
        public static T Load<T>(string path) where T : UnityEngine.Object => global::LegacyResourcesAPI.Load<T>(path);
    }

    // count evenly spaced angles around a circle (in degrees), the first offset by startOffset slices.
    public struct DegreeSlices : IEnumerable<float>
    {
        private readonly int count;
        private readonly float startOffset;

        public DegreeSlices(int count, float startOffset)
        {
            this.count = count;
            this.startOffset = startOffset;
        }

        public IEnumerator<float> GetEnumerator()
        {
            float slice = count > 0 ? 360f / count : 0f;
            for (int i = 0; i < count; i++)
            {
                yield return (i + startOffset) * slice;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // The chat: messages are kept in the log, newest last.
    public static class Chat
    {
        public abstract class ChatMessageBase
        {
            public abstract string ConstructChatString();
        }

        // A message about a subject, built from a token with the subject's name.
        public class SubjectFormatChatMessage : ChatMessageBase
        {
            public CharacterBody subjectAsCharacterBody;
            public string baseToken;

            public override string ConstructChatString()
            {
                string subject = subjectAsCharacterBody != null ? subjectAsCharacterBody.name : "";
                return string.Format(Language.GetString(baseToken), subject);
            }
        }

        public static readonly List<string> log = new List<string>();

        public static void SendBroadcastChat(ChatMessageBase message)
        {
            log.Add(message.ConstructChatString());
        }
    }
}
