// Stand-in for the game: a state type as stored on a state machine (its initial and main states).
using System;

namespace EntityStates
{
    public struct SerializableEntityStateType
    {
        public SerializableEntityStateType(Type stateType)
        {
            this.stateType = stateType;
        }

        public Type stateType { get; }
    }
}
