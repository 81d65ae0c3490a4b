// Stand-in for the game: the UI skin controllers' namespace, which the plug-in only imports; its base controller.
using UnityEngine;

namespace RoR2.UI.SkinControllers
{
    public class BaseSkinController : MonoBehaviour
    {
    }
}
