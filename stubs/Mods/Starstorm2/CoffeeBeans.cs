// Stand-in for the Starstorm 2 companion: the coffee beans a kill spills, and the pool they are taken from and returned to.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace SS2.Components
{
    /// <summary>A spilled bean: live (initialized, alive) until collected, for the team of its filter.</summary>
    public class CoffeeBeanPickup : MonoBehaviour
    {
        public bool initialized;
        public bool alive;
        public TeamFilter teamFilter;
        public GameObject pickupEffect;
        public CoffeeBeanPooler pooler;

        /// <summary>A collider staying in the bean's trigger: runs its hook chain around the plain body.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTriggerStay(Collider other) =>
            HookEndpointManager.Run<Action<CoffeeBeanPickup, Collider>>(MethodBase.GetCurrentMethod(), OnTriggerStayBody)(this, other);

        private static void OnTriggerStayBody(CoffeeBeanPickup self, Collider other) =>
            throw new NotSupportedException("SS2.Components.CoffeeBeanPickup.OnTriggerStay: the companion's own rule for what a collected bean grants is not part of the stand-in.");
    }

    /// <summary>Keeps beans for reuse: a spilled bean is taken from the pool (or made), a collected one goes back.</summary>
    public class CoffeeBeanPooler : MonoBehaviour
    {
        private static readonly Stack<CoffeeBeanPooler> pool = new Stack<CoffeeBeanPooler>();

        // The effect a collected bean shows (a blank placeholder: no art exists here).
        private static readonly GameObject pickupEffectPrefab = new GameObject("CoffeeBeanPickupEffect");

        private CoffeeBeanPickup pickup;

        /// <summary>Spills one live bean at the position for the team; stack is the dropper's item count, which the bean itself does not use.</summary>
        public static void SpawnBean(Vector3 position, int stack, TeamIndex team)
        {
            CoffeeBeanPooler pooler = null;
            while (pool.Count > 0 && !pooler)
            {
                pooler = pool.Pop();
            }
            if (!pooler)
            {
                var bean = new GameObject("CoffeeBean");
                bean.AddComponent<TeamFilter>();
                pooler = bean.AddComponent<CoffeeBeanPooler>();
                pooler.pickup = bean.AddComponent<CoffeeBeanPickup>();
                pooler.pickup.teamFilter = bean.GetComponent<TeamFilter>();
                pooler.pickup.pickupEffect = pickupEffectPrefab;
                pooler.pickup.pooler = pooler;
                NetworkServer.Spawn(bean);
            }
            pooler.transform.position = position;
            pooler.pickup.teamFilter.teamIndex = team;
            pooler.pickup.initialized = true;
            pooler.pickup.alive = true;
            pooler.gameObject.SetActive(true);
        }

        /// <summary>Takes the bean out of play and back into the pool.</summary>
        public void Cleanup()
        {
            pickup.alive = false;
            pickup.initialized = false;
            gameObject.SetActive(false);
            pool.Push(this);
        }
    }
}
