// Stand-in for UnityEngine's Resources: the assets the host registered with Engine.RegisterResource.
namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out var asset) ? asset : null;

        public static T Load<T>(string path) where T : Object
        {
            var asset = Load(path);
            if (asset is T found)
            {
                return found;
            }
            return asset is GameObject go ? go.GetComponent<T>() : null;
        }

        /// <summary>
        /// Frees nothing and returns an operation that is already done, unlike Unity.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
    }
}
