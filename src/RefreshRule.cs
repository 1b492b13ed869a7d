using System;

/// <summary>
/// When a data handler refreshes: while the app runs, once Continuous has passed since the last
/// refresh; when the app comes back, once it was closed (or the data is) at least OnClosed old.
/// A zero interval turns that kind of refresh off.
/// </summary>
public class RefreshRule
{
    public TimeSpan Continuous;
    public TimeSpan OnClosed;

    public RefreshRule(TimeSpan continuous, TimeSpan onClosed)
    {
        Continuous = continuous;
        OnClosed = onClosed;
    }

    public bool UseRefreshContinuous
    {
        get { return Continuous > TimeSpan.Zero; }
    }

    public bool UseRefresOnClosed
    {
        get { return OnClosed > TimeSpan.Zero; }
    }

    // The handlers store their last refresh as UTC time.
    public bool ShouldRefreshContinuous(DateTime lastRefresh)
    {
        return UseRefreshContinuous && DateTime.UtcNow - lastRefresh >= Continuous;
    }

    public bool ShouldRefreshOnAppOpen(TimeSpan closedTime, DateTime lastRefresh)
    {
        return UseRefresOnClosed && (closedTime >= OnClosed || DateTime.UtcNow - lastRefresh >= OnClosed);
    }
}
