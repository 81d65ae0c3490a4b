// Stand-in for the game: the dream crucible, which takes the place of an item that goes on cooldown or is consumed.
using System;
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2.Audio;
using RoR2.Items;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace RoR2
{
    public class LowHealthOrbSpawnerBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => DLC4Content.Items.LowHealthOrbSpawner;

        // What one restoration undoes: a cooldown buff, or an item transformation.
        public struct RestorationInfo
        {
            public BuffDef buffDef;
            public Inventory.ItemTransformation.TryTransformResult transformResult;
        }

        // Seconds a crucible spends cooling down after a restoration.
        private const float cooldownDuration = 60f;

        public static string NotificationTitleToken = "ITEM_LOWHEALTHORBSPAWNER_NAME";
        public static string NotificationCooldownToken = "ITEM_LOWHEALTHORBSPAWNER_NOTIFICATION_COOLDOWN";
        public static string NotificationConsumedToken = "ITEM_LOWHEALTHORBSPAWNER_NOTIFICATION_CONSUMED";
        public static GameObject EffectPrefab = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC4/LowHealthOrbSpawner/LowHealthOrbSpawnerEffect.prefab").WaitForCompletion();
        public static NetworkSoundEventDef readySound = Addressables.LoadAssetAsync<NetworkSoundEventDef>("RoR2/DLC4/LowHealthOrbSpawner/nseLowHealthOrbSpawnerReady.asset").WaitForCompletion();

        public Queue<RestorationInfo> restorationQueue = new Queue<RestorationInfo>();

        // Seconds until the next queued restoration may run.
        public float timer;

        private void OnEnable()
        {
            Inventory.ItemTransformation.onItemTransformedServerGlobal += OnItemTransformed;
            CharacterBody.onBuffFirstStackGained += OnFirstBuffStackGained;
        }

        public void OnDisable() =>
            HookEndpointManager.Run<Action<LowHealthOrbSpawnerBehavior>>(MethodBase.GetCurrentMethod(), OnDisableBody)(this);

        private static void OnDisableBody(LowHealthOrbSpawnerBehavior self)
        {
            Inventory.ItemTransformation.onItemTransformedServerGlobal -= self.OnItemTransformed;
            CharacterBody.onBuffFirstStackGained -= self.OnFirstBuffStackGained;
            if (self.body != null)
            {
                self.body.ClearAllBuffs(DLC4Content.Buffs.LowHealthOrbSpawnerReady);
                self.body.ClearAllBuffs(DLC4Content.Buffs.LowHealthOrbSpawnerCooldown);
            }
        }

        // Keeps one ready charge per stack not cooling down, and runs one queued restoration a second.
        public void FixedUpdate() =>
            HookEndpointManager.Run<Action<LowHealthOrbSpawnerBehavior>>(MethodBase.GetCurrentMethod(), FixedUpdateBody)(this);

        private static void FixedUpdateBody(LowHealthOrbSpawnerBehavior self)
        {
            if (!NetworkServer.active || self.body == null)
            {
                return;
            }
            int cooling = self.body.GetBuffCount(DLC4Content.Buffs.LowHealthOrbSpawnerCooldown);
            int ready = Mathf.Max(self.stack - cooling, 0);
            if (self.body.GetBuffCount(DLC4Content.Buffs.LowHealthOrbSpawnerReady) != ready)
            {
                self.body.SetBuffCount(DLC4Content.Buffs.LowHealthOrbSpawnerReady.buffIndex, ready);
            }
            if (self.timer > 0f)
            {
                self.timer -= Time.fixedDeltaTime;
            }
            else if (self.restorationQueue.Count > 0)
            {
                self.ProcessRestoration(self.restorationQueue.Dequeue());
                self.timer = 1f;
            }
        }

        // The chance, from 0 to 1, that a cooldown or a consumption is taken over: certain while a charge is ready.
        public float GetRollChanceNormalized() =>
            HookEndpointManager.Run<Func<LowHealthOrbSpawnerBehavior, float>>(MethodBase.GetCurrentMethod(), GetRollChanceNormalizedBody)(this);

        private static float GetRollChanceNormalizedBody(LowHealthOrbSpawnerBehavior self) =>
            self.body != null && self.body.HasBuff(DLC4Content.Buffs.LowHealthOrbSpawnerReady) ? 1f : 0f;

        // An item of this body was consumed (its inventory now holds the consumed form).
        public void OnItemTransformed(Inventory.ItemTransformation.TryTransformResult result)
        {
            if (body == null || body.inventory == null || result.totalTransformed <= 0 || result.givenItem.itemIndex == ItemIndex.None)
            {
                return;
            }
            if (result.takenItem.itemIndex == DLC4Content.Items.LowHealthOrbSpawner.itemIndex || body.inventory.GetItemCountPermanent(result.givenItem.itemIndex) <= 0)
            {
                return;
            }
            if (Util.CheckRoll(GetRollChanceNormalized() * 100f, body.master))
            {
                restorationQueue.Enqueue(new RestorationInfo { transformResult = result });
            }
        }

        // An item cooldown of this body started.
        public void OnFirstBuffStackGained(CharacterBody buffedBody, BuffDef buffDef)
        {
            if (buffedBody != body || buffDef == null || !buffDef.isCooldown || buffDef == DLC4Content.Buffs.LowHealthOrbSpawnerCooldown)
            {
                return;
            }
            if (Util.CheckRoll(GetRollChanceNormalized() * 100f, body.master))
            {
                restorationQueue.Enqueue(new RestorationInfo { buffDef = buffDef });
            }
        }

        // Undoes the cooldown or the consumption, and puts one crucible on cooldown in its place.
        private void ProcessRestoration(RestorationInfo info)
        {
            if (body.inventory == null)
            {
                return;
            }
            if (info.buffDef != null)
            {
                body.ClearAllBuffs(info.buffDef);
            }
            else
            {
                var reverse = new Inventory.ItemTransformation
                {
                    originalItemIndex = info.transformResult.givenItem.itemIndex,
                    newItemIndex = info.transformResult.takenItem.itemIndex,
                    minToTransform = 1,
                    maxToTransform = info.transformResult.totalTransformed,
                    doNotSendNotification = true
                };
                if (!reverse.TryTransform(body.inventory, out _))
                {
                    return;
                }
            }
            body.AddTimedBuff(DLC4Content.Buffs.LowHealthOrbSpawnerCooldown, cooldownDuration);
        }
    }
}
