// Stand-in for the game's Wwise sound engine (AkSoundEngine, AK.Wwise.Event): nothing is played here.
using UnityEngine;

public static class AkSoundEngine
{
    // No sound engine runs here: nothing is played, and 0 is Wwise's "no playing id".
    public static uint PostEvent(uint eventId, GameObject gameObject)
    {
        return 0;
    }

    // The same, for an event given by name.
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        return 0;
    }
}

namespace AK.Wwise
{
    // A sound event as set on a component: its id is what PostEvent takes.
    public class Event
    {
        public uint Id { get; set; }
    }
}
