/*
 * Runs each tier's item changes end to end. Each test but the last starts the mod with Game.Start
 * and default settings, then checks the registered language text against the config entries. It
 * then drives one game hook and asserts the effect. Expected numbers are read from the same static
 * config entries the mod uses, so they follow whatever defaults are set. Several tests move
 * Time.time forward a frame before acting, because behaviours on new objects start on a later
 * frame. The last test edits the .cfg files in a new folder and starts again, so the edited values
 * take effect.
 */
using System.IO;
using System.Linq;
using GalvoVel.Modules;
using R2API;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using Xunit;
using static GalvoVel.Changes.Configs;

namespace GalvoVel.Tests
{
    /// <summary>
    /// Each tier of BaseItemChanges, started through the host with default settings, registers an
    /// item's text built from its settings, and one of its hooks changes what the stand-in game does.
    /// </summary>
    public class TierTests
    {
        [Fact]
        public void CommonElixirTextAndItsPickupHealsAndRefillsAnEmptyBottle()
        {
            Game.Start();
            float heal = CommonConfigs.elixirHeal.Value;
            // The total heal over time is the instant heal plus regen per second times duration,
            // as a percent; for example, heal 0.2, regen 0.05 and duration 4 give (0.2 + 0.2) *
            // 100 = 40.
            float total = (heal + CommonConfigs.elixirRegen.Value * CommonConfigs.elixirDuration.Value) * 100;
            Assert.Equal($"On pickup, immediately <style=cIsHealing>heals {heal * 100}% of your health</style> and refills an empty bottle. While below <style=cIsHealth>25% health</style> in combat, this item is consumed to <style=cIsHealing>heal {total}% of your health</style> over the course of <style=cIsHealing>{CommonConfigs.elixirDuration.Value}s</style>.",
                Language.GetString("ITEM_HEALINGPOTION_DESC"));

            CharacterBody body = Game.Body();
            // Health starts at 1 so the instant heal can be measured without reaching the cap.
            body.healthComponent.health = 1f;
            // A consumed bottle is given first so the pickup has an empty one to refill.
            body.inventory.GiveItem(DLC1Content.Items.HealingPotionConsumed);
            PickUp(body, DLC1Content.Items.HealingPotion);

            // The instant heal is the heal fraction of full combined health added to the 1 that
            // was left; for example, full health 200 and heal 0.25 give 51.
            Assert.Equal(1f + body.healthComponent.fullCombinedHealth * heal, body.healthComponent.health);
            // Two elixirs are expected: the one picked up plus the refilled bottle. The refill
            // leaves no consumed bottle behind.
            Assert.Equal(2, body.inventory.GetItemCount(DLC1Content.Items.HealingPotion));
            Assert.Equal(0, body.inventory.GetItemCount(DLC1Content.Items.HealingPotionConsumed));
        }

        [Fact]
        public void UncommonCompulsionTextAndAPickupGivesStackedBarrier()
        {
            Game.Start();
            float barrier = UncommonConfigs.compulsionBarrier.Value, stack = UncommonConfigs.compulsionBarrierStack.Value;
            Assert.Contains($"grants <style=cIsHealing>{barrier} <style=cStack>(+{stack} per stack)</style> temporary barrier</style>", Language.GetString("ITEM_SPEEDONPICKUP_DESC"));

            CharacterBody body = Game.Body();
            // With two stacks the barrier is the base plus one stack bonus; for example, base 10
            // and stack 5 give 15.
            body.inventory.GiveItem(DLC3Content.Items.SpeedOnPickup, 2);
            body.OnPickup(CharacterBody.PickupClass.Minor);

            Assert.Equal(barrier + stack, body.healthComponent.barrier);
        }

