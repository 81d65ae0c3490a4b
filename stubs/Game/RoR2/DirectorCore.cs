// Stand-in for the game: the director's core, which places spawn cards on the scene's nodes, with its spawn requests and placement rules.
using System;
using System.Collections.Generic;
using RoR2.Navigation;
using UnityEngine;

namespace RoR2
{
    public class DirectorPlacementRule
    {
        public enum PlacementMode
        {
            // At the rule's position.
            Direct,
            // On a node between minDistance and maxDistance of the rule's position.
            Approximate,
            // On any node of the scene.
            Random
        }

        public PlacementMode placementMode;
        public Vector3 position;
        public float minDistance;
        public float maxDistance;
    }

    public class DirectorSpawnRequest
    {
        public SpawnCard spawnCard;
        public DirectorPlacementRule placementRule;
        public Xoroshiro128Plus rng;
        public bool ignoreTeamMemberLimit;
        public TeamIndex? teamIndexOverride;
        // Called on the server with the result of the spawn, successful or not.
        public Action<SpawnCard.SpawnResult> onSpawnedServer;

        public DirectorSpawnRequest(SpawnCard spawnCard, DirectorPlacementRule placementRule, Xoroshiro128Plus rng)
        {
            this.spawnCard = spawnCard;
            this.placementRule = placementRule;
            this.rng = rng;
        }
    }

    public class DirectorCore : MonoBehaviour
    {
        public static DirectorCore instance { get; private set; }

        private readonly HashSet<(NodeGraph, int)> occupiedNodes = new HashSet<(NodeGraph, int)>();

        private void OnEnable()
        {
            if (!instance)
            {
                instance = this;
            }
        }

        private void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public bool CheckNodeOccupied(NodeGraph nodeGraph, NodeGraph.NodeIndex nodeIndex) => occupiedNodes.Contains((nodeGraph, nodeIndex.nodeIndex));

        // Finds a place for the card by its placement rule, spawns it there and reports the result
        // to the request; gives the spawned object, or null when no place was found.
        public GameObject TrySpawnObject(DirectorSpawnRequest directorSpawnRequest)
        {
            SpawnCard spawnCard = directorSpawnRequest.spawnCard;
            DirectorPlacementRule rule = directorSpawnRequest.placementRule;
            var result = new SpawnCard.SpawnResult { success = false, spawnRequest = directorSpawnRequest };
            if (spawnCard && rule != null)
            {
                if (rule.placementMode == DirectorPlacementRule.PlacementMode.Direct)
                {
                    result = spawnCard.DoSpawn(rule.position, Quaternion.identity, directorSpawnRequest);
                }
                else if (FindNode(spawnCard, rule, directorSpawnRequest.rng, out NodeGraph nodeGraph, out NodeGraph.NodeIndex nodeIndex))
                {
                    nodeGraph.GetNodePosition(nodeIndex, out Vector3 position);
                    result = spawnCard.DoSpawn(position, Quaternion.identity, directorSpawnRequest);
                    if (result.success && spawnCard.occupyPosition)
                    {
                        occupiedNodes.Add((nodeGraph, nodeIndex.nodeIndex));
                    }
                }
            }
            directorSpawnRequest.onSpawnedServer?.Invoke(result);
            return result.success ? result.spawnedInstance : null;
        }

        // A free node of the scene's graph of the card's type that the card's hull and flags allow,
        // within the rule's distances for Approximate; picked with the request's rng.
        private bool FindNode(SpawnCard spawnCard, DirectorPlacementRule rule, Xoroshiro128Plus rng, out NodeGraph nodeGraph, out NodeGraph.NodeIndex nodeIndex)
        {
            nodeIndex = default;
            nodeGraph = null;
            if (SceneInfo.instance)
            {
                nodeGraph = spawnCard.nodeGraphType == MapNodeGroup.GraphType.Air ? SceneInfo.instance.airNodes : SceneInfo.instance.groundNodes;
            }
            if (!nodeGraph)
            {
                return false;
            }
            HullMask hullMask = spawnCard.hullSize == HullClassification.Golem ? HullMask.Golem : spawnCard.hullSize == HullClassification.BeetleQueen ? HullMask.BeetleQueen : HullMask.Human;
            bool approximate = rule.placementMode == DirectorPlacementRule.PlacementMode.Approximate;
            List<NodeGraph.NodeIndex> candidates = nodeGraph.FindNodesInRange(rule.position, approximate ? rule.minDistance : 0f, approximate ? rule.maxDistance : float.PositiveInfinity, hullMask);
            NodeGraph graph = nodeGraph;
            candidates.RemoveAll(candidate =>
            {
                NodeFlags flags = graph.nodes[candidate.nodeIndex].flags;
                return CheckNodeOccupied(graph, candidate) || (flags & spawnCard.forbiddenFlags) != 0 || (flags & spawnCard.requiredFlags) != spawnCard.requiredFlags;
            });
            if (candidates.Count == 0)
            {
                return false;
            }
            nodeIndex = candidates[rng != null ? (int)(rng.nextUlong % (ulong)candidates.Count) : 0];
            return true;
        }
    }
}
