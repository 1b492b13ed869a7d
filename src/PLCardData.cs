using System;

/// <summary>
/// The home feed's card for the Premier League mini game of the home feed list.
/// </summary>
public class PLCardData : MiniGameCardData
{
    public PLCardData(Guid miniGameId)
        : base(MiniGameManager.Instance.HomeFeedList.Find(x => x.Id == miniGameId), true, string.Empty)
    {
    }
}
