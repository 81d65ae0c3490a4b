// Stand-in for MonoMod's IL editing context: the method a manipulator is handed, its instructions and labels.
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Collections.Generic;

namespace MonoMod.Cil
{
    /// <summary>
    /// Wraps a Mono.Cecil method for editing. Branch targets of the body are held as labels, so
    /// that code inserted in front of an instruction can take over the jumps to it. No game IL
    /// exists here: the manipulators kept by the hook chains are never handed a context.
    /// </summary>
    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        private readonly List<ILLabel> labels = new List<ILLabel>();

        public MethodDefinition Method { get; }

        public Collection<Instruction> Instrs => Method.Body.Instructions;

        /// <summary>A new label of this method, not yet placed on any instruction.</summary>
        public ILLabel DefineLabel()
        {
            var label = new ILLabel();
            labels.Add(label);
            return label;
        }

        /// <summary>The label that marks the instruction, made on the first ask.</summary>
        internal ILLabel LabelFor(Instruction target)
        {
            ILLabel label = labels.FirstOrDefault(l => l.Target == target);
            if (label == null)
            {
                label = DefineLabel();
                label.Target = target;
            }
            return label;
        }

        /// <summary>The labels that jumps use to reach the instruction.</summary>
        internal List<ILLabel> IncomingLabels(Instruction target) =>
            target == null ? new List<ILLabel>() : labels.Where(l => l.Target == target).ToList();
    }
}
