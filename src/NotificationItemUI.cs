/*
 * Renders one row of the notification list, which is either a section header or a notification
 * with a sender image, a time, a newness dot and up to two action buttons. Init picks the mode,
 * fills the texts and calls UpdateActions. UpdateActions sets up the buttons for each notification
 * type and parses the item's DataString into friendId or minigameId. For minigame types the clicks
 * stay inert (_hasAction false) until a MiniGameManager lookup returns the matching game. The
 * click handlers switch on the same item type and use those ids, and an accepted or rejected
 * friend request stores the result and reruns UpdateActions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Think.Common;
using Think.Data.Models;

public class NotificationItemUI : MonoBehaviour
{
    [Header("For standard notifications")]
    public GameObject NotificationContent;
    public Text Header;
    public Text Message;
    public Text TimeText;
    public RawImage ProfileImage;
    public SVGImporter.SVGImage OnlineDot;
    public GameObject ActionContent;
    public Button[] ActionButtons;
    public Text[] ActionTexts;
    public GameObject ActionTakenContent;
    public Text ActionTaken;

    [Header("For the headers recent and older")]
    public GameObject HeaderOnlyContent;
    public Text HeaderOnly;

    /// <summary>
    /// The notification last passed to Init; every click handler reads its Type, so Init must run
    /// before any click.
    /// </summary>
    private NotificationItem item;
    private Friend associatedFriend;

    private System.Guid minigameId;
    private System.Guid friendId;

    bool isHeaderOnly;
    bool isOlderHeader;
    bool isEmptyHeader;

    /// <summary>
    /// Gates the minigame click actions: true by default, and false for minigame types until a
    /// matching game is found.
    /// </summary>
    bool _hasAction;

    public void Init(NotificationItem _item, System.DateTime _lastReview, int _index)
    {
        item = _item;

        // A row is a section header only when its Id is Guid.Empty and its DataString equals one
        // of the three header markers; any other item is shown as a full notification.
        isHeaderOnly = (item.Id == System.Guid.Empty && (item.DataString == ScrollerViewNotifications.HEADERTYPE_OLDER || item.DataString == ScrollerViewNotifications.HEADERTYPE_RECENT || item.DataString == ScrollerViewNotifications.HEADERTYPE_EMPTY));
        isOlderHeader = (item.DataString == ScrollerViewNotifications.HEADERTYPE_OLDER);
        isEmptyHeader = (item.DataString == ScrollerViewNotifications.HEADERTYPE_EMPTY);
        HeaderOnlyContent.SetActive(isHeaderOnly);
        NotificationContent.SetActive(!isHeaderOnly);

        if (isHeaderOnly)
        {
            // The empty header shows blank text; otherwise the localised Older or Recent label is
            // chosen.
            if(isEmptyHeader)
            {
                HeaderOnly.text = string.Empty;
            }
            else
            {
                HeaderOnly.text = isOlderHeader ? Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_SCROLLER_OLDER").ToUpper() : Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_SCROLLER_RECENT").ToUpper();
            }
        }
        else
        {
            Header.text = item.Header.ToUpper();
            Message.text = item.Message;
            TimeText.text = Singleton<LanguageManager>.Instance.FormatTimeIntervalShort(item.TimeOfCreation);

            // The fetch runs only when ProfileImageUrl is non-blank but loads ProfileImageUrlFull;
            // when it is skipped the RawImage keeps its current texture, such as the placeholder
            // set in OnDisable.
            if (!item.ProfileImageUrl.IsNullOrWhiteSpace())
            {
                Singleton<ImageManager>.Instance.GetImageStaqndard(item.ProfileImageUrlFull, ImageSetting.IsProfileImage, ProfileImage);
            }
            // This is null when the sender is not in the friend list. ClickProfile guards against
            // that; the friend-request accept and reject handlers use friendId instead.
            associatedFriend = Singleton<FriendManager>.Instance.Friendsx.FirstOrDefault(x => x.FriendId == item.SenderId);
            // The dot shows when the notification was created after the last review time; both
            // times are converted to UTC so that local and UTC timestamps compare on the same
            // basis.
            OnlineDot.gameObject.SetActive(_item.TimeOfCreation.ToUniversalTime() > _lastReview.ToUniversalTime());

            // Cleared before UpdateActions so ids from an earlier Init do not carry over to a type
            // that does not set them.
            friendId = System.Guid.Empty;
            minigameId = System.Guid.Empty;

            UpdateActions();
        }
    }

    private void UpdateActions()
    {
        // Friend requests keep this true; each minigame type below sets it false.
        _hasAction = true;

        // Exactly one of the two containers is visible: the buttons while no action is recorded,
        // and the taken-action label after one is.
        ActionContent.SetActive(item.ActionTaken == NotificationItem.NotificationItemAction.None);
        ActionTakenContent.SetActive(item.ActionTaken != NotificationItem.NotificationItemAction.None);

        switch(item.Type)
        {
            case NotificationItem.NotificationItemType.FriendRequest:
                // UpdateActions runs again after a successful accept or reject, which swaps the
                // buttons for the taken-action label.
                friendId = new System.Guid(item.DataString);
                ActionTexts[0].text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_FRIEND_REQUEST_LEFT").ToUpper();
                ActionTexts[1].text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_FRIEND_REQUEST_RIGHT").ToUpper();

                if(item.ActionTaken == NotificationItem.NotificationItemAction.Accept){
                    ActionTaken.text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_FRIEND_REQUEST_ACCEPT").ToUpper();
                }
                else if(item.ActionTaken == NotificationItem.NotificationItemAction.Reject){
                    ActionTaken.text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_FRIEND_REQUEST_REJECT").ToUpper();

                }

                break;

            case NotificationItem.NotificationItemType.MinigameOutranked:
                // new Guid throws if DataString is not a valid GUID, so minigame notifications
                // need a GUID in DataString.
                minigameId = new System.Guid(item.DataString);
                ActionTexts[0].text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_MINIGAME_POKE_LEFT").ToUpper();
                ActionTexts[1].text = string.Empty;
                _hasAction = false;

                // The right label stays empty until the callback supplies the game title. The
                // callback applies a game only if its Id still matches the item's DataString, so a
                // result that arrives after Init has been called with another item is ignored.
                // This type also requires the row to be active in the hierarchy.
                Singleton<MiniGameManager>.Instance.GetMiniGame(minigameId, delegate (MiniGame game)
                {
                    if(game != null && game.Id == new System.Guid(item.DataString) && gameObject.activeInHierarchy)
                    {
                        string name = game != null ? game.Title : "Expired Game";
                        _hasAction = (game != null);

                        ActionTexts[1].text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_MINIGAME_POKE_RIGHT").Replace("{minigamename}", name).ToUpper();
                    }
                });

                break;

            case NotificationItem.NotificationItemType.MinigamePoke:
                minigameId = new System.Guid(item.DataString);
                ActionTexts[0].text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_MINIGAME_POKE_LEFT").ToUpper();
                ActionTexts[1].text = string.Empty;
                _hasAction = false;

                Singleton<MiniGameManager>.Instance.GetMiniGame(minigameId, delegate (MiniGame game)
                {
                    if (game != null && game.Id == new System.Guid(item.DataString))
                    {
                        string name = game != null ? game.Title : "Expired Game";
                        _hasAction = (game != null);

                        ActionTexts[1].text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_MINIGAME_POKE_RIGHT").Replace("{minigamename}", name).ToUpper();
                    }
                });
                break;

            // Default minigame notifications leave the left label empty and fill only the right
            // one once the game is found.
            case NotificationItem.NotificationItemType.MiniGameDefault:
                minigameId = new System.Guid(item.DataString);
                ActionTexts[0].text = string.Empty;
                ActionTexts[1].text = string.Empty;
                _hasAction = false;

				Singleton<MiniGameManager>.Instance.GetMiniGame(minigameId, delegate (MiniGame game)
				{
					if (game != null && game.Id == new System.Guid(item.DataString))
					{
						string name = game != null ? game.Title : "Expired Game";
						_hasAction = (game != null);

                        ActionTexts[1].text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_MINIGAME_POKE_RIGHT").Replace("{minigamename}", name).ToUpper();
					}
				});
				break;

			// Challenge notifications put the game title on the left label instead and leave the
			// right one empty.
			case NotificationItem.NotificationItemType.MiniGameChallenge:
				minigameId = new System.Guid(item.DataString);
				ActionTexts[0].text = string.Empty;
				ActionTexts[1].text = string.Empty;
				_hasAction = false;

				Singleton<MiniGameManager>.Instance.GetMiniGame(minigameId, delegate (MiniGame game)
				{
					if (game != null && game.Id == new System.Guid(item.DataString))
					{
						string name = game != null ? game.Title : "Expired Game";
						_hasAction = (game != null);

                        ActionTexts[0].text = Singleton<LanguageManager>.Instance.GetString("NOTIFICATION_ACTION_MINIGAME_POKE_RIGHT").Replace("{minigamename}", name).ToUpper();
					}
				});
                break;
        }
    }

    /// <summary>
    /// Resets the profile image to the placeholder so a disabled row does not keep a previous
    /// sender's picture; this is skipped while the application is quitting.
    /// </summary>
    private void OnDisable()
    {
        if (!AppStateManager.ApplicationIsQuitting)
        {
            ProfileImage.texture = Singleton<ImageManager>.Instance.placeholderTexture;
        }
    }

	public void ClickActionLeft()
    {
        // Ignores the click while the left button is not active in the hierarchy.
        if(!ActionButtons[0].gameObject.activeInHierarchy)return;

		switch (item.Type)
		{
			case NotificationItem.NotificationItemType.FriendRequest:
				// On a successful accept the item is marked Accept, saved through
				// NotificationItemManager and the row is redrawn; on failure nothing changes and
				// the buttons stay.
				Singleton<FriendManager>.Instance.AcceptFriendRequest(friendId, delegate (bool success)
				{
					if (success)
					{
						item.ActionTaken = NotificationItem.NotificationItemAction.Accept;
						Singleton<NotificationItemManager>.Instance.UpdateNotificationItem(item);
						UpdateActions();
					}
				});
				break;

			case NotificationItem.NotificationItemType.MinigameOutranked:
                // _hasAction is false until the game lookup in UpdateActions has succeeded, so
                // clicks before that do nothing.
                if(_hasAction)
                {
                    Singleton<PageController>.Instance.ShowMiniGameEntryPage(minigameId, true);
                }
				break;

			case NotificationItem.NotificationItemType.MinigamePoke:
                if (_hasAction)
                {
                    Singleton<PageController>.Instance.ShowMiniGameEntryPage(minigameId, true);
                }
				break;


            case NotificationItem.NotificationItemType.MiniGameChallenge:
                if(_hasAction)
                {
                    // Completed challenges for this game are cleared and challenge data refreshed
                    // before the entry page opens.
                    Singleton<MiniGameChallengeManager>.Instance.ClearCompletedChallengesForMiniGame(minigameId);
                    Singleton<MiniGameChallengeManager>.Instance.RefreshData();
                    Singleton<PageController>.Instance.ShowMiniGameEntryPage(minigameId, false);
                }
				break;
		}
	}

	public void ClickActionRight()
	{
		// Same gating as the left handler, applied to the second button.
		if (!ActionButtons[1].gameObject.activeInHierarchy) return;

		switch (item.Type)
		{
			case NotificationItem.NotificationItemType.FriendRequest:
                // Mirrors the accept path in ClickActionLeft but records Reject instead.
                Singleton<FriendManager>.Instance.RejectFriendRequest(friendId, delegate (bool success)
                {
                    if (success)
                    {
                        item.ActionTaken = NotificationItem.NotificationItemAction.Reject;
                        Singleton<NotificationItemManager>.Instance.UpdateNotificationItem(item);
                        UpdateActions();
                    }
                });
				break;

			// The minigame types open the entry page with false here, whereas the left button
			// passes true for outranked and poke notifications.
			case NotificationItem.NotificationItemType.MinigameOutranked:
				if (_hasAction)
				{
					Singleton<PageController>.Instance.ShowMiniGameEntryPage(minigameId, false);
				}
				break;

			case NotificationItem.NotificationItemType.MinigamePoke:
                if (_hasAction)
                {
                    Singleton<PageController>.Instance.ShowMiniGameEntryPage(minigameId, false);
                }
				break;

			case NotificationItem.NotificationItemType.MiniGameDefault:
				if (_hasAction)
				{
					Singleton<PageController>.Instance.ShowMiniGameEntryPage(minigameId, false);
				}
				break;
		}
    }

    public void ClickProfile()
    {
        if(associatedFriend != null)
        {
            Singleton<PageController>.Instance.ShowProfilePage(associatedFriend);
        }
    }

    /// <summary>
    /// Only challenge notifications react to a background tap, doing the same as their left button;
    /// every other type ignores it.
    /// </summary>
    public void BackgroundClick()
    {
        switch (item.Type)
        {
            case NotificationItem.NotificationItemType.MiniGameChallenge:
                if(_hasAction)
                {
                    Singleton<MiniGameChallengeManager>.Instance.ClearCompletedChallengesForMiniGame(minigameId);
                    Singleton<MiniGameChallengeManager>.Instance.RefreshData();
                    Singleton<PageController>.Instance.ShowMiniGameEntryPage(minigameId, false);
                }
            break;
        }
    }
}
