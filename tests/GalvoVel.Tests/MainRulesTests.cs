/*
 * Checks Main's item rules with no companion present. Each test drives the stubbed game through
 * stat recalculation, damage, healing, skill recharge or item pickup. The test class constructor
 * starts a fresh game before every test, and Game.Body bodies are compared with a plain body or
 * with arithmetic on the Configs values. Advancing Time.time, as Game.Body and one test do, runs
 * the scheduler, which starts components added since the last advance.
 */
using GalvoVel.Changes;
using GalvoVel.Modules;
using RoR2;
using UnityEngine;
using Xunit;

namespace GalvoVel.Tests
{
    /// <summary>Main's rules, each run by the game stand-in doing what the game does.</summary>
    public class MainRulesTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test begins from its own Game.Start.
        /// </summary>
        public MainRulesTests() => Game.Start();

        [Fact]
        public void SteakAndKnurlRaiseBaseHealthAndRegenThroughTheStatHook()
        {
            CharacterBody plain = Game.Body();
            CharacterBody body = Game.Body();
            body.inventory.GiveItem(RoR2Content.Items.FlatHealth);
            body.inventory.GiveItem(RoR2Content.Items.Knurl);

            // With steak at 50 and knurl at 40, for example, max health rises by 50 − 25 + 40 = 65
            // over the plain body.
            float health = Configs.CommonConfigs.meatHealth.Value - 25f + Configs.BossConfigs.knurlHP.Value;
            Assert.Equal(plain.maxHealth + health, body.maxHealth, 3);
            Assert.Equal(plain.regen + Configs.BossConfigs.knurlRegen.Value, body.regen, 3);

            // The shield rule reads the max health the last recalculation left, knurl and steak included.
            body.inventory.GiveItem(RoR2Content.Items.PersonalShield, 2);
            // Two shield generators give 2 × the setting × the current max health. For example,
            // 0.08 on 200 health gives 32.
            Assert.Equal(2 * Configs.CommonConfigs.psgShield.Value * body.maxHealth, body.maxShield, 3);
        }

        [Fact]
        public void StatRulesStackPerItemAndSkipAMissingInventoryAndATurnedOffSetting()
        {
            // The first stack gives 10 and each extra stack adds 5, so three stacks give 10 + 5 +
            // 5 = 20.
            Assert.Equal(20f, Utils.GetStackedStats(10f, 5f, 3));
            var loose = new GameObject("Body");
            loose.AddComponent<HealthComponent>();
            CharacterBody masterless = loose.AddComponent<CharacterBody>();
            // This body has no master or inventory. The test passes only if the recalculation
            // returns without throwing.
            masterless.RecalculateStats();

            CharacterBody plain = Game.Body();
            CharacterBody body = Game.Body();
            body.inventory.GiveItem(RoR2Content.Items.Knurl, 3);
            Assert.Equal(plain.maxHealth + 3 * Configs.BossConfigs.knurlHP.Value, body.maxHealth, 3);

            // With the knurl setting off, the next recalculation drops all three knurls' health
            // and the body matches the plain one.
            Configs.BossConfigs.knurlEnable.Value = false;
            body.RecalculateStats();
            Assert.Equal(plain.maxHealth, body.maxHealth, 3);
        }

        [Fact]
        public void AHitCarryingTheDeusProcGivesTheAttackerTheLuckBuff()
        {
            CharacterBody attacker = Game.Body();
            CharacterBody victim = Game.Body(TeamIndex.Monster);
            var hit = new DamageInfo { attacker = attacker.gameObject, damage = 1f };
            // The hit's proc chain carries proc type 26. The second hit below lacks it and must
            // take the buff away again.
            hit.procChainMask.AddProc((ProcType)26);

            victim.healthComponent.TakeDamage(hit);
            Assert.True(attacker.HasBuff(Buffs.HiddenDeusLuck));

            victim.healthComponent.TakeDamage(new DamageInfo { attacker = attacker.gameObject, damage = 1f });
            Assert.False(attacker.HasBuff(Buffs.HiddenDeusLuck));
        }

        [Fact]
        public void AKillByAHarpoonHolderGivesTheMoveSpeedStacks()
        {
            CharacterBody attacker = Game.Body();
            attacker.inventory.GiveItem(DLC1Content.Items.MoveSpeedOnKill);
            CharacterBody victim = Game.Body(TeamIndex.Monster);

            // Twice the full combined health makes sure this is a kill.
            victim.healthComponent.TakeDamage(new DamageInfo { attacker = attacker.gameObject, damage = victim.healthComponent.fullCombinedHealth * 2f });

            Assert.False(victim.healthComponent.alive);
            Assert.Equal(Configs.UncommonConfigs.harpoonCount.Value, attacker.GetBuffCount(DLC1Content.Buffs.KillMoveSpeed));
        }

        [Fact]
        public void HealingAnAegisHolderGivesBarrier()
        {
            CharacterBody body = Game.Body();
            body.inventory.GiveItem(RoR2Content.Items.BarrierOnOverHeal);
            // At half health a heal of 10 is fully used. Any barrier therefore comes from the heal
            // itself, not from overheal. For example, a setting of 0.5 gives 5.
            body.healthComponent.health = body.healthComponent.fullHealth / 2f;

            HealthComponent.SendHeal(body.gameObject, 10f, false, false);

            Assert.Equal(10f * Configs.LegendaryConfigs.aegisBarrier.Value, body.healthComponent.barrier, 3);
        }

