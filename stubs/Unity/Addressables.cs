// Stand-in for the Unity engine: asset loading (Addressables, AssetBundle), which gives blank placeholder assets named after their keys.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        // No bundle files exist here: each name gives a blank placeholder, the same one for the same name and type.
        public T LoadAsset<T>(string name) where T : Object
        {
            if (!loaded.TryGetValue((name, typeof(T)), out Object asset))
            {
                asset = (Object)PlaceholderAssets.Make(typeof(T), name);
                loaded[(name, typeof(T))] = asset;
            }
            return (T)asset;
        }
    }

    // Blank stand-ins for game assets: a GameObject marked as a placeholder prefab, a component on one,
    // a ScriptableObject made through CreateInstance, or any other Object made blank; each named after its key.
    internal static class PlaceholderAssets
    {
        internal static object Make(Type type, string name)
        {
            if (type == typeof(GameObject))
            {
                return new GameObject(name) { isPlaceholder = true, isAsset = true };
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return new GameObject(name) { isPlaceholder = true, isAsset = true }.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject instance = ScriptableObject.CreateInstance(type);
                instance.name = name;
                return instance;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var instance = (Object)Activator.CreateInstance(type, true);
                instance.name = name;
                return instance;
            }
            throw new NotSupportedException("No placeholder for the non-Object asset type " + type.Name + ".");
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<(string, Type), object> loaded = new Dictionary<(string, Type), object>();

        // No game assets exist here: each key gives a blank placeholder, the same one for the same key and type.
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            string name = key?.ToString();
            if (!loaded.TryGetValue((name, typeof(T)), out object asset))
            {
                asset = PlaceholderAssets.Make(typeof(T), name);
                loaded[(name, typeof(T))] = asset;
            }
            return new AsyncOperationHandle<T>((T)asset);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    // Loads finish at once here, so a handle is born complete.
    public struct AsyncOperationHandle<TObject>
    {
        internal AsyncOperationHandle(TObject result) => Result = result;

        public TObject Result { get; }

        public TObject WaitForCompletion() => Result;

        // The operation is already complete, so a handler added is called at once, as Unity calls it for a finished load.
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => value?.Invoke(this);
            remove { }
        }
    }
}
