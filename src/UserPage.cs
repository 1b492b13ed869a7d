using System.Threading.Tasks;
using Think.Data.Models;
using UnityEngine.UI;

/// <summary>
/// The profile page of a user: the current user's own page, a friend's as the Friend record holds
/// them, or another player's as the server has them.
/// </summary>
public class UserPage : Page
{
    /// <summary>
    /// Where the page opens; Last keeps it where the user last left it.
    /// </summary>
    public enum UserPageEntry
    {
        Last
    }

    public Text TeamName;
    public Text Status;
    public RawImage ProfileImage;
    public HelpConnectOverlay ConnectOverlay;

    public void Show(User user)
    {
        Header.text = user.FullName;
        TeamName.text = user.TeamName;
        Status.text = string.Empty;
        Singleton<ImageManager>.Instance.GetImageStaqndard(user.ImageUrlFull, ImageSetting.IsProfileImage, ProfileImage);
        ContentLoaded();
    }

    public void Show(Friend friend)
    {
        // A player who is no friend is shown as the server has them.
        if (friend.State == FriendState.STRANGER)
        {
            UserProxy.GetOtherUser(friend.FriendId).ContinueWith(t =>
            {
                if (t.Status == TaskStatus.RanToCompletion && t.Result != null)
                {
                    Show(t.Result);
                }
                else if (PageController.Instance.currentPage == this)
                {
                    NotificationManager.Instance.AddMessage(string.Empty, LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_NO_SERVER_ANSWER"));
                    PageController.Instance.BackFromCurrentPage();
                }
            });
            return;
        }
        Header.text = friend.FullName;
        TeamName.text = friend.TeamName;
        Status.text = friend.OnlineState();
        Singleton<ImageManager>.Instance.GetImageStaqndard(friend.ImageUrlFull, ImageSetting.IsProfileImage, ProfileImage);
        ContentLoaded();
    }

    /// <summary>
    /// The button on the user's own page that links the account to an email or Facebook.
    /// </summary>
    public void ConnectClick()
    {
        ConnectOverlay.gameObject.SetActive(true);
    }
}
