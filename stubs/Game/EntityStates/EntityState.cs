// Stand-in for the game: the entity state, one step of the behaviour an EntityStateMachine runs.
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace EntityStates
{
    public class EntityState
    {
        // The machine running this state; set by the machine before OnEnter.
        public EntityStateMachine outer;

        // Time spent in this state, counted by FixedUpdate.
        public float fixedAge;

        public GameObject gameObject => outer ? outer.gameObject : null;

        public Transform transform => outer ? outer.transform : null;

        // The example runs as the host of a single-player run, which has authority over every entity.
        public bool isAuthority => outer && NetworkServer.active;

        public CharacterBody characterBody => gameObject ? gameObject.GetComponent<CharacterBody>() : null;

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void FixedUpdate()
        {
            fixedAge += GetDeltaTime();
        }

        public virtual void Update()
        {
        }

        public float GetDeltaTime()
        {
            return Time.fixedDeltaTime;
        }

        public T GetComponent<T>()
        {
            return gameObject ? gameObject.GetComponent<T>() : default;
        }

        // No model locator exists here: the entity's own transform is its model.
        public Transform GetModelTransform()
        {
            return transform;
        }

        public Transform FindModelChild(string childName)
        {
            Transform model = GetModelTransform();
            return model ? model.Find(childName) : null;
        }

        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}
