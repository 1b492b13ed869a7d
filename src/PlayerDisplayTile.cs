using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the squad list: the player's number, name and position.
/// </summary>
public class PlayerDisplayTile : MonoBehaviour
{
    public Text NumberText;
    public Text NameText;
    public Text PositionText;

    public void Init(Player player)
    {
        NumberText.text = player.Squadnumber.ToString();
        NameText.text = player.DisplayName;
        PositionText.text = player.Position.ToString();
    }
}
