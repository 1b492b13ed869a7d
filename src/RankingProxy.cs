/// <summary>
/// Holds no state and makes no calls; its only member is an empty constructor.
/// </summary>
public class RankingProxy
{
    public RankingProxy()
    {
    }
}
