// Stand-in for the game's legacy resource loader: assets by their old Resources path, loaded through Addressables.
using UnityEngine.AddressableAssets;

public static class LegacyResourcesAPI
{
    public static T Load<T>(string path) where T : UnityEngine.Object => Addressables.LoadAssetAsync<T>(path).WaitForCompletion();
}
