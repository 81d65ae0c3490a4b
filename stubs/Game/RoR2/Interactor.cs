// Stand-in for the game: the part of a character that interacts with things.
using UnityEngine;

namespace RoR2
{
    public class Interactor : MonoBehaviour
    {
    }
}
