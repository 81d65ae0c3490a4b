// Stand-in for the game: the junk drone's states (its surprise drop).
using RoR2;

namespace EntityStates.Drone
{
    public static class DroneJunk
    {
        public class Surprise : BaseState
        {
            // The table the surprise drops from; it comes from the game's assets, none here, so it stays empty until set.
            public static PickupDropTable dropTable;
        }
    }
}
