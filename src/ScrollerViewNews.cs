using System;

/// <summary>
/// The footer's news tab: fetches the news items and the user's news game progress, then sets up
/// the news wheel.
/// </summary>
public class ScrollerViewNews : BaseView
{
    public NewsWheelGame Wheel;

    public override void UpdateView(Guid? id = null)
    {
        bool itemsDone = false;
        bool userDataDone = false;
        Action whenBothDone = () =>
        {
            if (!itemsDone || !userDataDone)
                return;
            if (Singleton<NewsGameManager>.Instance.UserData != null)
                Wheel.Init();
            base.UpdateView(id);
        };

        Singleton<NewsItemManager>.Instance.RefreshData(success => { itemsDone = true; whenBothDone(); });
        Singleton<NewsGameManager>.Instance.RefreshData(success => { userDataDone = true; whenBothDone(); });
    }
}
