/*
 * Starts the plug-in with one companion's id through Game.Start, then builds bodies with Game.Body
 * and checks that the rule tied to that companion takes effect. Game.Start first destroys the
 * masters left by earlier tests and then adds a new Run, so every test sees a fresh game. Expected
 * values are worked out from the Configs settings, or measured against a plain body made the same
 * way, so the tests keep passing when a default changes.
 */
using System.Collections.Generic;
using System.Linq;
using GalvoVel.Changes;
using RoR2;
using RoR2.Orbs;
using SeekingTheVoid;
using TooManyItems.Items.Tier1;
using UnityEngine;
using Xunit;

namespace GalvoVel.Tests
{
    /// <summary>The changes for each companion plug-in, started with that companion present.</summary>
    public class CompanionTests
    {
        [Fact]
        public void BubbetsItems_BoneVisorBuffsTurnBarrierDecayIntoRegenThroughTheHarmonyPatch()
        {
            // The id marks that companion plug-in as present when the host starts, so its part of
            // the changes is set up.
            Game.Start("bubbet.bubbetsitems");
            CharacterBody body = Game.Body();
            body.AddBuff(BubbetsItems.Items.BarrierItems.BoneVisor.BuffDef);
            body.AddBuff(BubbetsItems.Items.BarrierItems.BoneVisor.BuffDef);

            // This is one second of server fixed update. Any barrier change per second shows up
            // directly in the barrier value.
            body.healthComponent.ServerFixedUpdate(1f);

            // With two buffs, the barrier after one second must equal 2% of the maximum. For
            // example, a maximum of 100 gives 2. That is a gain where barrier would otherwise
            // decay.
            Assert.Equal(0.02f * body.maxBarrier, body.healthComponent.barrier, 3);
        }

        [Fact]
        public void BubbetsItems_WithSeepingOceanHeldEachItemDropBecomesAVoidItemOfItsTier()
        {
            Game.Start("bubbet.bubbetsitems");
            BubbetsItems.SharedBase.TryGetInstance(out BubbetsItems.Items.VoidLunar.SeepingOcean seepingOcean);
            Game.Body().inventory.GiveItem(seepingOcean.ItemDef);
            Configs.LunarConfigs.seepingChance.Value = 1f; // every drop is replaced
            var table = ScriptableObject.CreateInstance<PickupDropTable>();
            table.entries.Add(PickupCatalog.FindPickupIndex(RoR2Content.Items.Crowbar.itemIndex));
            table.entries.Add(PickupCatalog.FindPickupIndex(RoR2Content.Items.Bandolier.itemIndex));

            var drops = new List<UniquePickup>();
            // Two distinct picks from a table of two entries take both items. The fixed seed 0
            // makes the draw repeat the same way on every run.
            table.GenerateDistinctPickups(drops, 2, new Xoroshiro128Plus(0), false);

            // Sorting the tiers makes the check ignore the draw order. Crowbar and Bandolier must
            // come out as one VoidTier1 and one VoidTier2.
            Assert.Equal(new[] { ItemTier.VoidTier1, ItemTier.VoidTier2 }, drops.Select(drop => PickupCatalog.GetPickupDef(drop.pickupIndex).itemTier).OrderBy(tier => tier));

            // A run with no void boss items keeps a boss drop.
            Run.instance.availableVoidBossDropList.Clear();
            var bossTable = ScriptableObject.CreateInstance<PickupDropTable>();
            bossTable.entries.Add(PickupCatalog.FindPickupIndex(RoR2Content.Items.Knurl.itemIndex));
            // Even with the replacement chance at 1, the Knurl comes back unchanged once the run
            // has no void boss items to offer.
            Assert.Equal(bossTable.entries[0], bossTable.GeneratePickup(new Xoroshiro128Plus(0)).pickupIndex);
        }

        [Fact]
        public void SeekingTheVoid_ALargeHitByABrineHolderPoisonsTheVictim()
        {
            Game.Start("acanthi.seekingthevoid");
            CharacterBody attacker = Game.Body();
            attacker.inventory.GiveItem(ToxicodendronBrine.ToxicodendronBrineDef);
            Game.Body().inventory.GiveItem(ToxicodendronBrine.ToxicodendronBrineDef); // an ally holds one too
            CharacterBody victim = Game.Body(TeamIndex.Monster);
            // The damage is four times the attacker's own damage, which makes this the large hit
            // the rule looks for.
            var hit = new DamageInfo { attacker = attacker.gameObject, damage = attacker.damage * 4f, procCoefficient = 1f };

            victim.healthComponent.TakeDamage(hit);
            // On-hit effects are raised separately after the damage, in the same order the game
            // uses.
            GlobalEventManager.instance.OnHitEnemy(hit, victim.gameObject);

            Assert.True(victim.HasBuff(RoR2Content.Buffs.Poisoned));

            // Killed while poisoned, the victim spreads the poison to two enemies within 25 m for one brine,
            // and each of the killer's skill slots that holds a skill (here one skill in three, the secondary
            // empty) recharges by the brine's share once.
            SkillLocator skills = attacker.skillLocator;
            // One skill object fills the primary, utility and special slots. A recharge per filled
            // slot therefore lands on it three times, and the secondary stays empty.
            skills.primary = skills.utility = skills.special = attacker.gameObject.AddComponent<GenericSkill>();
            skills.primary.baseRechargeInterval = 10f;
            // Each enemy is 22 m from where the victim is placed, once along x and once along y.
            // That is inside the 25 m spread radius.
            CharacterBody[] near = { Enemy(new Vector3(22f, 0f, 500f)), Enemy(new Vector3(0f, 22f, 500f)) };
            victim.transform.position = new Vector3(0f, 0f, 500f);
            // The damage equals the victim's full combined health, so this hit kills it while it
            // is still poisoned.
            victim.healthComponent.TakeDamage(new DamageInfo { attacker = attacker.gameObject, damage = victim.healthComponent.fullCombinedHealth });
            Assert.All(near, enemy => Assert.True(enemy.HasBuff(RoR2Content.Buffs.Poisoned)));
            // Three slots times a 10 s interval times the share gives the expected value. For
            // example, a share of 0.1 gives a stopwatch of 3.
            Assert.Equal(3 * 10f * Configs.VoidConfigs.toxicoRecharge.Value, skills.primary.rechargeStopwatch, 3);
        }

