// Stand-in for the game: the hologram namespace, which the plug-in only imports; its provider interface (what a hologram above an interactable shows).
namespace RoR2.Hologram
{
    public interface IHologramContentProvider
    {
    }
}
