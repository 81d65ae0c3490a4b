// Stand-in for the game: the component that runs an entity's states, one at a time.
using System;
using EntityStates;
using UnityEngine;

namespace RoR2
{
    public class EntityStateMachine : MonoBehaviour
    {
        public SerializableEntityStateType initialStateType;
        public SerializableEntityStateType mainStateType;

        private EntityState nextState;

        public EntityState state { get; private set; }

        // The next state is entered at the machine's next FixedUpdate.
        public void SetNextState(EntityState newNextState)
        {
            nextState = newNextState ?? throw new ArgumentNullException(nameof(newNextState));
        }

        // Leaves the current state and enters the new one at once.
        public void SetState(EntityState newState)
        {
            if (newState == null)
            {
                throw new ArgumentNullException(nameof(newState));
            }
            nextState = null;
            state?.OnExit();
            state = newState;
            newState.outer = this;
            newState.OnEnter();
        }

        private void Start()
        {
            EnterInitialState();
        }

        public void FixedUpdate()
        {
            EnterInitialState();
            if (nextState != null)
            {
                SetState(nextState);
            }
            state?.FixedUpdate();
        }

        public void Update()
        {
            EnterInitialState();
            state?.Update();
        }

        private void OnDestroy()
        {
            state?.OnExit();
            state = null;
        }

        // A machine with no state yet starts in its initial state, when it has one.
        private void EnterInitialState()
        {
            if (state == null && nextState == null && initialStateType.stateType != null)
            {
                SetState((EntityState)Activator.CreateInstance(initialStateType.stateType));
            }
        }
    }
}
