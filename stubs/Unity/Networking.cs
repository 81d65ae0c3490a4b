// Stand-in for the Unity engine: UNet networking (UnityEngine.Networking), run here as the host of a single-player game.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        // The example runs as the host, so the server is always active.
        public static bool active => true;

        // Spawning replicates an object to clients; with no clients there is nothing to send, so the object just stays live.
        public static void Spawn(GameObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj), "NetworkServer.Spawn: the object is null.");
            }
        }

        // Destroys the object on the server (and would on every client).
        public static void Destroy(GameObject obj) => Object.Destroy(obj);
    }

    public class NetworkBehaviour : MonoBehaviour
    {
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
    }

    // Values are written into a real byte buffer, in the form a NetworkReader reads.
    public class NetworkWriter
    {
        private readonly List<byte> buffer = new List<byte>();

        // Seven bits per byte, the high bit set while more bytes follow.
        public void WritePackedUInt32(uint value)
        {
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                buffer.Add(value != 0 ? (byte)(b | 0x80) : b);
            }
            while (value != 0);
        }
    }

    public class NetworkReader
    {
        private readonly byte[] buffer;
        private int position;

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            int shift = 0;
            while (true)
            {
                if (position >= buffer.Length)
                {
                    throw new IndexOutOfRangeException("NetworkReader.ReadPackedUInt32: read past the end of the buffer.");
                }
                byte b = buffer[position++];
                value |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return value;
                }
                shift += 7;
            }
        }
    }
}
