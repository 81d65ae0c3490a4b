// Stand-in for MonoMod's generated hooks of RoR2.Items.ImmuneToDebuffBehavior: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2.Items
{
    public static class ImmuneToDebuffBehavior
    {
        public delegate void orig_FixedUpdate(global::RoR2.Items.ImmuneToDebuffBehavior self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::RoR2.Items.ImmuneToDebuffBehavior self);
        public static event hook_FixedUpdate FixedUpdate
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.ImmuneToDebuffBehavior), "FixedUpdate", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.ImmuneToDebuffBehavior), "FixedUpdate", value);
        }

        public delegate bool orig_TryApplyOverride(global::RoR2.CharacterBody body);
        public delegate bool hook_TryApplyOverride(orig_TryApplyOverride orig, global::RoR2.CharacterBody body);
        public static event hook_TryApplyOverride TryApplyOverride
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.ImmuneToDebuffBehavior), "TryApplyOverride", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.ImmuneToDebuffBehavior), "TryApplyOverride", value);
        }

        public delegate bool orig_OverrideDebuff_BuffDef_CharacterBody(global::RoR2.BuffDef buffDef, global::RoR2.CharacterBody body);
        public delegate bool hook_OverrideDebuff_BuffDef_CharacterBody(orig_OverrideDebuff_BuffDef_CharacterBody orig, global::RoR2.BuffDef buffDef, global::RoR2.CharacterBody body);
        /// <summary>
        /// Only the name "OverrideDebuff" is passed, with no parameter types, so this call does not
        /// by itself pick the overload taking a BuffDef and a CharacterBody; MonoMod's generated
        /// event binds to that exact overload.
        /// </summary>
        public static event hook_OverrideDebuff_BuffDef_CharacterBody OverrideDebuff_BuffDef_CharacterBody
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.ImmuneToDebuffBehavior), "OverrideDebuff", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.ImmuneToDebuffBehavior), "OverrideDebuff", value);
        }

        public delegate bool orig_OverrideDot(global::RoR2.InflictDotInfo inflictDotInfo);
        public delegate bool hook_OverrideDot(orig_OverrideDot orig, global::RoR2.InflictDotInfo inflictDotInfo);
        public static event hook_OverrideDot OverrideDot
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.ImmuneToDebuffBehavior), "OverrideDot", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.ImmuneToDebuffBehavior), "OverrideDot", value);
        }
    }
}
