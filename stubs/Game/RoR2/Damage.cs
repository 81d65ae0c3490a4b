// Stand-in for the game: the damage kinds, colours, sources and proc types, and the masks that carry them.
using System;

namespace RoR2
{
    [Flags]
    public enum DamageType : uint
    {
        Generic = 0u,
        NonLethal = 1u << 0,
        BypassArmor = 1u << 1,
        IgniteOnHit = 1u << 2,
        AOE = 1u << 3
    }

    [Flags]
    public enum DamageTypeExtended : ulong
    {
        Generic = 0ul
    }

    [Flags]
    public enum DamageSource : byte
    {
        NoneSpecified = 0,
        Primary = 1 << 0,
        Secondary = 1 << 1,
        Utility = 1 << 2,
        Special = 1 << 3
    }

    public enum DamageColorIndex : byte
    {
        Default,
        Item,
        DeathMark,
        Deep,
        Electrocution,
        FallDamage,
        KnockBackHitEnemies,
        Void
    }

    /// <summary>The damage kind bits, the extended bits and the source of one hit, carried together.</summary>
    public struct DamageTypeCombo
    {
        public static readonly DamageTypeCombo Generic = new DamageTypeCombo(DamageType.Generic, DamageTypeExtended.Generic, DamageSource.NoneSpecified);

        public DamageType damageType;
        public DamageTypeExtended damageTypeExtended;
        public DamageSource damageSource;

        // The modded damage types (R2API DamageAPI), one bit per reserved type; a new array on each change.
        internal byte[] moddedDamageTypes;

        public DamageTypeCombo(DamageType damageType, DamageTypeExtended damageTypeExtended, DamageSource damageSource)
        {
            this.damageType = damageType;
            this.damageTypeExtended = damageTypeExtended;
            this.damageSource = damageSource;
        }

        /// <summary>A hit from one of the four skill slots (primary, secondary, utility, special).</summary>
        public bool IsDamageSourceSkillBased => (damageSource & (DamageSource.Primary | DamageSource.Secondary | DamageSource.Utility | DamageSource.Special)) != 0;

        public static implicit operator DamageTypeCombo(DamageType damageType) => new DamageTypeCombo(damageType, DamageTypeExtended.Generic, DamageSource.NoneSpecified);

        /// <summary>Adds damage kind bits, keeping the extended bits, the source and the modded types.</summary>
        public static DamageTypeCombo operator |(DamageTypeCombo combo, DamageType damageType)
        {
            combo.damageType |= damageType;
            return combo;
        }
    }

    public enum ProcType
    {
        BounceNearby,
        HealOnCrit,
        LightningStrikeOnHit,
        Parry,
        Rings,
        Missile
    }

    /// <summary>The procs already in a chain of hits, one bit per ProcType.</summary>
    public struct ProcChainMask
    {
        public ulong mask;

        // The modded procs (R2API ProcTypeAPI), one bit per reserved type; a new array on each change.
        internal byte[] moddedProcs;

        public void AddProc(ProcType procType) => mask |= 1ul << (int)procType;

        public bool HasProc(ProcType procType) => (mask & (1ul << (int)procType)) != 0;
    }
}