        [Fact]
        public void UncommonShippingBeaconUsedByAPlayerSummonsTheConfiguredStrikeDrones()
        {
            Game.Start();
            CharacterBody player = Game.Body();
            // The player team and a player controller make this body count as a player using the
            // beacon.
            player.master.teamIndex = TeamIndex.Player;
            player.master.gameObject.AddComponent<PlayerCharacterMasterController>();
            // With two stacks, the expected drone count is the base plus one stack bonus.
            player.inventory.GiveItem(DLC1Content.Items.FreeChest, 2);
            GameObject prefab = Changes.BaseItemChanges.UncommonItemChanges.beaconPrefab;
            GameObject beacon = Object.Instantiate(prefab); // placed on the stage
            Time.time += Time.deltaTime; // the next frame: Unity starts the beacon's behaviours
            // Masters are counted before the interaction so that Skip below leaves only the
            // masters the beacon spawned.
            int masters = CharacterMaster.readOnlyInstancesList.Count;

            player.gameObject.AddComponent<Interactor>().AttemptInteraction(beacon);

            var drones = CharacterMaster.readOnlyInstancesList.Skip(masters).ToList();
            Assert.Equal(UncommonConfigs.shippingDrones.Value + UncommonConfigs.shippingDroneStack.Value, drones.Count);
            // Every summoned drone must carry the strike drone debuff.
            Assert.All(drones, drone => Assert.True(drone.GetBody().HasBuff(Buffs.StrikeDroneDebuff)));
            Assert.Null(prefab.GetComponent<Changes.BaseItemChanges.UncommonItemChanges.DroneBeaconController>().purchaseInteraction); // the prefab never started in the scene
        }

        [Fact]
        public void UncommonDaisyHealsEachAllyInTheTeleporterZoneOnceASecond()
        {
            Game.Start();
            CharacterBody holder = Game.Body(), ally = Game.Body();
            holder.master.teamIndex = TeamIndex.Player;
            holder.inventory.GiveItem(RoR2Content.Items.TPHealingNova);
            var zone = new GameObject("Teleporter").AddComponent<HoldoutZoneController>();
            var generator = new GameObject("HealNovaGenerator");
            generator.transform.SetParent(zone.transform, false);
            // The nova generator is put into its main state here, and the next line then finds a
            // DaisyFieldToken on the parent zone.
            generator.AddComponent<EntityStateMachine>().SetState(new EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain());
            var token = zone.GetComponent<Changes.BaseItemChanges.UncommonItemChanges.DaisyFieldToken>();
            // Ticks are stepped by hand until the token reports a heal is due. This keeps the test
            // from depending on how many ticks make a second.
            while (!token.healReady)
                token.FixedUpdate(); // a second passes
            // Both bodies are set to 1 after the ticks, so any heal seen comes from the radius
            // checks below.
            holder.healthComponent.health = ally.healthComponent.health = 1f;

            foreach (CharacterBody body in new[] { holder, ally, holder }) // the zone counts who stands in it
                Assert.True(HoldoutZoneController.IsBodyInChargingRadius(zone, Vector3.zero, 100f, body));

            // Each body is healed once by the daisy fraction of its missing health, even though
            // the holder was checked twice. For example, full health 101 and fraction 0.1 give 1 +
            // 10 = 11.
            Assert.All(new[] { holder, ally }, body => Assert.Equal(1f + (body.healthComponent.fullHealth - 1f) * UncommonConfigs.daisyHeal.Value, body.healthComponent.health));
        }

        [Fact]
        public void LegendaryNetworkedSufferingTextAndThePoolTakesTheConfiguredShare()
        {
            Game.Start();
            float share = LegendaryConfigs.networkDamage.Value;
            Assert.Contains($"duplicates <style=cIsDamage>{share * 100}% of all damage taken</style>", Language.GetString("ITEM_SHAREDSUFFERING_DESC"));

            // The pool starts empty, so its value afterwards is only the share taken from this one
            // report.
            var pool = new GameObject("SharedSufferingManager").AddComponent<SharedSufferingManager>();
            CharacterBody infected = Game.Body(TeamIndex.Monster);
            // This is a 40-damage report on a monster body. The pool should receive 40 times the
            // share; for example, a share of 0.5 gives 20.
            pool.SendToDamagePool(new DamageReport(new DamageInfo { damage = 40f }, infected.healthComponent, 40f));

            Assert.Equal(40f * share, pool.damagePool);
        }

