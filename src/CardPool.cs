using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lends cards their unique overlays by name: a free overlay of that name is reused, otherwise one
/// is made from the overlay prefab of that name.
/// </summary>
public class CardPool : Singleton<CardPool>
{
    public List<UniqueCardOverlay> OverlayPrefabs = new List<UniqueCardOverlay>();

    private readonly List<UniqueCardOverlay> _overlays = new List<UniqueCardOverlay>();

    /// <summary>
    /// Null when no overlay prefab has that name.
    /// </summary>
    public UniqueCardOverlay ActivateOverlayByName(string name, Transform parent)
    {
        var overlay = _overlays.FirstOrDefault(x => x.Name == name && !x.gameObject.activeSelf);
        if (overlay == null)
        {
            var prefab = OverlayPrefabs.FirstOrDefault(x => x.Name == name);
            if (prefab == null)
                return null;
            overlay = Instantiate(prefab, parent);
            _overlays.Add(overlay);
        }
        overlay.transform.SetParent(parent, false);
        overlay.gameObject.SetActive(true);
        return overlay;
    }

    public void DeactivateOverlay(UniqueCardOverlay overlay)
    {
        overlay.gameObject.SetActive(false);
        overlay.transform.SetParent(transform, false);
    }
}
