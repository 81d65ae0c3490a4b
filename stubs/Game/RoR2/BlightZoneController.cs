// Stand-in for the game: the cloud of decay that the blight item leaves, growing from its base radius.
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class BlightZoneController : NetworkBehaviour
    {
        public float minimumBaseRadius = 4f;
        public float minimumGrowthDuration = 5f;
        public float blightCooldownTime = 1f;
        public GameObject areaVisualizer;

        public SphereSearch _targetSearch;
        public TeamIndex _teamIndex;
        public InflictDotInfo _blightDotInfo;
        public ParticleSystem[] _blightParticles = new ParticleSystem[0];
        public float _cooldownTimer;
        public float _radius;
        public bool _setupComplete;
        public int _currentBlightCount;

        // The zone comes with its area visualizer, a child object, as the game's zone prefab holds it.
        private void Awake()
        {
            if (areaVisualizer == null)
            {
                areaVisualizer = new GameObject("AreaVisualizer");
                areaVisualizer.transform.SetParent(transform, false);
            }
        }

        // Set-up on the zone's start: its team, the team's item count and its base radius.
        public void OnStartClient() =>
            HookEndpointManager.Run<Action<BlightZoneController>>(MethodBase.GetCurrentMethod(), OnStartClientBody)(this);

        private static void OnStartClientBody(BlightZoneController self)
        {
            self._targetSearch = new SphereSearch();
            TeamComponent teamComponent = self.GetComponent<TeamComponent>();
            self._teamIndex = teamComponent != null ? teamComponent.teamIndex : TeamIndex.None;
            self._radius = self.minimumBaseRadius;
            self._cooldownTimer = self.blightCooldownTime;
            self._currentBlightCount = self.GetTeamBlightZoneStackCount();
            self._setupComplete = true;
        }

        // Grows by its base radius every growth duration.
        public void Update() =>
            HookEndpointManager.Run<Action<BlightZoneController>>(MethodBase.GetCurrentMethod(), UpdateBody)(this);

        private static void UpdateBody(BlightZoneController self)
        {
            if (!self._setupComplete)
            {
                return;
            }
            self._radius += Time.deltaTime * self.minimumBaseRadius / self.minimumGrowthDuration;
            self.UpdateVisualizerScale(Time.deltaTime);
        }

        public void OnDestroy() =>
            HookEndpointManager.Run<Action<BlightZoneController>>(MethodBase.GetCurrentMethod(), OnDestroyBody)(this);

        private static void OnDestroyBody(BlightZoneController self)
        {
            self._setupComplete = false;
        }

        // The zone's state on the wire: its team's item count.
        public bool OnSerialize(NetworkWriter writer, bool initialState) =>
            HookEndpointManager.Run<Func<BlightZoneController, NetworkWriter, bool, bool>>(MethodBase.GetCurrentMethod(), OnSerializeBody)(this, writer, initialState);

        private static bool OnSerializeBody(BlightZoneController self, NetworkWriter writer, bool initialState)
        {
            writer.WritePackedUInt32((uint)Mathf.Max(self._currentBlightCount, 0));
            return true;
        }

        public void OnDeserialize(NetworkReader reader, bool initialState) =>
            HookEndpointManager.Run<Action<BlightZoneController, NetworkReader, bool>>(MethodBase.GetCurrentMethod(), OnDeserializeBody)(this, reader, initialState);

        private static void OnDeserializeBody(BlightZoneController self, NetworkReader reader, bool initialState)
        {
            self._currentBlightCount = (int)reader.ReadPackedUInt32();
        }

        // The blight items held by the living members of the zone's team.
        public int GetTeamBlightZoneStackCount()
        {
            int count = 0;
            foreach (TeamComponent member in TeamComponent.GetTeamMembers(_teamIndex))
            {
                Inventory inventory = member.body != null ? member.body.inventory : null;
                if (inventory != null)
                {
                    count += inventory.GetItemCountEffective(DLC4Content.Items.BlightZone);
                }
            }
            return count;
        }

        // The visualizer and the particle shapes follow the radius.
        public void UpdateVisualizerScale(float deltaTime)
        {
            if (areaVisualizer != null)
            {
                areaVisualizer.transform.localScale = Vector3.one * _radius;
            }
            foreach (ParticleSystem particles in _blightParticles)
            {
                ParticleSystem.ShapeModule shape = particles.shape;
                shape.radius = _radius;
            }
        }
    }
}
