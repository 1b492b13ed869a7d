/*
 * Lists the current user's squad in a scroller, sorted by the numeric value of Position, and gives
 * each tile its Player. Show records an interest event when customization is not yet enabled.
 * PurchaseCustomizationClick flips the CanCustomizePlayers attribute and updates the local user
 * only when the save callback reports success.
 */
using Newtonsoft.Json;
using P31RestKit;
using System.Linq;
using Think.Data.Models;
using Think.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCustomizationPage : Page {

    public Text TitleHeader;
    public SimpleScroller PlayerScroller;
    public PageContentSlider contentslider;
    public GameObject PlayerTilePrefab;

    private void OnEnable() {
        base.OnEnable();
    }

    private void OnDisable() {
    }

    public void Show() {
        if (!UserManager.Instance.CurrentUser.CanCustomizePlayers) {
            AnalyticsLogger.IAPShowInterest("playercustomizationunlocknameandnumber");
        }
        var players = UserManager.Instance.CurrentUser.Squad.OrderBy(x => (int)x.Position).ToList();
        // The scroller's top distance is the slider's end point, truncated to an int.
        PlayerScroller.Initialize(SetElementContentAction, players, PlayerTilePrefab, false, (int)contentslider.ScrollerEndPoint, true);
        BackButton.Instance.OverrideBackButtonColor(Color.white);
        contentslider.Init();
        ContentLoaded();
    }

    public void SetElementContentAction(RectTransform rectTransform, object obj, int index) {
        rectTransform.GetComponent<PlayerDisplayTile>().Init(obj as Player);
    }

    public override void HidePage() {
        // While the application is quitting, base hiding is skipped.
        if (!AppStateManager.ApplicationIsQuitting) {
            base.HidePage();
        }
    }

    public void PurchaseCustomizationClick() {
        // This toggles the flag: an enabled user saves false and a disabled user saves true.
        var stateToSet = !UserManager.Instance.CurrentUser.CanCustomizePlayers;
        UserManager.Instance.SaveUserAttribute("CanCustomizePlayers", stateToSet, () => { }, (success) => {
            if (success)
                UserManager.Instance.CurrentUser.CanCustomizePlayers = stateToSet;
        });
    }
}
