// Stand-in for the vanillaVoid companion: one of its settings, read and written through Value.
namespace vanillaVoid
{
    public class Setting<T>
    {
        public T Value { get; set; }
    }
}
