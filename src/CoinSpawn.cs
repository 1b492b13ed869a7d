using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin counter of the post-match page: while it animates it shows the count it is given,
/// until the owner marks the count-up done.
/// </summary>
public class CoinSpawn : MonoBehaviour
{
    public Text CoinText;
    public bool DoneUpdatingShit;

    bool _animating;

    public void Reset()
    {
        _animating = false;
        DoneUpdatingShit = false;
        CoinText.text = "0";
    }

    public void StartAnimating()
    {
        _animating = true;
    }

    public void SetTarget(int coins)
    {
        if (_animating && !DoneUpdatingShit)
        {
            CoinText.text = coins.ToString();
        }
    }
}
