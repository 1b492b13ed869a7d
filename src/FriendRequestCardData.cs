using Think.Data.Models;

/// <summary>
/// A friend card marked as a request from that player; a tap opens the player's profile.
/// </summary>
public class FriendRequestCardData : FriendCardData
{
    public FriendRequestCardData(Friend friend) : base(friend)
    {
        TopRightCornerText = "<upper><language-string>CARD_FRIEND_REQUEST";
    }
}
