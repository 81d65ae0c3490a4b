// Stand-in for the game: things a master deploys (turrets, constructs) and the kinds of them.
using UnityEngine;

namespace RoR2
{
    public enum DeployableSlot
    {
        MinorConstruct
    }

    public class Deployable : MonoBehaviour
    {
    }
}
