// Stand-in for the game: the set of body hull sizes a navigation node is closed to.
using System;

namespace RoR2
{
    [Flags]
    public enum HullMask
    {
        None = 0,
        Human = 1,
        Golem = 2,
        BeetleQueen = 4
    }
}
