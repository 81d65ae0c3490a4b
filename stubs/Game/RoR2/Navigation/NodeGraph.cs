// Stand-in for the game: the navigation node graphs of a scene (ground and air), their node flags and graph types.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoR2.Navigation
{
    [Flags]
    public enum NodeFlags : byte
    {
        None = 0,
        NoCharacterSpawn = 1,
        NoChestSpawn = 2,
        NoShrineSpawn = 4
    }

    public class MapNodeGroup : MonoBehaviour
    {
        public enum GraphType
        {
            Ground,
            Air
        }
    }

    public class NodeGraph : ScriptableObject
    {
        public struct NodeIndex
        {
            public int nodeIndex;

            public NodeIndex(int nodeIndex) => this.nodeIndex = nodeIndex;
        }

        public struct Node
        {
            public Vector3 position;
            public NodeFlags flags;
            // The hull sizes that do not fit at this node.
            public HullMask forbiddenHulls;
        }

        public Node[] nodes = Array.Empty<Node>();

        // The nodes between minRange and maxRange of position that every hull in hullMask fits at.
        public List<NodeIndex> FindNodesInRange(Vector3 position, float minRange, float maxRange, HullMask hullMask)
        {
            var found = new List<NodeIndex>();
            for (int i = 0; i < nodes.Length; i++)
            {
                float distance = (nodes[i].position - position).magnitude;
                if (distance >= minRange && distance <= maxRange && (nodes[i].forbiddenHulls & hullMask) == HullMask.None)
                {
                    found.Add(new NodeIndex(i));
                }
            }
            return found;
        }

        public bool GetNodePosition(NodeIndex nodeIndex, out Vector3 position)
        {
            if (nodeIndex.nodeIndex >= 0 && nodeIndex.nodeIndex < nodes.Length)
            {
                position = nodes[nodeIndex.nodeIndex].position;
                return true;
            }
            position = Vector3.zero;
            return false;
        }
    }
}
