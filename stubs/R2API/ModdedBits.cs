// Stand-in for the R2API modding library: the bit sets that carry reserved modded damage types and proc types.
namespace R2API.Utils
{
    /// <summary>
    /// Bit sets held as byte arrays that are never changed once made: adding a bit makes a new array,
    /// so a struct holding one (DamageTypeCombo, ProcChainMask) keeps its value semantics when copied.
    /// </summary>
    internal static class ModdedBits
    {
        internal static bool Has(byte[] bits, int index)
        {
            return bits != null && index >= 0 && index / 8 < bits.Length && (bits[index / 8] & (1 << (index % 8))) != 0;
        }

        internal static byte[] With(byte[] bits, int index)
        {
            int length = index / 8 + 1;
            byte[] result = new byte[bits != null && bits.Length > length ? bits.Length : length];
            if (bits != null)
            {
                bits.CopyTo(result, 0);
            }
            result[index / 8] |= (byte)(1 << (index % 8));
            return result;
        }
    }
}
