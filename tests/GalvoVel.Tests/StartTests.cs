/*
 * Runs the host in a new temporary game folder and checks what start-up leaves behind. This covers
 * one config file per item group, a warning for each companion that is absent, settings that
 * survive an edit and a restart, and the buffs and effects handed to the game's content pack.
 */
using System.IO;
using System.Linq;
using GalvoVel.Changes;
using GalvoVel.Modules;
using RoR2;
using RoR2.ContentManagement;
using Xunit;

namespace GalvoVel.Tests
{
    public class StartTests
    {
        [Fact]
        public void AwakeRunsToItsEndWithNoCompanion()
        {
            string folder = Game.NewFolder();
            var log = Game.StartLogged(folder);

            // This is one file per item group: the eight names the next test reads.
            Assert.Equal(8, Directory.GetFiles(Game.ConfigFolder(folder), "*.cfg").Length);
            foreach (string companion in new[] { "Starstorm2", "BubbetsItems", "FlatItemBuff", "SeekingTheVoid", "TooManyItems", "VanillaVoid", "Meltdown", "Nautilus", "RigsArsenal" })
                Assert.Contains($"[Warning:  GalvoVel] {companion} Content Disabled", log);

            // Main.Initialize's heal hook is on the game's method: the woodsprite buff triples a heal.
            CharacterBody body = Game.Body();
            body.healthComponent.health = 1f;
            body.AddBuff(Buffs.WoodspriteHealBoost);
            // At 1 health, a heal of 10 with the buff gives 30.
            Assert.Equal(30f, body.healthComponent.Heal(10f, default, true));
        }

        [Fact]
        public void SettingsAreWrittenWithDefaultsAndAnEditedValueIsReadBack()
        {
            string folder = Game.NewFolder();
            Game.StartLogged(folder);
            string common = Path.Combine(Game.ConfigFolder(folder), "CommonItems.cfg");
            foreach (string file in new[] { "CommonItems", "UncommonItems", "LegendaryItems", "BossItems", "VoidItems", "HallowedItems", "LunarItems", "Equipment" })
                Assert.Contains("Enable Changes = true", File.ReadAllText(Path.Combine(Game.ConfigFolder(folder), file + ".cfg")));
            Assert.Equal(2f, Configs.CommonConfigs.stunGrenadeDamage.Value);

            string text = File.ReadAllText(common);
            // The search starts at the section header, so only that section's first "Damage = 2"
            // entry is replaced. For example, the line becomes "Damage = 3.5".
            int key = text.IndexOf("Damage = 2", text.IndexOf("[Stun Grenade Buff]"));
            File.WriteAllText(common, text.Substring(0, key) + "Damage = 3.5" + text.Substring(key + "Damage = 2".Length));
            // A second start on the same folder reads the edited file back. The file must still
            // hold 3.5 afterwards.
            Game.StartLogged(folder);

            Assert.Equal(3.5f, Configs.CommonConfigs.stunGrenadeDamage.Value);
            Assert.Contains("Damage = 3.5", File.ReadAllText(common));
        }

        [Fact]
        public void ContentLoadHandsTheGameThePluginsBuffsAndEffects()
        {
            Game.Start();

            // Last takes the most recently loaded pack with this id, since earlier starts in the
            // same process may have loaded one too.
            ContentPack pack = ContentManager.loadedContentPacks.Last(p => p.identifier == "com.Renvirix.BraleriaModpackBaseMod");
            var buffs = typeof(Buffs).GetFields().Where(f => f.FieldType == typeof(BuffDef)).Select(f => (BuffDef)f.GetValue(null)).ToList();
            Assert.NotEmpty(buffs);
            Assert.All(buffs, buff => Assert.Contains(buff, pack.buffDefs));
            Assert.All(buffs, buff => Assert.StartsWith("Braleria", buff.name));
            // No two buffs may share a name.
            Assert.Equal(buffs.Count, buffs.Select(buff => buff.name).Distinct().Count());
            // The catalog must hand back the very same object for each buff's index.
            Assert.All(buffs, buff => Assert.Same(buff, BuffCatalog.GetBuffDef(buff.buffIndex)));

            Assert.All(Effects.effectDefs, effect => Assert.Contains(effect, pack.effectDefs));
            Assert.NotNull(Main.transmitterPrefab);
            Assert.NotNull(Main.gestureFailEffect);
            Assert.NotNull(Main.scopeCritEffect);
        }
    }
}
