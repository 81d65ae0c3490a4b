// Stand-in for the game: the item behaviour that spends a ready buff to keep a debuff or damage over time off its body.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;

namespace RoR2.Items
{
    public class ImmuneToDebuffBehavior : BaseItemBodyBehavior
    {
        [ItemDefAssociation]
        private static ItemDef GetItemDef() => DLC1Content.Items.ImmuneToDebuff;

        public HealthComponent healthComponent;

        // True from the moment the ready buff is spent until the next FixedUpdate: everything
        // else that lands in that moment is kept off too.
        public bool isProtected;

        private void Awake()
        {
            healthComponent = GetComponent<HealthComponent>();
        }

        // Clears the moment's protection and readies the item when it is neither ready nor cooling down.
        public void FixedUpdate() =>
            HookEndpointManager.Run<On.RoR2.Items.ImmuneToDebuffBehavior.orig_FixedUpdate>(MethodBase.GetCurrentMethod(), FixedUpdateBody)(this);

        private static void FixedUpdateBody(ImmuneToDebuffBehavior self)
        {
            self.isProtected = false;
            if (self.body != null && !self.body.HasBuff(DLC1Content.Buffs.ImmuneToDebuffReady) && !self.body.HasBuff(DLC1Content.Buffs.ImmuneToDebuffCooldown))
            {
                self.body.AddBuff(DLC1Content.Buffs.ImmuneToDebuffReady);
            }
        }

        // True when the body is protected: already this moment, or by spending its ready buff now.
        public static bool TryApplyOverride(CharacterBody body) =>
            HookEndpointManager.Run<On.RoR2.Items.ImmuneToDebuffBehavior.orig_TryApplyOverride>(MethodBase.GetCurrentMethod(), TryApplyOverrideBody)(body);

        private static bool TryApplyOverrideBody(CharacterBody body)
        {
            ImmuneToDebuffBehavior behavior = body != null ? body.GetComponent<ImmuneToDebuffBehavior>() : null;
            if (behavior == null)
            {
                return false;
            }
            if (behavior.isProtected)
            {
                return true;
            }
            if (body.HasBuff(DLC1Content.Buffs.ImmuneToDebuffReady))
            {
                body.RemoveBuff(DLC1Content.Buffs.ImmuneToDebuffReady);
                behavior.isProtected = true;
                return true;
            }
            return false;
        }

        // A debuff about to land on the body is kept off when the body is protected.
        public static bool OverrideDebuff(BuffDef buffDef, CharacterBody body) =>
            HookEndpointManager.Run<On.RoR2.Items.ImmuneToDebuffBehavior.orig_OverrideDebuff_BuffDef_CharacterBody>(MethodBase.GetCurrentMethod(), OverrideDebuffBody)(buffDef, body);

        private static bool OverrideDebuffBody(BuffDef buffDef, CharacterBody body) =>
            buffDef != null && buffDef.isDebuff && TryApplyOverride(body);

        // A damage over time about to land on its victim is kept off when the victim is protected.
        public static bool OverrideDot(InflictDotInfo inflictDotInfo) =>
            HookEndpointManager.Run<On.RoR2.Items.ImmuneToDebuffBehavior.orig_OverrideDot>(MethodBase.GetCurrentMethod(), OverrideDotBody)(inflictDotInfo);

        private static bool OverrideDotBody(InflictDotInfo inflictDotInfo)
        {
            CharacterBody body = inflictDotInfo.victimObject != null ? inflictDotInfo.victimObject.GetComponent<CharacterBody>() : null;
            return body != null && TryApplyOverride(body);
        }
    }
}
