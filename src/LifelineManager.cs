using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;

/// <summary>
/// The lifelines of the game (from LifelineProxy, kept locally) and the draw of a new one for a
/// player, weighted by whether the player is ahead, level or behind in the current match.
/// </summary>
public class LifelineManager : DataManager<LifelineManager>
{
    VersionControlledDataList<Lifeline> _lifelineHandler;

    public List<Lifeline> Lifelines
    {
        get { return _lifelineHandler.Data; }
    }

    protected override void Awake()
    {
        _lifelineHandler = new VersionControlledDataList<Lifeline>("lifelines", typeof(Lifeline).Name, new LifelineProxy(), (a, b) => a.Id == b.Id, DataRefreshTimes.BASE);
        _lifelineHandler.AutoUseNewData = true;
        _dataHandlers.Add(_lifelineHandler);
        base.Awake();
    }

    public Lifeline GetLifeline(Guid lifelineId)
    {
        return Lifelines.FirstOrDefault(x => x.Id == lifelineId);
    }

    public Lifeline GetLifelineRandomForUser(Guid userId)
    {
        Match match = MatchManager.CurrentMatch;
        int own = match.HomeId == userId ? match.HomeGoals : match.AwayGoals;
        int other = match.HomeId == userId ? match.AwayGoals : match.HomeGoals;
        Func<Lifeline, int> weight = own > other ? (Func<Lifeline, int>)(x => x.ProbabilityAhead) : own == other ? (Func<Lifeline, int>)(x => x.ProbabilityEven) : x => x.ProbabilityBehind;

        List<Lifeline> active = Lifelines.Where(x => x.Active).ToList();
        int roll = UnityEngine.Random.Range(0, active.Sum(weight));
        foreach (Lifeline lifeline in active)
        {
            roll -= weight(lifeline);
            if (roll < 0)
            {
                return lifeline;
            }
        }
        return null;
    }
}
