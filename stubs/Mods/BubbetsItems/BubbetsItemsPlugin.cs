// Stand-in for the BubbetsItems companion: the plug-in BepInEx loads, which subscribes the Bone Visor's kill handler to the game's deaths.
using BepInEx;
using BubbetsItems.Items.BarrierItems;
using RoR2;

namespace BubbetsItems
{
    [BepInPlugin("bubbet.bubbetsitems", "BubbetsItems", "1.0.0")]
    public class BubbetsItemsPlugin : BaseUnityPlugin
    {
        private void Awake()
        {
            SharedBase.TryGetInstance(out BoneVisor boneVisor);
            GlobalEventManager.onCharacterDeathGlobal += boneVisor.OnDeath;
        }
    }
}