        [Fact]
        public void LegendarySonorousShrinePlacedForAPlayerSummonsAnEliteChampionOnTheMonsterTeam()
        {
            Game.Start();
            CharacterBody player = Game.Body();
            player.master.gameObject.AddComponent<PlayerCharacterMasterController>();
            // One copy of the item on a player body. When the stage starts, the mod records
            // exactly one sonorous drop for it.
            player.inventory.GiveItem(DLC2Content.Items.ItemDropChanceOnKill);
            new GameObject("Stage").AddComponent<Stage>();
            Time.time += Time.deltaTime; // the next frame: the stage starts
            Assert.Equal(1, Changes.Main.sonorousDrops);

            // Adding Placed to the prefab means every copy stores itself in Placed.shrine on
            // Awake. That lets the test reach the shrine the director spawns.
            Changes.BaseItemChanges.LegendaryItemChanges.sonorousShrinePrefab.AddComponent<Placed>(); // marks the shrine the director places
            var sceneObject = new GameObject("Scene");
            SceneInfo scene = sceneObject.AddComponent<SceneInfo>();
            scene.countsAsStage = true;
            scene.sceneDef = ScriptableObject.CreateInstance<SceneDef>();
            scene.sceneDef.sceneType = SceneType.Stage;
            scene.groundNodes = ScriptableObject.CreateInstance<RoR2.Navigation.NodeGraph>();
            Vector3 farNode = new Vector3(40f, 0f, 0f);
            // There are two ground nodes. The second is flagged NoShrineSpawn and sits at farNode,
            // and the boss is expected to appear at that position.
            scene.groundNodes.nodes = new[] { new RoR2.Navigation.NodeGraph.Node(), new RoR2.Navigation.NodeGraph.Node { position = farNode, flags = RoR2.Navigation.NodeFlags.NoShrineSpawn } };
            sceneObject.AddComponent<DirectorCore>();
            sceneObject.AddComponent<SceneDirector>().PopulateScene();
            Time.time += Time.deltaTime; // the next frame: the shrine starts
            Run.instance.stageClearCount = 5;
            int masters = CharacterMaster.readOnlyInstancesList.Count;

            player.gameObject.AddComponent<Interactor>().AttemptInteraction(Placed.shrine);

            // Exactly one new master must appear: the summoned boss.
            CharacterMaster boss = Assert.Single(CharacterMaster.readOnlyInstancesList.Skip(masters));
            Assert.StartsWith("ElectricWormMaster", boss.name);
            Assert.Equal(TeamIndex.Monster, boss.teamIndex);
            Assert.True(boss.GetBody().healthComponent.alive);
            Assert.Equal(farNode, boss.GetBody().transform.position);
            // The boss's equipment must be one of these four elite equipments, and it must carry
            // ten BoostHp.
            Assert.Contains(boss.inventory.currentEquipmentIndex, new[] { RoR2Content.Elites.Ice, RoR2Content.Elites.Fire, RoR2Content.Elites.Lightning, DLC2Content.Elites.Aurelionite }.Select(elite => elite.eliteEquipmentDef.equipmentIndex));
            Assert.Equal(10, boss.inventory.GetItemCount(RoR2Content.Items.BoostHp));
        }

        /// <summary>
        /// Stores the last GameObject that woke with this component. The static field is shared by
        /// every use in the process.
        /// </summary>
        private class Placed : MonoBehaviour
        {
            public static GameObject shrine;

            private void Awake() => shrine = gameObject;
        }

