using Think.Data.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One player on the court, placed by its position and labelled with its number and name (marked
/// while it has the ball). A finger dragged over it reaches the court's PlayerDrag, which makes it
/// the drag's target.
/// </summary>
public class PlayerController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Text NameText;
    public Player Player { get; private set; }

    public void Init(Player player, Vector3 courtPosition)
    {
        Player = player;
        transform.localPosition = courtPosition;
        SetHasBall(false);
    }

    public void SetHasBall(bool hasBall)
    {
        NameText.text = (hasBall ? "(o) " : string.Empty) + Player.Squadnumber + " " + Player.DisplayName;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Singleton<GameCourtManager>.Instance.MyPlayerDrag.PointerEnter(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Singleton<GameCourtManager>.Instance.MyPlayerDrag.PointerExit(this);
    }
}
