// Stand-in for the R2API modding library: modded kinds of damage over time, registered with the game's DotController.
using RoR2;

namespace R2API
{
    public static class DotAPI
    {
        /// <summary>A new kind that ticks every interval seconds for damageCoefficient of the attacker's damage, shown as associatedBuff; its index follows the game's kinds.</summary>
        public static DotController.DotIndex RegisterDotDef(float interval, float damageCoefficient, DamageColorIndex colorIndex, BuffDef associatedBuff)
        {
            return DotController.RegisterDotDef(new DotController.DotDef
            {
                interval = interval,
                damageCoefficient = damageCoefficient,
                damageColorIndex = colorIndex,
                associatedBuff = associatedBuff
            });
        }
    }
}