        [Fact]
        public void BossGenesisLoopTextAndAHitOnTheHolderChargesItByHealthLost()
        {
            Game.Start();
            float charge = BossConfigs.genesisCharge.Value;
            Assert.Contains($"gain <style=cIsUtility>{charge}% <style=cStack>(+{BossConfigs.genesisChargeStack.Value}% per stack)</style> charge</style>", Language.GetString("ITEM_NOVAONLOWHEALTH_DESC"));

            CharacterBody body = Game.Body();
            body.inventory.GiveItem(RoR2Content.Items.NovaOnLowHealth);
            Time.time += Time.deltaTime; // the next frame: the item's nova starts ready
            // A hit of one tenth of full combined health, so 10% of health is lost; for example,
            // charge 2.5 gives (int)25.0 = 25 stacks. The cast drops any fraction.
            body.healthComponent.TakeDamage(new DamageInfo { damage = body.healthComponent.fullCombinedHealth / 10f });

            // 10% of the health lost, at charge% per 1% lost: one stack per 1% of charge.
            Assert.Equal((int)(10 * charge), body.GetBuffCount(Buffs.GenesisBuff));
            // This hit adds no stacks of the precise buff.
            Assert.Equal(0, body.GetBuffCount(Buffs.GenesisBuffPrecise));
        }

        [Fact]
        public void VoidSingularityTextAndAStrongHitFiresTheConfiguredBlackHole()
        {
            Game.Start();
            float threshold = VoidConfigs.singularityThreshold.Value;
            Assert.Contains($"more than {threshold * 100}% damage</style> also fire a black hole that <style=cIsUtility>draws in enemies within {VoidConfigs.singularityRadius.Value}m</style>", Language.GetString("ITEM_ELEMENTALRINGVOID_DESC"));

            CharacterBody attacker = Game.Body();
            attacker.inventory.GiveItem(DLC1Content.Items.ElementalRingVoid);
            // The ready buff is given by hand so the first strong hit can fire at once.
            attacker.AddBuff(DLC1Content.Buffs.ElementalRingVoidReady);
            CharacterBody victim = Game.Body(TeamIndex.Monster);
            GameObject prefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/Projectiles/ElementalRingVoidBlackHole");
            // The pull is reset to a known value, so the scaled value checked at the end depends
            // only on this test.
            prefab.GetComponent<RadialForce>().forceMagnitude = 10f; // the game's pull
            // Damage of (threshold + 1) times the attacker's damage is above the threshold; for
            // example, threshold 4 gives a 5x hit.
            var hit = new DamageInfo { attacker = attacker.gameObject, damage = attacker.damage * (threshold + 1f), procCoefficient = 1f };
            GlobalEventManager.instance.OnHitEnemy(hit, victim.gameObject);

            // Firing uses up the ready buff and starts a cooldown, which must run 20 seconds.
            Assert.False(attacker.HasBuff(DLC1Content.Buffs.ElementalRingVoidReady));
            Assert.True(attacker.TryGetTimedBuffHighestTotalDuration(DLC1Content.Buffs.ElementalRingVoidCooldown.buffIndex, out float cooldown));
            Assert.Equal(20f, cooldown);
            var blackHole = prefab.GetComponent<ProjectileExplosion>();
            Assert.Equal(VoidConfigs.singularityRadius.Value, blackHole.blastRadius);
            Assert.Equal(VoidConfigs.singularityProc.Value, blackHole.blastProcCoefficient);

            // Two bands, ready twice: the pull follows the larger area once, not again on each black hole.
            attacker.inventory.GiveItem(DLC1Content.Items.ElementalRingVoid);
            // Each pass gives the ready buff again so that both hits fire.
            for (int i = 0; i < 2; i++)
            {
                attacker.AddBuff(DLC1Content.Buffs.ElementalRingVoidReady);
                GlobalEventManager.instance.OnHitEnemy(hit, victim.gameObject);
            }
            float area = VoidConfigs.singularityRadius.Value + VoidConfigs.singularityRadiusStack.Value;
            // The comparison is to three decimals. A scale applied again on each black hole would
            // compound and miss this value.
            Assert.Equal(10f * area / 15f, prefab.GetComponent<RadialForce>().forceMagnitude, 3);
        }

