// Stand-in for the Unity engine: GameObject, its components and the placeholder prefabs that asset loads give.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelfValue = true;

        // Set on objects that asset loads give (and kept by their clones): they stand for the game's
        // prefabs, so a component or child asked for is made blank on the first ask, then kept.
        internal bool isPlaceholder;

        // Set on loaded assets: a prefab asset is not in the scene, so its components get no Awake or OnEnable
        // (a clone made by Instantiate is in the scene and gets them).
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            var transformComponent = new Transform { gameObject = this };
            components.Add(transformComponent);
            transform = transformComponent;
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // Active in the scene: Unity sends a MonoBehaviour its messages only then.
        internal bool live => activeInHierarchy && !transform.root.gameObject.isAsset;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool wasLive = live;
            activeSelfValue = value;
            if (wasLive != live)
            {
                SendActivation(value);
            }
        }

        // A hierarchy coming to life wakes its components (Awake the first time, then OnEnable); one going
        // inactive sends OnDisable to its enabled, awoken MonoBehaviours.
        private void SendActivation(bool active)
        {
            foreach (Component component in components.ToArray())
            {
                if (active)
                {
                    Wake(component);
                }
                else if (component is MonoBehaviour behaviour && behaviour.awoken && behaviour.enabled)
                {
                    behaviour.SendMessageToSelf("OnDisable");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue)
                {
                    child.gameObject.SendActivation(active);
                }
            }
        }

        internal static void Wake(Component component)
        {
            if (component is not MonoBehaviour behaviour || behaviour.destroyed)
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                behaviour.SendMessageToSelf("Awake");
            }
            if (behaviour.enabled && !behaviour.destroyed)
            {
                behaviour.SendMessageToSelf("OnEnable");
                if (!behaviour.startQueued)
                {
                    behaviour.startQueued = true;
                    Scheduler.pendingStarts.Add(behaviour);
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            if (live)
            {
                Wake(component);
            }
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
            if (found == null && isPlaceholder)
            {
                found = MakeBlank(type);
            }
            return found;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object obj && !obj);
        }

        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));

        private Component GetComponentInChildren(Type type)
        {
            Component found = ActiveHierarchy().SelectMany(go => go.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
            if (found == null && isPlaceholder)
            {
                found = MakeBlank(type);
            }
            return found;
        }

        // The object and its active descendants, as Unity gives them by default.
        public T[] GetComponentsInChildren<T>()
        {
            return ActiveHierarchy().SelectMany(go => go.components).Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return ActiveHierarchy().SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component found = t.gameObject.components.FirstOrDefault(c => c is T && !c.destroyed);
                if (found != null)
                {
                    return (T)(object)found;
                }
            }
            return default;
        }

        private Component MakeBlank(Type type)
        {
            // The game's prefabs hold the engine's, the game's and the companions' components, never the plug-in's own.
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type == typeof(Transform) || type.Assembly != typeof(GameObject).Assembly)
            {
                return null;
            }
            return AddComponent(type);
        }

        // This object and its active descendants, depth first (nothing, when this object is inactive).
        internal IEnumerable<GameObject> ActiveHierarchy()
        {
            if (!activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (GameObject go in child.gameObject.ActiveHierarchy())
                {
                    yield return go;
                }
            }
        }

        // Copies this object, its components and its children. The copies' references to objects of the copied
        // hierarchy are turned to the matching copies, and their arrays and lists are copied too, as Unity's
        // Instantiate gives the clone its own.
        internal GameObject CloneHierarchy()
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneHierarchy(null, map);
            foreach (Object made in map.Values)
            {
                if (made is Component component && made is not Transform)
                {
                    RemapFields(component, map);
                }
            }
            return copy;
        }

        private GameObject CloneHierarchy(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { layer = layer, isPlaceholder = isPlaceholder };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.activeSelfValue = activeSelfValue;
            copy.transform.CopyLocalFrom(transform);
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component component in components)
            {
                if (component is Transform || component.destroyed)
                {
                    continue;
                }
                var componentCopy = (Component)component.CopyFields();
                componentCopy.gameObject = copy;
                if (componentCopy is MonoBehaviour behaviour)
                {
                    behaviour.awoken = false;
                    behaviour.startQueued = false;
                }
                copy.components.Add(componentCopy);
                map[component] = componentCopy;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneHierarchy(copy.transform, map);
            }
            return copy;
        }

        // Fields declared by the game's and mods' component classes (the engine's own are left as copied);
        // a UnityEvent is copied without the listeners added at run time, as Unity copies only what is serialized.
        private static void RemapFields(Component component, Dictionary<Object, Object> map)
        {
            for (Type type = component.GetType(); type != null && type.Namespace?.StartsWith("UnityEngine") != true; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object obj && map.TryGetValue(obj, out Object mapped))
                    {
                        field.SetValue(component, mapped);
                    }
                    else if (value is Events.UnityEventBase)
                    {
                        field.SetValue(component, Activator.CreateInstance(value.GetType()));
                    }
                    else if (value is Array array)
                    {
                        var arrayCopy = (Array)array.Clone();
                        for (int i = 0; i < arrayCopy.Length; i++)
                        {
                            if (arrayCopy.GetValue(i) is Object item && map.TryGetValue(item, out Object mappedItem))
                            {
                                arrayCopy.SetValue(mappedItem, i);
                            }
                        }
                        field.SetValue(component, arrayCopy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var listCopy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list)
                        {
                            listCopy.Add(item is Object o && map.TryGetValue(o, out Object mappedItem) ? mappedItem : item);
                        }
                        field.SetValue(component, listCopy);
                    }
                }
            }
        }

        // A clone made by Instantiate is in the scene: its active objects' components wake, as Unity wakes them.
        internal void WakeHierarchy()
        {
            if (!live)
            {
                return;
            }
            foreach (GameObject go in ActiveHierarchy().ToArray())
            {
                foreach (Component component in go.components.ToArray())
                {
                    Wake(component);
                }
            }
        }

        internal void DestroyHierarchy(bool detach)
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyHierarchy(false);
            }
            foreach (Component component in components.ToArray())
            {
                component.DestroyComponent(false);
            }
            destroyed = true;
            if (detach && transform.parent != null)
            {
                transform.parent.children.Remove(transform);
            }
        }
    }
}
