/// <summary>
/// Shows how much of a round's time has passed.
/// </summary>
public interface IMiniGameTimerUI
{
    /// <summary>
    /// 0 at the start of the round, 1 when the time is up.
    /// </summary>
    void SetNormalizedTime(float time);
}