        [Fact]
        public void HallowedCarrionLilyTextAndAZoneStartsWithTheConfiguredDecay()
        {
            Game.Start();
            Assert.Equal("Carrion Lily", Language.GetString("ITEM_BLIGHTZONE_NAME"));
            // The duration text is followed by the stack suffix from Utils.GetStackDesc, so this
            // check follows however that helper formats it.
            Assert.Contains($"over the course of <style=cIsUtility>{HallowedConfigs.corpseDuration.Value}s</style>{Utils.GetStackDesc(HallowedConfigs.corpseDurationStack.Value, "s")}", Language.GetString("ITEM_BLIGHTZONE_DESC"));
            Assert.Contains($"deals <style=cIsDamage>{HallowedConfigs.corpseDamage.Value * 100f}%</style>", Language.GetString("ITEM_BLIGHTZONE_DESC"));

            Game.Body().inventory.GiveItem(DLC4Content.Items.BlightZone);
            var zoneObject = new GameObject("BlightZone");
            zoneObject.AddComponent<TeamComponent>().teamIndex = TeamIndex.Player;
            var zone = zoneObject.AddComponent<BlightZoneController>();
            // OnStartClient is called by hand so the zone builds its dot info from the team's held
            // count.
            zone.OnStartClient();

            // The zone's own count is read back rather than assumed to be one, and the expected
            // multiplier uses it.
            int held = zone.GetTeamBlightZoneStackCount();
            Assert.True(held >= 1);
            Assert.Equal(Buffs.carrionDecayIndex, zone._blightDotInfo.dotIndex);
            // The decay multiplier must match the stacked formula at that count.
            Assert.Equal(Utils.GetStackedStats(HallowedConfigs.corpseDamage.Value, HallowedConfigs.corpseDamageStack.Value, held), zone._blightDotInfo.damageMultiplier);
            // A new zone starts with no cooldown.
            Assert.Equal(0f, zone._cooldownTimer);
        }

        [Fact]
        public void LunarSolitudeTextAndPricesRiseByTheConfiguredCostPerCopy()
        {
            Game.Start();
            float cost = LunarConfigs.solitudeCost.Value;
            Assert.Contains($"All gold prices are <style=cIsHealth>increased by {cost * 100f}%</style>", Language.GetString("ITEM_ONLEVELUPFREEUNLOCK_DESC"));
            Assert.Contains($"reduced by {LunarConfigs.solitudeExp.Value * 100f}%</style>", Language.GetString("ITEM_ONLEVELUPFREEUNLOCK_DESC"));

            CharacterBody player = Game.Body();
            player.master.teamIndex = TeamIndex.Player;
            player.master.gameObject.AddComponent<PlayerCharacterMasterController>();
            player.inventory.GiveItem(DLC2Content.Items.OnLevelUpFreeUnlock);

            // The expected scale is 1 plus cost per copy; for example, cost 0.25 and two copies
            // give 1.5.
            int copies = TeamManager.LongstandingSolitudesInParty();
            Assert.True(copies >= 1);
            Assert.Equal(1f + copies * cost, TeamManager.GetLongstandingSolitudeItemCostScale());
        }

        [Fact]
        public void EquipmentJadeElephantTextAndItsUseArmorsForTheConfiguredTime()
        {
            Game.Start();
            float duration = EquipmentConfigs.elephantDuration.Value;
            Assert.Equal($"Gain <style=cIsDamage>500 armor</style> for <style=cIsUtility>{duration} seconds</style>.", Language.GetString("EQUIPMENT_GAINARMOR_DESC"));

            CharacterBody body = Game.Body();
            EquipmentSlot slot = body.gameObject.AddComponent<EquipmentSlot>();
            // The equipment is set directly and used once through Execute.
            body.inventory.SetEquipmentIndex(RoR2Content.Equipment.GainArmor.equipmentIndex, false);
            slot.Execute();

            // Exactly one ElephantArmorBoost timed buff must exist, and its total duration must
            // match the config.
            var armor = Assert.Single(body.timedBuffs, buff => buff.buffIndex == RoR2Content.Buffs.ElephantArmorBoost.buffIndex);
            Assert.Equal(duration, armor.totalDuration);
            // The use spends the only charge.
            Assert.Equal(0, body.inventory.GetActiveEquipment().charges);
        }

