/*
 * Makes the Genesis nova charge from damage taken rather than on a timer, using On-hooks on the
 * item's state machine. Charge is kept between hits as two buff counts on the carrier: a fine
 * remainder and a coarse count. Reaching 100 coarse stacks fires the nova. Non-player carriers
 * keep the original behaviour unless the enemy option is on.
 */
using System;
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using static GalvoVel.Modules.Buffs;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using EntityStates.VagrantNovaItem;
using RoR2.Items;
using MonoMod.RuntimeDetour;
using RoR2.ExpansionManagement;
using EntityStates.GoldGat;
using EntityStates.TitanMonster;
using static MonoMod.Cil.RuntimeILReferenceBag.FastDelegateInvokers;
using R2API;
using RoR2.Projectile;
using RoR2.CharacterAI;
using EntityStates.VoidMegaCrab.Weapon;
using EntityStates.Missions.Goldshores;
using MonoMod.Utils;
using Mono.Cecil;
using EntityStates.Mage.Weapon;
using static UnityEngine.SendMouseEvents;
using UnityEngine.Networking;
using System.Reflection.Emit;
using Unity.Jobs;
using RoR2.Hologram;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class BossItemChanges
        {
            #region GENESIS

            /// <summary>
            /// For qualifying carriers the timed recharge is skipped on every tick, so the item
            /// sits in the ready state and only damage moves it to charging.
            /// </summary>
            void OnGenesisRechargeUpdate(On.EntityStates.VagrantNovaItem.RechargeState.orig_FixedUpdate orig, RechargeState self)
            {
                if (self.attachedBody.teamComponent.teamIndex == TeamIndex.Player || BossConfigs.genesisEnemyEnable.Value)
                {
                    self.outer.SetNextState(new ReadyState());
                }
                else
                {
                    orig(self);
                }
            }

            void OnGenesisReadyDamaged(On.EntityStates.VagrantNovaItem.ReadyState.orig_OnDamaged orig, ReadyState self, DamageReport report)
            {
                if (self.attachedBody.teamComponent.teamIndex == TeamIndex.Player || BossConfigs.genesisEnemyEnable.Value)
                {
                    CharacterBody body = report?.victim?.body;
                    if (body == self.attachedBody && report.damageInfo.damage > 0f)
                    {
                        // Units are the damage as a fraction of full combined health times the
                        // stacked charge value scaled by 10000, rounded. For example, a stacked
                        // value of 0.5 and a hit for 10% of health add 0.1 × 5000 = 500.
                        int chargeUnits = (int)Math.Round(report.damageInfo.damage / body.healthComponent.fullCombinedHealth * Utils.GetStackedStats(BossConfigs.genesisCharge.Value * 10000, BossConfigs.genesisChargeStack.Value * 10000, self.GetItemStack()));
                        int rawCount = body.GetBuffCount(GenesisBuffPrecise.buffIndex);
                        rawCount += chargeUnits;
                        // Each 100 units become one coarse stack and the rest stays in the precise
                        // count, so 500 new units on a stored 30 give 5 stacks and leave 30.
                        while (rawCount >= 100)
                        {
                            body.AddTimedBuff(GenesisBuff.buffIndex, 9999);
                            rawCount -= 100;
                        }
                        body.SetBuffCount(GenesisBuffPrecise.buffIndex, rawCount);
                        int debuffCount = body.GetBuffCount(GenesisBuff.buffIndex);

                        // Only 100 stacks are removed when the nova fires, so any excess counts
                        // toward the next charge.
                        if (debuffCount >= 100)
                        {
                            body.SetBuffCount(GenesisBuff.buffIndex, (debuffCount - 100));
                            self.outer.SetNextState(new ChargeState());
                        }
                    }
                }
                else
                {
                    orig(self, report);
                }
            }
            #endregion GENESIS
            #region DISCIPLE

            /// <summary>
            /// Never calls the original and always returns null.
            /// </summary>
            public ItemDef RemoveItemBehaviour(Func<ItemDef> orig)
            {
                return null;
            }
            #endregion DISCIPLE
        }
    }
}
