/// <summary>
/// Onboards a new user inside the views: on the home view, a user who follows no topic yet is
/// asked to pick topics first.
/// </summary>
public class OnboardingManager : Singleton<OnboardingManager>
{
    public void OnboardingView(Views view)
    {
        if (view == Views.ScrollerProfile && Singleton<TopicManager>.Instance.FollowedTopics.Count == 0)
            Singleton<PageController>.Instance.ShowPickTopicsPage(true, false);
    }
}
