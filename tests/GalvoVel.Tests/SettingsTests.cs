using System.IO;
using GalvoVel.Changes;
using GalvoVel.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalvoVel.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SetupConfigWritesTheEightFilesAndReadsAnEditedValueBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Host.Prepare(dir, new string[0]);
            Configs.SetupConfig(null);

            string folder = Path.Combine(dir, "BepInEx", "config", "com.Renvirix.GalvoVel");
            foreach (string file in new[] { "CommonItems", "UncommonItems", "LegendaryItems", "BossItems", "VoidItems", "HallowedItems", "LunarItems", "Equipment" })
                Assert.Contains("Enable Changes = true", File.ReadAllText(Path.Combine(folder, file + ".cfg")));
            Assert.Equal(2f, Configs.CommonConfigs.stunGrenadeDamage.Value);

            string common = Path.Combine(folder, "CommonItems.cfg");
            string text = File.ReadAllText(common);
            int section = text.IndexOf("[Stun Grenade Buff]");
            int key = text.IndexOf("Damage = 2", section);
            File.WriteAllText(common, text.Substring(0, key) + "Damage = 3.5" + text.Substring(key + "Damage = 2".Length));
            Configs.SetupConfig(null);

            Assert.Equal(3.5f, Configs.CommonConfigs.stunGrenadeDamage.Value);
            Assert.Contains("Damage = 3.5", File.ReadAllText(common));
        }
    }
}
