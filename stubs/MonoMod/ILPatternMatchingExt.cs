// Stand-in for MonoMod's IL pattern matching: tests of one Mono.Cecil instruction's opcode and operand.
using System;
using System.Reflection;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace MonoMod.Cil
{
    /// <summary>
    /// Each Match… tells whether the instruction is the named operation, with the given operand or
    /// handing its operand out. Short and long encodings of the same operation match alike
    /// (ldloc.1, ldloc.s 1 and ldloc 1 are all MatchLdloc(1)).
    /// </summary>
    public static class ILPatternMatchingExt
    {
        public static bool MatchNop(this Instruction instr) => instr.OpCode == OpCodes.Nop;

        public static bool MatchDup(this Instruction instr) => instr.OpCode == OpCodes.Dup;

        public static bool MatchPop(this Instruction instr) => instr.OpCode == OpCodes.Pop;

        public static bool MatchAdd(this Instruction instr) => instr.OpCode == OpCodes.Add;

        public static bool MatchSub(this Instruction instr) => instr.OpCode == OpCodes.Sub;

        public static bool MatchMul(this Instruction instr) => instr.OpCode == OpCodes.Mul;

        public static bool MatchDiv(this Instruction instr) => instr.OpCode == OpCodes.Div;

        public static bool MatchConvR4(this Instruction instr) => instr.OpCode == OpCodes.Conv_R4;

        // Constants

        public static bool MatchLdcI4(this Instruction instr, int value) => LoadedInt(instr, out int loaded) && loaded == value;

        public static bool MatchLdcR4(this Instruction instr, float value) => instr.OpCode == OpCodes.Ldc_R4 && instr.Operand is float loaded && loaded == value;

        // Arguments and locals

        public static bool MatchLdarg(this Instruction instr, int value) =>
            Number(instr, OpCodes.Ldarg, OpCodes.Ldarg_S, new[] { OpCodes.Ldarg_0, OpCodes.Ldarg_1, OpCodes.Ldarg_2, OpCodes.Ldarg_3 }, out int number) && number == value;

        public static bool MatchLdarga(this Instruction instr, int value) =>
            Number(instr, OpCodes.Ldarga, OpCodes.Ldarga_S, Array.Empty<OpCode>(), out int number) && number == value;

        public static bool MatchLdloc(this Instruction instr, int value) => MatchLdloc(instr, out int number) && number == value;

        public static bool MatchLdloc(this Instruction instr, out int value) =>
            Number(instr, OpCodes.Ldloc, OpCodes.Ldloc_S, new[] { OpCodes.Ldloc_0, OpCodes.Ldloc_1, OpCodes.Ldloc_2, OpCodes.Ldloc_3 }, out value);

        public static bool MatchStloc(this Instruction instr, int value) => MatchStloc(instr, out int number) && number == value;

        public static bool MatchStloc(this Instruction instr, out int value) =>
            Number(instr, OpCodes.Stloc, OpCodes.Stloc_S, new[] { OpCodes.Stloc_0, OpCodes.Stloc_1, OpCodes.Stloc_2, OpCodes.Stloc_3 }, out value);

        // Fields

        public static bool MatchLdfld(this Instruction instr, Type type, string name) => MatchLdfld(instr, out FieldReference field) && Is(field, type, name);

        public static bool MatchLdfld<T>(this Instruction instr, string name) => MatchLdfld(instr, typeof(T), name);

        public static bool MatchLdfld(this Instruction instr, out FieldReference value) => Operand(instr, OpCodes.Ldfld, out value);

        public static bool MatchLdflda<T>(this Instruction instr, string name) => MatchLdflda(instr, out FieldReference field) && Is(field, typeof(T), name);

        public static bool MatchLdflda(this Instruction instr, out FieldReference value) => Operand(instr, OpCodes.Ldflda, out value);

        public static bool MatchStfld(this Instruction instr, Type type, string name) => Operand(instr, OpCodes.Stfld, out FieldReference field) && Is(field, type, name);

        public static bool MatchStfld<T>(this Instruction instr, string name) => MatchStfld(instr, typeof(T), name);

        public static bool MatchLdsfld(this Instruction instr, Type type, string name) => MatchLdsfld(instr, out FieldReference field) && Is(field, type, name);

        public static bool MatchLdsfld<T>(this Instruction instr, string name) => MatchLdsfld(instr, typeof(T), name);

        public static bool MatchLdsfld(this Instruction instr, FieldInfo value) =>
            MatchLdsfld(instr, (value ?? throw new ArgumentNullException(nameof(value))).DeclaringType, value.Name);

        public static bool MatchLdsfld(this Instruction instr, out FieldReference value) => Operand(instr, OpCodes.Ldsfld, out value);

        // Calls

        public static bool MatchCall(this Instruction instr, Type type, string name) => MatchCall(instr, out MethodReference method) && Is(method, type, name);

        public static bool MatchCall<T>(this Instruction instr, string name) => MatchCall(instr, typeof(T), name);

        public static bool MatchCall(this Instruction instr, out MethodReference value) => Operand(instr, OpCodes.Call, out value);

        public static bool MatchCallvirt(this Instruction instr, Type type, string name) => MatchCallvirt(instr, out MethodReference method) && Is(method, type, name);

        public static bool MatchCallvirt<T>(this Instruction instr, string name) => MatchCallvirt(instr, typeof(T), name);

        public static bool MatchCallvirt(this Instruction instr, out MethodReference value) => Operand(instr, OpCodes.Callvirt, out value);

        public static bool MatchCallOrCallvirt(this Instruction instr, Type type, string name) => CallOrCallvirt(instr, out MethodReference method) && Is(method, type, name);

        public static bool MatchCallOrCallvirt<T>(this Instruction instr, string name) => MatchCallOrCallvirt(instr, typeof(T), name);

        /// <summary>The declaring type given by its full name, as Cecil writes it (nested types after a '/').</summary>
        public static bool MatchCallOrCallvirt(this Instruction instr, string typeFullName, string name) =>
            CallOrCallvirt(instr, out MethodReference method) && method.Name == name && method.DeclaringType.FullName == typeFullName;

        public static bool MatchNewobj(this Instruction instr, out MethodReference value) => Operand(instr, OpCodes.Newobj, out value);

        // Branches

        public static bool MatchBr(this Instruction instr, out ILLabel value) => Branch(instr, OpCodes.Br, OpCodes.Br_S, out value);

        public static bool MatchBrfalse(this Instruction instr, out ILLabel value) => Branch(instr, OpCodes.Brfalse, OpCodes.Brfalse_S, out value);

        public static bool MatchBrtrue(this Instruction instr, out ILLabel value) => Branch(instr, OpCodes.Brtrue, OpCodes.Brtrue_S, out value);

        public static bool MatchBle(this Instruction instr, out ILLabel value) => Branch(instr, OpCodes.Ble, OpCodes.Ble_S, out value);

        // Helpers

        private static bool Operand<T>(Instruction instr, OpCode opcode, out T value) where T : class
        {
            value = instr.OpCode == opcode ? instr.Operand as T : null;
            return value != null;
        }

        private static bool CallOrCallvirt(Instruction instr, out MethodReference value) =>
            Operand(instr, OpCodes.Call, out value) || Operand(instr, OpCodes.Callvirt, out value);

        private static bool Is(MemberReference member, Type type, string name) =>
            member.Name == name && member.DeclaringType.FullName == type.FullName.Replace('+', '/');

        /// <summary>The branch target, as a label (a bare Cecil target is wrapped in one).</summary>
        private static bool Branch(Instruction instr, OpCode longForm, OpCode shortForm, out ILLabel value)
        {
            value = null;
            if (instr.OpCode != longForm && instr.OpCode != shortForm)
                return false;
            // A branch whose operand is a bare Instruction gets a new label here that the branch
            // itself does not hold, so moving that label's Target leaves the jump where it was.
            // This is unlike MonoMod, where an ILContext's branches carry their ILLabel, and
            // MatchBr and the other branch matches hand out that same label.
            if (instr.Operand is ILLabel label)
                value = label;
            else if (instr.Operand is Instruction target)
                value = new ILLabel { Target = target };
            return value != null;
        }

        private static bool LoadedInt(Instruction instr, out int value)
        {
            OpCode[] shortForms = { OpCodes.Ldc_I4_M1, OpCodes.Ldc_I4_0, OpCodes.Ldc_I4_1, OpCodes.Ldc_I4_2, OpCodes.Ldc_I4_3, OpCodes.Ldc_I4_4, OpCodes.Ldc_I4_5, OpCodes.Ldc_I4_6, OpCodes.Ldc_I4_7, OpCodes.Ldc_I4_8 };
            int at = Array.IndexOf(shortForms, instr.OpCode);
            value = at - 1;
            if (at >= 0)
                return true;
            if (instr.OpCode == OpCodes.Ldc_I4_S && instr.Operand is sbyte small)
                value = small;
            else if (instr.OpCode == OpCodes.Ldc_I4 && instr.Operand is int full)
                value = full;
            else
                return false;
            return true;
        }

        /// <summary>The number of the argument or local the instruction uses, in any of its encodings.</summary>
        private static bool Number(Instruction instr, OpCode longForm, OpCode shortForm, OpCode[] numbered, out int value)
        {
            value = Array.IndexOf(numbered, instr.OpCode);
            if (value >= 0)
                return true;
            if (instr.OpCode != longForm && instr.OpCode != shortForm)
                return false;
            if (instr.Operand is ParameterDefinition parameter)
                value = parameter.Sequence;
            else if (instr.Operand is VariableReference variable)
                value = variable.Index;
            else
                return false;
            return true;
        }
    }
}
