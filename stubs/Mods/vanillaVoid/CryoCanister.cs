// Stand-in for the vanillaVoid companion: the Cryo Canister item and its area settings.
using System;
using System.Runtime.CompilerServices;
using RoR2;

namespace vanillaVoid.Items
{
    public class CryoCanister : ItemBase<CryoCanister>
    {
        public Setting<float> baseDamageAOE = new Setting<float>();
        public Setting<float> stackingDamageAOE = new Setting<float>();
        public Setting<float> aoeRangeBase = new Setting<float>();
        public Setting<float> aoeRangeStacking = new Setting<float>();

        public CryoCanister() : base("VV_ITEM_CRYOCANISTER_ITEM")
        {
        }

        // The frost burst on a kill; the plug-in only rewrites it by IL, which is not applied here.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CryoAoe2(DamageReport damageReport) =>
            throw new NotSupportedException("vanillaVoid.Items.CryoCanister.CryoAoe2: the companion's own frost rule is not part of the stand-in.");
    }
}
