// Stand-in for the vanillaVoid companion: the blade item, the search its waves reuse, the mark on handled victims and its sword.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using UnityEngine;

namespace vanillaVoid.Items
{
    public class ExeBlade : ItemBase<ExeBlade>
    {
        /// <summary>The search and hurtbox list a wave reuses.</summary>
        public static SphereSearch exeBladeSphereSearch = new SphereSearch();
        public static List<HurtBox> exeBladeHurtBoxBuffer = new List<HurtBox>();

        /// <summary>The proc coefficient of the blade's hits.</summary>
        public Setting<float> bladeCoefficient = new Setting<float>();

        public ExeBlade() : base("VV_ITEM_EXEBLADE_ITEM")
        {
        }

        /// <summary>The blade's handler of an elite's death: runs its hook chain around the plain body.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExeBladeExtraDeath(DamageReport dmgReport) =>
            HookEndpointManager.Run<Action<ExeBlade, DamageReport>>(MethodBase.GetCurrentMethod(), ExeBladeExtraDeathBody)(this, dmgReport);

        // The companion's own rule for an elite's death is not part of the stand-in: the plug-in's hook replaces it.
        private static void ExeBladeExtraDeathBody(ExeBlade self, DamageReport dmgReport)
        {
        }

        /// <summary>Subscribes the blade's death handler to the game's deaths, as the companion does when it loads.</summary>
        internal void Hooks()
        {
            GlobalEventManager.onCharacterDeathGlobal += ExeBladeExtraDeath;
        }
    }

    /// <summary>Marks a victim whose death has already been handled by the blade.</summary>
    public class ExeToken : MonoBehaviour
    {
    }

    /// <summary>The blade's sword object, which carries out the executions.</summary>
    public class SwordToken : MonoBehaviour
    {
        /// <summary>Prepares the executions: runs its hook chain around the plain body.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrepExecutions(SphereSearch search, List<HurtBox> buffer, int count, DamageReport dmgRep) =>
            HookEndpointManager.Run<Action<SwordToken, SphereSearch, List<HurtBox>, int, DamageReport>>(MethodBase.GetCurrentMethod(), PrepExecutionsBody)(this, search, buffer, count, dmgRep);

        private static void PrepExecutionsBody(SwordToken self, SphereSearch search, List<HurtBox> buffer, int count, DamageReport dmgRep) =>
            throw new NotSupportedException("vanillaVoid.Items.SwordToken.PrepExecutions: the companion's own execution rule is not part of the stand-in.");
    }
}
