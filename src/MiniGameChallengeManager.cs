/*
 * Tracks mini-game challenges for the current user by wrapping a MiniGameChallengeDataHandler that
 * is registered with the base DataManager. Each DataReady or DataUpdated from the handler raises
 * ActiveChallengesUpdated and then scans the challenges this user received. Any with a
 * ChallengeDate newer than the persisted newest date move that date forward, save it and set
 * HasNewChallenges, which UseHasNewChallengesChanged clears. Creating or replying to a challenge
 * records the other user in a persisted recent-interaction list, which is pruned to seven days on
 * load and exposed oldest first through RecentInteractions. Reset clears both persisted values.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Think.Data;
using Think.Data.Models;
using Think.Data.DataManipulators;

public class MiniGameChallengeManager : DataManager<MiniGameChallengeManager>
{
    public static event Action ActiveChallengesUpdated;

    /// <summary>
    /// Awake replaces this with a fresh instance, so the handler that is registered and subscribed
    /// is the one created there.
    /// </summary>
    private MiniGameChallengeDataHandler _handler = new MiniGameChallengeDataHandler();
    
    /// <summary>
    /// Set to true when a newer received challenge is found, and set back to false only by
    /// UseHasNewChallengesChanged.
    /// </summary>
    public bool HasNewChallenges;
    public static event Action<bool> HasNewChallengesChanged;

    /// <summary>
    /// Latest ChallengeDate seen among received challenges, persisted so that challenges already
    /// seen in an earlier session are not reported as new again.
    /// </summary>
    private DateTime _newestRecievedChallengeDate = DateTime.MinValue;

    private bool _didStartupCheck;
    public List<Guid> RecentInteractions = new List<Guid>();
    /// <summary>
    /// Holds one entry per user id, because AddToRecent removes any earlier entry, paired with the
    /// UTC time of the latest interaction.
    /// </summary>
    private List<KeyValuePair<Guid, DateTime>> _recentInteractionsDictionary = new List<KeyValuePair<Guid, DateTime>>();

    private void Awake()
    {
        _newestRecievedChallengeDate = StorageManager.Load<DateTime>("newest_recieved_minigame_challenge_date");
        if (_newestRecievedChallengeDate == default(DateTime))
            _newestRecievedChallengeDate = DateTime.MinValue;

        _handler = new MiniGameChallengeDataHandler();
        
        _dataHandlers.Add(_handler);

        _handler.DataReady += OnDataUpdated;
        _handler.DataUpdated += OnDataUpdated;

        // Covers data that arrived before login; CheckForNewChallenges drops this subscription
        // after its first run with a known user.
        UserManager.UserUpdated += CheckForNewChallenges;

        LoadRecent();

        base.Awake();
    }

    private void AddToRecent(Guid id)
    {
        // Removing the old entry keeps ids unique and moves the id to the newest position with a
        // fresh timestamp.
        if (_recentInteractionsDictionary.Exists(x => x.Key == id))
        {
            var old = _recentInteractionsDictionary.Find(x => x.Key == id);
            _recentInteractionsDictionary.Remove(old);
        }
        
        _recentInteractionsDictionary.Add(new KeyValuePair<Guid, DateTime>(id, DateTime.UtcNow));
        StorageManager.Save("recent_challenge_interaction", _recentInteractionsDictionary);

        SetRecentList();
    }
    
    private void LoadRecent()
    {
        _recentInteractionsDictionary = StorageManager.Load<List<KeyValuePair<Guid, DateTime>>>("recent_challenge_interaction");

        if (_recentInteractionsDictionary == null)
            _recentInteractionsDictionary = new List<KeyValuePair<Guid, DateTime>>();

        // Drops interactions older than seven days, so an entry from eight days ago is removed,
        // and the pruned list is written back to storage.
        _recentInteractionsDictionary = _recentInteractionsDictionary.FindAll(x=>x.Value.ToUniversalTime() > DateTime.UtcNow.AddDays(-7));
        StorageManager.Save("recent_challenge_interaction", _recentInteractionsDictionary);

        SetRecentList();
    }
    
    private void SetRecentList()
    {
        // Sorted ascending by time, so the most recent interaction is the last id.
        RecentInteractions = _recentInteractionsDictionary.OrderBy(x => x.Value).Select(x => x.Key).ToList();
    }

    private void OnDataUpdated()
    {
        if (ActiveChallengesUpdated != null)
            ActiveChallengesUpdated();

        CheckForNewChallenges();
    }

    private void CheckForNewChallenges()
    {
        // The manager might get the signal when the current user is updated before the login is complete
        if (UserManager.Instance.CurrentUser == null)
            return;

        // After the first run with a logged-in user, later checks come only from handler data
        // events.
        if (_didStartupCheck == false)
        {
            UserManager.UserUpdated -= CheckForNewChallenges;
            _didStartupCheck = true;
        }
        
        bool doUpdate = false;
        // Only challenges received by the current user are counted; challenges the user sent are
        // ignored.
        var myChallenges = _handler.Data.FindAll(x => x.ReceiverId == UserManager.Instance.CurrentUser.Id);
        foreach (var item in myChallenges)
        {
            // Each date is compared in UTC against the running newest date. With a stored 10:00
            // and challenges at 11:00 and 09:00, the date becomes 11:00 and doUpdate turns true.
            if (item.ChallengeDate.ToUniversalTime() > _newestRecievedChallengeDate.ToUniversalTime())
            {
                _newestRecievedChallengeDate = item.ChallengeDate;
                doUpdate = true;
            }
        }

        if (doUpdate == true)
        {
            // Saved only when the date moved forward; the event fires with true even if the flag
            // was already true.
            StorageManager.Save("newest_recieved_minigame_challenge_date", _newestRecievedChallengeDate);
            HasNewChallenges = true;

            if (HasNewChallengesChanged != null)
                HasNewChallengesChanged(HasNewChallenges);
        }
    }

    /// <summary>
    /// The stored newest date is kept, so the challenges already seen do not raise the flag again.
    /// </summary>
    public void UseHasNewChallengesChanged()
    {
        HasNewChallenges = false;

        if (HasNewChallengesChanged != null)
            HasNewChallengesChanged(HasNewChallenges);
    }

    /// <summary>
    /// Expects a logged-in CurrentUser, copies the mini-game's expiration date and stamps
    /// ChallengeDate in UTC.
    /// </summary>
    public MiniGameChallenge NewChallenge(MiniGame miniGame, Guid receiverId, int score)
    {
        var challenge = new MiniGameChallenge();

        challenge.ChallengerId = UserManager.Instance.CurrentUser.Id;
        challenge.ReceiverId = receiverId;
        challenge.ChallengerScore = score;
        challenge.MiniGameId = miniGame.Id;
        challenge.ExpirationDate = miniGame.ExpirationDate;
        challenge.ChallengeDate = DateTime.UtcNow;
        
        _handler.NewChallenge(challenge);

        AddToRecent(receiverId);

        return challenge;
    }

    public MiniGameChallenge ReplyToChallenge(MiniGameChallenge challenge, int score)
    {
        // Only the receiver may reply. Any other caller gets null, and the challenge is left
        // unchanged.
        if (challenge.ReceiverId == UserManager.Instance.CurrentUser.Id)
        {
            challenge.ReceiverScore = score;
            challenge.CompletionDate = DateTime.UtcNow;

            _handler.ReplyChallenge(challenge);

            AddToRecent(challenge.ChallengerId);
            return challenge;
        }
        
        return null;
    }

    public void GetAllChallengesForMiniGame(Guid miniGameId, Action<List<MiniGameChallenge>> retAction)
    {
        // The result lists this game's challenges from the handler's data first and then the
        // challenges passed to the callback, with each part ordered newest first.
        _handler.GetCompletedChallengesForMiniGame(miniGameId, challenges =>
        {
            List<MiniGameChallenge> ret = new List<MiniGameChallenge>();
            ret.AddRange(_handler.Data.FindAll(x => x.MiniGameId == miniGameId).OrderByDescending(x => x.ChallengeDate));
            ret.AddRange(challenges.OrderByDescending(x => x.ChallengeDate));
            retAction(ret);
        }, false);
    }

    public void ClearCompletedChallengesForMiniGame(Guid miniGameId)
    {
        _handler.ClearCompletedChallengesForMiniGame(miniGameId);
    }
    
    public List<MiniGameChallenge> AllActiveChallenges
    {
        // Returns a new list holding the same challenge objects, so adding or removing items does
        // not touch the handler's list.
        get { return new List<MiniGameChallenge>(_handler.Data); }   
    } 

    public void GetMiniGamesForUnrespondedActiveChallenges(Action<List<MiniGame>> returnAction)
    {
        var challenges = _handler.Data.FindAll(x => x.ReceiverId == UserManager.Instance.CurrentUser.Id);
        // An id appears once per received challenge, so it can repeat when several challenges
        // share a mini-game.
        var minigameIds = challenges.Select(x => x.MiniGameId).ToList();
        
        MiniGameManager.Instance.GetMiniGames(minigameIds, (ret) =>
        {
            returnAction(ret);
        });
    }

    public override void Reset()
    {
        // After this, every received challenge counts as new on the next check; HasNewChallenges
        // itself is not changed here.
        _newestRecievedChallengeDate = DateTime.MinValue;
        StorageManager.Save("newest_recieved_minigame_challenge_date", _newestRecievedChallengeDate);
     
        _recentInteractionsDictionary = new List<KeyValuePair<Guid, DateTime>>();
        StorageManager.Save("recent_challenge_interaction", _recentInteractionsDictionary);

        RecentInteractions = new List<Guid>();
        
        base.Reset();
    }
}
