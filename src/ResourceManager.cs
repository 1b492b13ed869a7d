using UnityEngine;

/// <summary>
/// Frees loaded assets that nothing uses any more (e.g. after a large background image arrived).
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
    public void ClearUnusedResources()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
