// Stand-in for the game: the global events of hits, kills, level-ups and interactions, and the hit and death processing.
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace RoR2
{
    public class GlobalEventManager : MonoBehaviour
    {
        /// <summary>The effects the hit code spawns (blank placeholders: no game art exists here).</summary>
        public static class CommonAssets
        {
            public static GameObject sureProcPrefab = Addressables.LoadAssetAsync<GameObject>("GlobalEventManager/" + nameof(sureProcPrefab)).WaitForCompletion();
        }

        private static GlobalEventManager instanceValue;

        /// <summary>A hit was dealt (on the server), with what it did.</summary>
        public static event Action<DamageReport> onServerDamageDealt;

        /// <summary>A character died (raised everywhere).</summary>
        public static event Action<DamageReport> onCharacterDeathGlobal;

        /// <summary>A character died: the server runs the on-kill effects.</summary>
        public static event Action<DamageReport> onDeathProcServer;

        /// <summary>A character gained a level.</summary>
        public static event Action<CharacterBody> onCharacterLevelUp;

        /// <summary>Someone interacted with something.</summary>
        public static event Action<Interactor, IInteractable, GameObject> OnInteractionsGlobal;

        /// <summary>The one manager of the game's events (a game always has one: it is made on first ask).</summary>
        public static GlobalEventManager instance
        {
            get
            {
                if (!instanceValue)
                {
                    instanceValue = new GameObject("GlobalEventManager").AddComponent<GlobalEventManager>();
                }
                return instanceValue;
            }
        }

        private void OnEnable()
        {
            if (!instanceValue)
            {
                instanceValue = this;
            }
        }

        private void OnDisable()
        {
            if (instanceValue == this)
            {
                instanceValue = null;
            }
        }

        #region Hits

        /// <summary>A hit landed on an enemy: its on-hit effects run if it can proc.</summary>
        public void OnHitEnemy(DamageInfo damageInfo, GameObject victim) =>
            HookEndpointManager.Run<On.RoR2.GlobalEventManager.orig_OnHitEnemy>(MethodBase.GetCurrentMethod(), OnHitEnemyBody)(this, damageInfo, victim);

        private static void OnHitEnemyBody(GlobalEventManager self, DamageInfo damageInfo, GameObject victim)
        {
            if (damageInfo.procCoefficient > 0f && !damageInfo.rejected && NetworkServer.active && damageInfo.attacker)
            {
                self.ProcessHitEnemy(damageInfo, victim);
            }
        }

        /// <summary>The on-hit effects of the attacker's items (the stock item rules are not part of the stand-in: none run here).</summary>
        public void ProcessHitEnemy(DamageInfo damageInfo, GameObject victim) =>
            HookEndpointManager.Run<On.RoR2.GlobalEventManager.orig_ProcessHitEnemy>(MethodBase.GetCurrentMethod(), ProcessHitEnemyBody)(this, damageInfo, victim);

        private static void ProcessHitEnemyBody(GlobalEventManager self, DamageInfo damageInfo, GameObject victim)
        {
        }

        /// <summary>A hit landed on anything: its hit-all effects run if it can proc.</summary>
        /// <summary>An attack's hit on one victim: the damage, then the on-hit effects for an enemy and for all.</summary>
        internal void DealHit(DamageInfo damageInfo, HealthComponent victim)
        {
            victim.TakeDamage(damageInfo);
            OnHitEnemy(damageInfo, victim.gameObject);
            OnHitAll(damageInfo, victim.gameObject);
        }

        public void OnHitAll(DamageInfo damageInfo, GameObject hitObject)
        {
            if (damageInfo.procCoefficient > 0f && !damageInfo.rejected && damageInfo.attacker)
            {
                OnHitAllProcess(damageInfo, hitObject);
            }
        }

        /// <summary>The hit-all effects of the attacker's items (only IL-hooked; no stock item rules run here).</summary>
        private void OnHitAllProcess(DamageInfo damageInfo, GameObject hitObject)
        {
        }

        /// <summary>A crit landed (only IL-hooked; no stock item rules run here).</summary>
        private void OnCrit(CharacterBody body, DamageInfo damageInfo)
        {
        }

        /// <summary>The stock Death Mark proc on a victim.</summary>
        public static void ProcDeathMark(GameObject victim, CharacterBody victimBody, CharacterMaster attackerMaster) =>
            HookEndpointManager.Run<On.RoR2.GlobalEventManager.orig_ProcDeathMark>(MethodBase.GetCurrentMethod(), ProcDeathMarkBody)(victim, victimBody, attackerMaster);

        private static void ProcDeathMarkBody(GameObject victim, CharacterBody victimBody, CharacterMaster attackerMaster)
        {
            throw new NotSupportedException("GlobalEventManager.ProcDeathMark: the stock Death Mark rule is not part of the stand-in.");
        }

        /// <summary>The server's report of a hit dealt: raises onServerDamageDealt.</summary>
        internal static void ServerDamageDealt(DamageReport damageReport)
        {
            if (NetworkServer.active)
            {
                onServerDamageDealt?.Invoke(damageReport);
            }
        }

        #endregion

        #region Deaths

        /// <summary>A victim's health ran out: the death is processed and its master told.</summary>
        internal static void ServerCharacterDeath(DamageReport damageReport)
        {
            instance.OnCharacterDeath(damageReport);
            if (damageReport.victimMaster)
            {
                damageReport.victimMaster.OnBodyDeath(damageReport.victimBody);
            }
        }

        /// <summary>A character died: the killer is told, then the death events are raised.</summary>
        public void OnCharacterDeath(DamageReport damageReport)
        {
            if (NetworkServer.active)
            {
                if (damageReport.attackerBody)
                {
                    damageReport.attackerBody.OnKilledOtherServer(damageReport);
                }
                onDeathProcServer?.Invoke(damageReport);
            }
            onCharacterDeathGlobal?.Invoke(damageReport);
        }

        /// <summary>The stock ignite-on-kill effect (only IL-hooked; no stock item rules run here).</summary>
        private static void ProcIgniteOnKill(DamageReport damageReport)
        {
        }

        #endregion

        #region Other events

        /// <summary>A character picked up count of a pickup (nothing in the stand-in follows pickups).</summary>
        public static void OnCharacterPickupItem(CharacterBody body, PickupIndex pickupIndex, int count)
        {
        }

        /// <summary>A character gained a level: raises onCharacterLevelUp.</summary>
        internal static void CharacterLevelUp(CharacterBody body) => onCharacterLevelUp?.Invoke(body);

        /// <summary>Someone interacted with something: raises OnInteractionsGlobal.</summary>
        internal static void Interaction(Interactor interactor, IInteractable interactable, GameObject interactableObject) =>
            OnInteractionsGlobal?.Invoke(interactor, interactable, interactableObject);

        #endregion
    }
}
