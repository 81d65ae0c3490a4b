// Stand-in for MonoMod's IL cursor: a position in a method's instructions that finds patterns and inserts code.
using System;
using System.Collections.Generic;
using System.Reflection;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace MonoMod.Cil
{
    /// <summary>Where a successful search leaves the cursor.</summary>
    public enum MoveType
    {
        /// <summary>In front of the first matched instruction; jumps to it still land on it.</summary>
        Before,
        /// <summary>In front of the first matched instruction; code emitted there takes over the jumps to it.</summary>
        AfterLabel,
        /// <summary>Just past the last matched instruction.</summary>
        After
    }

    /// <summary>
    /// A position between two instructions of an ILContext (0 is before the first, Instrs.Count
    /// after the last). Next is the instruction after the position, Emit inserts at the position
    /// and moves past what it inserted.
    /// </summary>
    public class ILCursor
    {
        private readonly ILContext context;
        private int index;
        // Labels to hand over to the next instruction emitted (MoveAfterLabels, MoveType.AfterLabel).
        private List<ILLabel> labelsToTake = new List<ILLabel>();
        // Set when a forward search left the cursor in front of its match, so the next forward
        // search looks past that match instead of finding it again.
        private bool atForwardMatch;

        public ILCursor(ILContext context)
        {
            this.context = context;
        }

        public int Index
        {
            get => index;
            set
            {
                if (value < 0 || value > context.Instrs.Count)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "ILCursor.Index must lie between 0 and the instruction count " + context.Instrs.Count + ".");
                index = value;
                labelsToTake = new List<ILLabel>();
                atForwardMatch = false;
            }
        }

        /// <summary>The instruction after the cursor, or null at the end.</summary>
        public Instruction Next => index < context.Instrs.Count ? context.Instrs[index] : null;

        public ILLabel DefineLabel() => context.DefineLabel();

        /// <summary>Code emitted next takes over the labels (jump targets) of Next.</summary>
        public void MoveAfterLabels()
        {
            labelsToTake = context.IncomingLabels(Next);
        }

        public bool TryGotoNext(params Func<Instruction, bool>[] predicates) => TryGotoNext(MoveType.Before, predicates);

        /// <summary>Moves to the first run of instructions at or after the cursor that the predicates match one by one.</summary>
        public bool TryGotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            int start = atForwardMatch ? index + 1 : index;
            for (int i = start; i + predicates.Length <= context.Instrs.Count; i++)
            {
                if (Matches(i, predicates))
                {
                    MoveTo(i, predicates.Length, moveType);
                    atForwardMatch = moveType != MoveType.After;
                    return true;
                }
            }
            return false;
        }

        public bool TryGotoPrev(params Func<Instruction, bool>[] predicates) => TryGotoPrev(MoveType.Before, predicates);

        /// <summary>Moves to the nearest run of instructions starting before the cursor that the predicates match one by one.</summary>
        public bool TryGotoPrev(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            for (int i = Math.Min(index - 1, context.Instrs.Count - predicates.Length); i >= 0; i--)
            {
                if (Matches(i, predicates))
                {
                    MoveTo(i, predicates.Length, moveType);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Takes Next out of the method; jumps to it go to the instruction that follows.</summary>
        public void Remove()
        {
            Instruction removed = Next ?? throw new InvalidOperationException("ILCursor.Remove: no instruction after the cursor.");
            context.Instrs.RemoveAt(index);
            Instruction following = Next;
            foreach (ILLabel label in context.IncomingLabels(removed))
                label.Target = following;
        }

        public void Emit(OpCode opcode) => Emit(Instruction.Create(opcode));

        public void Emit(OpCode opcode, float value) => Emit(Instruction.Create(opcode, value));

        /// <summary>An int operand: a constant, or the number of an argument or a local, as the opcode takes.</summary>
        public void Emit(OpCode opcode, int value)
        {
            switch (opcode.OperandType)
            {
                case OperandType.InlineArg:
                case OperandType.ShortInlineArg:
                    Emit(Instruction.Create(opcode, Argument(value)));
                    break;
                case OperandType.InlineVar:
                case OperandType.ShortInlineVar:
                    Emit(Instruction.Create(opcode, context.Method.Body.Variables[value]));
                    break;
                case OperandType.ShortInlineI:
                    Emit(Instruction.Create(opcode, checked((sbyte)value)));
                    break;
                default:
                    Emit(Instruction.Create(opcode, value));
                    break;
            }
        }

        /// <summary>A branch to the label, wherever the label is (or will be) placed.</summary>
        public void Emit(OpCode opcode, ILLabel label)
        {
            if (opcode.OperandType != OperandType.InlineBrTarget && opcode.OperandType != OperandType.ShortInlineBrTarget)
                throw new ArgumentException("ILCursor.Emit: " + opcode.Name + " is not a branch.", nameof(opcode));
            Instruction instr = Instruction.Create(OpCodes.Nop);
            instr.OpCode = opcode;
            instr.Operand = label;
            Emit(instr);
        }

        /// <summary>A branch to the instruction, held through the label that marks it.</summary>
        public void Emit(OpCode opcode, Instruction target) => Emit(opcode, context.LabelFor(target));

        /// <summary>
        /// Calls the delegate with the values on the stack as its arguments: they are stored in new
        /// locals, the delegate is loaded from RuntimeILReferenceBag, the locals reloaded, and its
        /// Invoke called. The delegate's types are imported through the method's module.
        /// </summary>
        public void EmitDelegate<T>(T cb) where T : Delegate
        {
            ModuleDefinition module = context.Method.Module ?? throw new NotSupportedException("ILCursor.EmitDelegate: the method belongs to no module to import the delegate's types into.");
            int id = RuntimeILReferenceBag.Store(cb);
            MethodInfo invoke = typeof(T).GetMethod("Invoke");
            ParameterInfo[] parameters = invoke.GetParameters();
            var locals = new VariableDefinition[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                locals[i] = new VariableDefinition(module.ImportReference(parameters[i].ParameterType));
                context.Method.Body.Variables.Add(locals[i]);
            }
            for (int i = parameters.Length - 1; i >= 0; i--)
                Emit(Instruction.Create(OpCodes.Stloc, locals[i]));
            Emit(Instruction.Create(OpCodes.Ldc_I4, id));
            MethodInfo get = typeof(RuntimeILReferenceBag).GetMethod(nameof(RuntimeILReferenceBag.Get)).MakeGenericMethod(typeof(T));
            Emit(Instruction.Create(OpCodes.Call, module.ImportReference(get)));
            foreach (VariableDefinition local in locals)
                Emit(Instruction.Create(OpCodes.Ldloc, local));
            Emit(Instruction.Create(OpCodes.Callvirt, module.ImportReference(invoke)));
        }

        private void Emit(Instruction instr)
        {
            context.Instrs.Insert(index, instr);
            foreach (ILLabel label in labelsToTake)
                label.Target = instr;
            labelsToTake = new List<ILLabel>();
            atForwardMatch = false;
            index++;
        }

        private bool Matches(int start, Func<Instruction, bool>[] predicates)
        {
            for (int j = 0; j < predicates.Length; j++)
            {
                if (!predicates[j](context.Instrs[start + j]))
                    return false;
            }
            return true;
        }

        private void MoveTo(int start, int count, MoveType moveType)
        {
            Index = moveType == MoveType.After ? start + count : start;
            if (moveType == MoveType.AfterLabel)
                MoveAfterLabels();
        }

        /// <summary>The parameter an argument number names: 0 is this in an instance method.</summary>
        private ParameterDefinition Argument(int number)
        {
            MethodDefinition method = context.Method;
            if (method.HasThis)
                return number == 0 ? method.Body.ThisParameter : method.Parameters[number - 1];
            return method.Parameters[number];
        }
    }
}