        [Fact]
        public void ChronobaubleBuffSpeedsUpTheSkillRecharge()
        {
            CharacterBody body = Game.Body();
            GenericSkill skill = body.gameObject.AddComponent<GenericSkill>();
            skill.baseRechargeInterval = 100f;
            body.AddBuff(Buffs.ChronoRechargeBuff);
            body.AddBuff(Buffs.ChronoRechargeBuff);

            // Two buffs turn one second of recharge into 1 + 2 × the setting. For example, 0.1
            // gives 1.2.
            skill.RunRecharge(1f);

            Assert.Equal(1f + 2 * Configs.UncommonConfigs.chronoRecharge.Value, skill.rechargeStopwatch, 4);
        }

        [Fact]
        public void UsingASkillWithAnAlienHeadRechargesEachOtherSkillOnce()
        {
            CharacterBody body = Game.Body();
            body.inventory.GiveItem(RoR2Content.Items.AlienHead);
            GenericSkill used = body.skillLocator.secondary = body.gameObject.AddComponent<GenericSkill>();
            GenericSkill other = body.skillLocator.primary = body.gameObject.AddComponent<GenericSkill>();
            used.baseRechargeInterval = other.baseRechargeInterval = 100f;
            // Advancing the clock runs the pending Start of components added with the item, before
            // any skill is used.
            Time.time += Time.deltaTime; // a frame passes with the item held

            body.OnSkillActivated(used);

            Assert.Equal(100f * Configs.LegendaryConfigs.alienRecharge.Value, other.rechargeStopwatch, 3);
            // Only the other skill is sped up. The used one stays at zero.
            Assert.Equal(0f, used.rechargeStopwatch);
        }

        [Fact]
        public void AGoldFrozenVictimDiesBelowTheAvariceThreshold()
        {
            CharacterBody frozen = Game.Body(TeamIndex.Monster);
            CharacterBody plain = Game.Body(TeamIndex.Monster);
            frozen.AddBuff(DLC4Content.Buffs.MidasTouchFrozen);
            // This is the same margin as the burden test: 5% of full health past (1 − threshold).
            // Only the frozen body should fall below the threshold.
            float hit = frozen.healthComponent.fullCombinedHealth * (1f - Configs.HallowedConfigs.avariceExecute.Value + 0.05f);

            frozen.healthComponent.TakeDamage(new DamageInfo { damage = hit });
            plain.healthComponent.TakeDamage(new DamageInfo { damage = hit });

            Assert.False(frozen.healthComponent.alive);
            Assert.True(plain.healthComponent.alive);
        }

        [Fact]
        public void AHitThatDropsAStealthkitHolderLowCloaksItOnceUntilTheCooldownAndTheCloakEndsInADamageWindow()
        {
            CharacterBody body = Game.Body();
            body.inventory.GiveItem(RoR2Content.Items.Phasing);
            // The hit is the threshold share plus 10% of full combined health.
            float hit = body.healthComponent.fullCombinedHealth * (Configs.UncommonConfigs.stealthThreshold.Value + 0.1f);

            body.healthComponent.TakeDamage(new DamageInfo { damage = hit });
            // Physics steps run until the cloak's full duration has passed. For example, 3 s at
            // 0.02 s per step is about 151 steps.
            for (float cloak = body.GetComponent<RoR2.Items.PhasingBodyBehavior>().buffDuration; cloak >= 0f; cloak -= Time.fixedDeltaTime)
            {
                body.FixedUpdate(); // the engine's physics steps
            }
            // This second hit comes during the cooldown, so it must not cloak the body again.
            body.healthComponent.TakeDamage(new DamageInfo { damage = 1f });

            Assert.False(body.hasCloakBuff);
            Assert.True(body.TryGetTimedBuffHighestTotalDuration(Buffs.StealthDamageBuff.buffIndex, out float window));
            Assert.Equal(Configs.UncommonConfigs.stealthWindow.Value, window, 3);
            Assert.True(body.TryGetTimedBuffHighestTotalDuration(RoR2Content.Buffs.PhasingCooldown.buffIndex, out float cooldown));
            Assert.Equal(Configs.UncommonConfigs.stealthCooldown.Value, cooldown, 3);
        }

        [Fact]
        public void ItemBehavioursComeAndGoWithTheItemAndTheHealthCountsSkipTheReplacedItems()
        {
            CharacterBody body = Game.Body();
            body.inventory.GiveItem(RoR2Content.Items.ParentEgg);
            body.inventory.GiveItem(DLC1Content.Items.FragileDamageBonus);
            Assert.NotNull(body.GetComponent<Main.NewPlanulaBehaviour>());
            Assert.NotNull(body.GetComponent<Main.NewDelicateWatchBehaviour>());
            // The watch is held, but the health component's count for it stays 0 because its rule
            // has been replaced.
            Assert.Equal(0, body.healthComponent.itemCounts.fragileDamageBonus);

            body.inventory.RemoveItem(RoR2Content.Items.ParentEgg);
            // Removing the item removes its behaviour on the next inventory change.
            Assert.Null(body.GetComponent<Main.NewPlanulaBehaviour>());
        }
    }
}
