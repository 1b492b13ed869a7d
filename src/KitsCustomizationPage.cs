using UnityEngine.UI;

/// <summary>
/// The kits page of the customization footer: the user's home and away kits as the User holds them.
/// </summary>
public class KitsCustomizationPage : Page
{
    public Text HomeShirt;
    public Text HomeShorts;
    public Text AwayShirt;
    public Text AwayShorts;

    public void Show()
    {
        var user = Singleton<UserManager>.Instance.CurrentUser;
        HomeShirt.text = user.ShirtHome;
        HomeShorts.text = user.ShortsHome;
        AwayShirt.text = user.ShirtAway;
        AwayShorts.text = user.ShortsAway;
        ContentLoaded();
    }
}