        [Fact]
        public void AVaseTunnelWatchesTheSeatOfEachVehicleItsZiplineBuilds()
        {
            Game.Start();
            // Instantiating the zipline prefab brings the added vase behaviour along with it.
            GameObject tunnel = Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/Zipline"));
            var vase = tunnel.GetComponent<GalvoVel.Changes.BaseItemChanges.EquipmentChanges.NewVaseBehaviour>();
            Time.time += 1f; // the next frame: Unity starts the new tunnel's behaviours
            var zipline = tunnel.GetComponent<ZiplineController>();

            // Rebuilding creates a new vehicle, and the vase must add that vehicle's seat to its
            // watched list.
            zipline.RebuildZiplineVehicle();

            Assert.Contains(zipline.currentZiplineVehicle.vehicleSeat, vase.vehicles);
        }

        [Fact]
        public void AnItemTurnedOffKeepsTheGameTextAndRuleAndAnEditedNumberShowsInItsTierText()
        {
            // A fresh folder, so the first start writes default .cfg files there for Edit to
            // change.
            string folder = Game.NewFolder();
            Game.StartLogged(folder);
            // These edits turn off the elixir change and raise the solitude cost from 0.25 to 0.5.
            // The second start reads them.
            Edit(folder, "CommonItems", "[Power Elixir Rebalance]", "Enable Changes = true", "Enable Changes = false");
            Edit(folder, "LunarItems", "[Longstanding Solitude Rebalance]", "Cost Increase = 0.25", "Cost Increase = 0.5");
            Game.StartLogged(folder);

            // With the change off, the lookup returns the key itself, because no text was
            // registered for it here.
            Assert.Equal("ITEM_HEALINGPOTION_DESC", Language.GetString("ITEM_HEALINGPOTION_DESC"));
            CharacterBody body = Game.Body();
            body.healthComponent.health = 1f;
            body.inventory.GiveItem(DLC1Content.Items.HealingPotionConsumed);
            PickUp(body, DLC1Content.Items.HealingPotion);
            // No heal and no refill: the pickup only adds one elixir, and the consumed bottle
            // stays.
            Assert.Equal(1f, body.healthComponent.health);
            Assert.Equal(1, body.inventory.GetItemCount(DLC1Content.Items.HealingPotion));
            Assert.Equal(1, body.inventory.GetItemCount(DLC1Content.Items.HealingPotionConsumed));

            // The edited 0.5 is shown as 50%, so the tier text uses the value from the file.
            Assert.Contains("All gold prices are <style=cIsHealth>increased by 50%</style>", Language.GetString("ITEM_ONLEVELUPFREEUNLOCK_DESC"));
        }

        /// <summary>The body touches a pickup of the item: the game grants it.</summary>
        private static void PickUp(CharacterBody body, ItemDef item)
        {
            // GrantContext needs a pickup controller, so one is created for the item's pickup
            // index.
            var pickup = GenericPickupController.CreatePickup(new GenericPickupController.CreatePickupInfo { pickupIndex = PickupCatalog.FindPickupIndex(item.itemIndex) });
            var context = new PickupDef.GrantContext { body = body, controller = pickup };
            // AttemptGrant goes through the game's grant path, so hooks on it fire as they would
            // for a real pickup.
            ItemDef.AttemptGrant(ref context);
        }

        /// <summary>Replaces the first line "from" after the section header in the tier's .cfg file.</summary>
        private static void Edit(string gameFolder, string file, string section, string from, string to)
        {
            // For example, with section "[A]" and text "x = 1\n[A]\nx = 1", the search starts at
            // the header, so only the second "x = 1" is replaced.
            string path = Path.Combine(Game.ConfigFolder(gameFolder), file + ".cfg");
            string text = File.ReadAllText(path);
            // If the section is absent, its IndexOf gives -1 and this search throws. If "from" is
            // absent after the header, "at" is -1 and Substring throws.
            int at = text.IndexOf(from, text.IndexOf(section));
            File.WriteAllText(path, text.Substring(0, at) + to + text.Substring(at + from.Length));
        }
    }
}
