// Stand-in for the game: a visual effect shown on a character while a buff lasts.
using UnityEngine;

namespace RoR2
{
    public class TemporaryVisualEffect : MonoBehaviour
    {
    }
}
