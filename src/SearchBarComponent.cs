using UnityEngine;

/// <summary>
/// The search bar at the top of a card list, shown while the list is at its top.
/// </summary>
public class SearchBarComponent : MonoBehaviour
{
    public GameObject SearchBar;

    public void SetSearchBar(bool show)
    {
        SearchBar.SetActive(show);
    }
}
