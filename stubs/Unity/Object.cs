// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static implicit operator bool(Object obj) => !IsNull(obj);

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object obj ? this == obj : other is null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object CopyFields() => (Object)MemberwiseClone();

        private static bool IsNull(Object obj) => obj is null || obj.destroyed;

        // Instantiate: GameObjects are copied with their components and children; a component
        // copies its whole GameObject and answers the matching component; other objects are copied plainly.
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation);
        }

        private static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Object copy;
            if (original is GameObject go)
            {
                copy = go.CloneHierarchy();
            }
            else if (original is Component component)
            {
                GameObject goCopy = component.gameObject.CloneHierarchy();
                copy = goCopy.components[component.gameObject.components.IndexOf(component)];
            }
            else
            {
                copy = (Object)original.MemberwiseClone();
            }
            copy.name = original.name + "(Clone)";
            GameObject root = copy as GameObject ?? (copy as Component)?.gameObject;
            if (root != null)
            {
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    root.transform.rotation = rotation.Value;
                }
                root.WakeHierarchy();
            }
            return copy;
        }

        /// <summary>
        /// Unity only marks the object for destruction and destroys it after the current Update
        /// loop, before rendering. This stub destroys it within the call, so Destroy and
        /// DestroyImmediate behave the same here.
        /// </summary>
        public static void Destroy(Object obj)
        {
            DestroyNow(obj);
        }

        // A delayed destroy waits for Time.time to reach its due time (the host advances Time).
        public static void Destroy(Object obj, float t)
        {
            if (t <= 0f)
            {
                DestroyNow(obj);
                return;
            }
            Scheduler.destroyQueue.Add((Time.time + t, obj));
        }

        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyHierarchy(true);
            }
            else if (obj is Component component)
            {
                component.DestroyComponent(true);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // Calls a Unity message (Awake, OnEnable, OnDisable, OnDestroy) that the object's class declares, at any access level.
        internal void SendMessageToSelf(string message)
        {
            for (Type type = GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(this, null);
                    }
                    catch (TargetInvocationException e) when (e.InnerException != null)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject?.transform;

        public override string name
        {
            get => gameObject != null ? gameObject.name : base.name;
            set
            {
                if (gameObject != null)
                {
                    gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal virtual void DestroyComponent(bool detach)
        {
            if (destroyed)
            {
                return;
            }
            if (this is MonoBehaviour behaviour && behaviour.awoken)
            {
                if (behaviour.enabled && gameObject != null && gameObject.live)
                {
                    SendMessageToSelf("OnDisable");
                }
                SendMessageToSelf("OnDestroy");
            }
            destroyed = true;
            if (detach && gameObject != null)
            {
                gameObject.components.Remove(this);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && !destroyed && gameObject != null && gameObject.live)
                {
                    if (value)
                    {
                        GameObject.Wake(this);
                    }
                    else
                    {
                        SendMessageToSelf("OnDisable");
                    }
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Awake has run (it runs once, when the object is first active in the scene); Start is due or done.
        internal bool awoken;
        internal bool startQueued;

        // Runs the routine up to its first yield at once; the rest runs as Time advances (see Time).
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive GameObject and logs an error. This
            // stub has no such check and runs the routine up to its first yield whatever the
            // object's state.
            var coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.done)
            {
                Scheduler.coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.SendMessageToSelf("Awake");
            instance.SendMessageToSelf("OnEnable");
            return instance;
        }
    }
}
