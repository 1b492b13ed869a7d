using UnityEngine;

/// <summary>
/// A card's favourite star: shows whether the card is a favourite.
/// </summary>
public class FavoriteButton : MonoBehaviour
{
    public GameObject FavoriteOn;
    public GameObject FavoriteOff;

    public void SetState(bool isFavorite)
    {
        FavoriteOn.SetActive(isFavorite);
        FavoriteOff.SetActive(!isFavorite);
    }

    public void Favorite()
    {
        SetState(true);
    }

    public void UnFavorite()
    {
        SetState(false);
    }
}
