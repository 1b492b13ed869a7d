using System;

/// <summary>
/// The home feed's card for the Velravel mini game of the home feed list.
/// </summary>
public class VelravelCardData : MiniGameCardData
{
    public VelravelCardData(Guid miniGameId)
        : base(MiniGameManager.Instance.HomeFeedList.Find(x => x.Id == miniGameId), true, string.Empty)
    {
    }
}
