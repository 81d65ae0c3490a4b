// Stand-in for MonoMod's IL label: a branch target that can be moved to another instruction.
using Mono.Cecil.Cil;

namespace MonoMod.Cil
{
    public class ILLabel
    {
        internal ILLabel()
        {
        }

        /// <summary>The instruction the label marks; null while it is not placed.</summary>
        public Instruction Target { get; internal set; }
    }
}
