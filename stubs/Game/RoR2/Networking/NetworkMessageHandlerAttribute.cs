// Stand-in for the game: its networking namespace, which the plug-in only imports; the mark of a network message handler.
using System;

namespace RoR2.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class NetworkMessageHandlerAttribute : Attribute
    {
    }
}
