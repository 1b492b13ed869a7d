/// <summary>
/// The kind of each page PageController opens, one value per page.
/// </summary>
public enum PageType
{
    Category,
    MiniGameEntry,
    PostMatch,
    MatchesPlayed,
    MatchReview,
    PlayerCustomization,
    KitsCustomization,
    User,
    Topic,
    PickTopics,
    ChallengeFriend,
    Division
}
