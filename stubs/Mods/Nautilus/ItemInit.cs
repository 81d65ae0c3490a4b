// Stand-in for the Nautilus companion: its items, one instance of each.
namespace Nautilus.Items
{
    public static class ItemInit
    {
        public static readonly ObserversEye ObserversEye = new ObserversEye();
        public static readonly Wellies Wellies = new Wellies();
    }
}
