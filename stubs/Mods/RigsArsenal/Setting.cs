// Stand-in for the RigsArsenal companion: one of its settings, read and written through Value.
namespace RigsArsenal
{
    public class Setting<T>
    {
        public T Value { get; set; }
    }
}
