// Stand-in for the game: how a character moves and is pushed (CharacterMotor, PhysForceInfo), which way it faces (CharacterDirection) and where it aims (InputBankTest).
using UnityEngine;

namespace RoR2
{
    /// <summary>A push on a character: the force, and whether it ignores the character's mass.</summary>
    public struct PhysForceInfo
    {
        public Vector3 force;
        public bool massIsOne;
    }

    public class CharacterMotor : MonoBehaviour
    {
        public Vector3 moveDirection;

        public Vector3 velocity;

        public float mass = 1f;

        public bool isGrounded;

        public int jumpCount;

        /// <summary>Pushes the character: the force, over its mass, is added to its velocity.</summary>
        public void ApplyForce(Vector3 force, bool alwaysApply = false, bool disableAirControlUntilCollision = false)
        {
            velocity += force * (1f / (mass > 0f ? mass : 1f));
        }

        /// <summary>An impulse: the force, over the mass (or over 1 if it ignores mass), is added to the velocity.</summary>
        public void ApplyForceImpulse(ref PhysForceInfo forceInfo)
        {
            float effectiveMass = forceInfo.massIsOne || mass <= 0f ? 1f : mass;
            velocity += forceInfo.force * (1f / effectiveMass);
        }
    }

    public class InputBankTest : MonoBehaviour
    {
        public Vector3 aimOrigin;

        public Vector3 aimDirection = Vector3.forward;

        public Ray GetAimRay() => new Ray(aimOrigin, aimDirection);
    }

    public class CharacterDirection : MonoBehaviour
    {
        /// <summary>The heading the character faces, in degrees about the up axis.</summary>
        public float yaw;
    }
}