        /// <summary>
        /// Builds a monster body at the given spot on the entityPrecise layer with a HurtBox, so it
        /// looks like a hittable enemy.
        /// </summary>
        private static CharacterBody Enemy(Vector3 position)
        {
            CharacterBody enemy = Game.Body(TeamIndex.Monster);
            enemy.transform.position = position;
            enemy.gameObject.layer = LayerIndex.entityPrecise.intVal;
            enemy.gameObject.AddComponent<HurtBox>();
            return enemy;
        }

        [Fact]
        public void TooManyItems_AMilkCartonOrbRetaliatesTheConfiguredShare()
        {
            Game.Start("shirograhm.TooManyItems");
            CharacterBody elite = Game.Body(TeamIndex.Monster);
            // The orb aims at a HurtBox on the elite and carries 10 damage taken for one item.
            var orb = new MilkCarton.MilkCartonOrb { target = elite.gameObject.AddComponent<HurtBox>(), damageTaken = 10f, itemCount = 1 };

            OrbManager.instance.AddOrb(orb);

            // Health lost must be 10 times the configured share. For example, a share of 0.5 takes
            // away 5.
            Assert.Equal(10f * Configs.CommonConfigs.milkRetaliate.Value, elite.healthComponent.fullHealth - elite.healthComponent.health, 3);
        }

        [Fact]
        public void VanillaVoid_ADreadedVictimDiesBelowTheBurdenThreshold()
        {
            Game.Start("com.Zenithrium.vanillaVoid");
            CharacterBody dreaded = Game.Body(TeamIndex.Monster);
            CharacterBody plain = Game.Body(TeamIndex.Monster);
            dreaded.AddTimedBuff(VanillaVoidChanges.DreadBuff, 5f);
            // The hit is 5% of full health more than (1 − threshold). For example, a threshold of
            // 0.2 gives a hit of 85%, leaving 15%. The dreaded body falls under its threshold and
            // dies, while the plain one survives.
            float hit = dreaded.healthComponent.fullCombinedHealth * (1f - Configs.VoidConfigs.burdenThreshold.Value + 0.05f);

            dreaded.healthComponent.TakeDamage(new DamageInfo { damage = hit });
            plain.healthComponent.TakeDamage(new DamageInfo { damage = hit });

            Assert.False(dreaded.healthComponent.alive);
            Assert.True(plain.healthComponent.alive);
        }

        [Fact]
        public void Meltdown_TheBatteryDescriptionShowsTheConfiguredDamage()
        {
            Game.Start("com.pittabread.Meltdown");

            string text = Language.GetString(global::Meltdown.Meltdown.items.volatileThoriumBattery.itemDef.descriptionToken);

            // The damage value times 100 is formatted as a percent. For example, 2.5 must appear
            // as "250%".
            Assert.Contains($"{Configs.UncommonConfigs.batteryDamage.Value * 100}%", text);
        }

        [Fact]
        public void Nautilus_WelliesAddCritDamageWhileGrounded()
        {
            Game.Start("com.Hex3.Nautilus");
            CharacterBody plain = Game.Body();
            CharacterBody body = Game.Body();
            // The body is grounded before the item arrives, so the first stat pass already counts
            // it as grounded.
            body.gameObject.AddComponent<CharacterMotor>().isGrounded = true;

            body.inventory.GiveItem(Nautilus.Items.ItemInit.Wellies.ItemDef);

            Assert.Equal(plain.critMultiplier + Configs.VoidConfigs.welliesDamage.Value, body.critMultiplier, 4);
        }

        [Fact]
        public void RigsArsenal_TheUmbralPyreDescriptionShowsTheRangeAtOneStack()
        {
            // Both settings are written before the start, so the description is built from them.
            RigsArsenal.Items.VoidItems.UmbralPyre.baseRange.Value = 10f;
            RigsArsenal.Items.VoidItems.UmbralPyre.rangePerStack.Value = 2.5f;
            Game.Start("RigsInRags.RigsArsenal");

            // One stack gives 10 + 2.5 = 12.5. The angle brackets make sure the number stands
            // alone between markup tags.
            Assert.Contains(">12.5m<", Language.GetString("ITEM_UMBRALPYRE_DESCRIPTION"));
        }

        [Fact]
        public void Starstorm_CoffeeBuffStacksGiveTheConfiguredAttackSpeed()
        {
            Game.Start("com.TeamMoonstorm");
            CharacterBody plain = Game.Body();
            CharacterBody body = Game.Body();
            body.AddBuff(SS2.SS2Content.Buffs.BuffCoffeeBag);
            body.AddBuff(SS2.SS2Content.Buffs.BuffCoffeeBag);

            body.RecalculateStats();

            // Two stacks scale the plain attack speed by 1 + 2 × the setting. For example, 0.075
            // gives a factor of 1.15.
            Assert.Equal(plain.attackSpeed * (1f + 2f * Configs.CommonConfigs.coffeeAttackSpeed.Value), body.attackSpeed, 4);
        }
    }
}
