// Stand-in for the game: sound events sent over the network, and the manager that plays them on an object.
using UnityEngine;

namespace RoR2.Audio
{
    public enum NetworkSoundEventIndex
    {
        Invalid = -1
    }

    public class NetworkSoundEventDef : ScriptableObject
    {
        public NetworkSoundEventIndex index = NetworkSoundEventIndex.Invalid;
    }

    // No sound engine exists here, so a sound emitted plays nothing.
    public static class EntitySoundManager
    {
        public static void EmitSoundServer(NetworkSoundEventIndex networkSoundEventIndex, GameObject entity)
        {
        }
    }

    // No sound engine exists here, so a sound emitted at a point plays nothing.
    public static class PointSoundManager
    {
        public static void EmitSoundLocal(string soundString, Vector3 position)
        {
        }
    }
}
