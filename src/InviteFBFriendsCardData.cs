/// <summary>
/// Invites the user to connect Facebook to find friends; a tap signs in to Facebook and adds the
/// Facebook friends who play.
/// </summary>
public class InviteFBFriendsCardData : CardData
{
    public InviteFBFriendsCardData(string querry)
    {
        Header = "<upper><language-string>CARD_INVITE_FB_FRIENDS_HEADER";
        Content = "<language-string>CARD_INVITE_FB_FRIENDS_CONTENT";
        AdjustedHeight = 128;
        Height = 128;
        CanFavorite = false;
        CanExpand = false;
    }

    public override void OnTap()
    {
        FacebookConnectionManager.Instance.LogIn(error =>
        {
            if (string.IsNullOrEmpty(error))
                FriendManager.Instance.ConnectFacebookFriends();
        });
    }
}
