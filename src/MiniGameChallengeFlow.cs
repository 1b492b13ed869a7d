/*
 * Lets the player pick friends to challenge, or reply to, after a game. Begin styles the header
 * and close button and resets the send guard. FadeInStarted stores the game and context, empties
 * the scroller, and asks the challenge manager for this game's challenges, building one selectable
 * entry per friend. The scroller then shows those entries under headings: incoming challenges
 * (preselected), recent contacts, and all friends by name, so one friend can appear up to three
 * times sharing a single entry object. SendClick logs counts, replies to or creates a challenge
 * for each selected entry using the context's score, and ends the flow once.
 */
using UnityEngine;
using Think.Data.Models;
using System.Collections.Generic;
using System.Linq;
using System;

public class MiniGameChallengeFlow : MonoBehaviour, IMiniGameFlowComponent
{
    /// <summary>
    /// Holds one entry per friend and no heading rows; SendClick reads only this list, so headings
    /// are never sent.
    /// </summary>
    private List<MiniGameChallengeSelectorObject> _currentDisplayObjects = new List<MiniGameChallengeSelectorObject>();
    public SimpleScroller Scroller;

    public GameObject ChallengeSelectorPrefab;

    private MiniGame _game;
    private MiniGameContext _context;

    private Action<bool> _endAction;

    public RectTransform MainTransform
    {
        get
        {
            return transform as RectTransform;
        }
    }

    public void PreloadResources(MiniGame game, MiniGameContext context)
    {

    }

    public bool ShoulShowFlow(MiniGame game, MiniGameContext context)
    {
        return true;
    }

    public void Begin(MiniGame game, MiniGameContext context, Action<bool> endAction)
    {
        // With a simple header the controller's header shows the title and the internal header is
        // hidden again; otherwise the internal header stays visible.
        MiniGameSimpleHeader header = context.Controller.Header as MiniGameSimpleHeader;
        InternalHeaderObject.SetActive(true);
        if (header != null)
        {
            header.HeaderText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_CHALLENGE_HEADER").ToUpper();
            header.HeaderText.color = ColorManager.ParseHex("#424242FF");
            InternalHeaderObject.SetActive(false);
        }

        MiniGameStandardHeader sHeader = context.Controller.Header as MiniGameStandardHeader;
        if (sHeader != null)
            sHeader.Hide();

        context.Controller.CloseButton.CloseImageSVG.color = ColorManager.ParseHex("#424242FF");

        _endAction = endAction;

        // Cleared here so SendClick can send once per run of this flow.
        _didSend = false;
    }

    public GameObject InternalHeaderObject;

    public void FadeInStarted(MiniGame game, MiniGameContext context)
    {
        InternalHeaderObject.SetActive(false);
        _context = context;
        _game = game;
        // Starts the scroller and the send list empty so nothing stale shows or is sent while
        // challenges load.
        _currentDisplayObjects = new List<MiniGameChallengeSelectorObject>();
        Scroller.Initialize(SetChallengeElementAction, new List<MiniGameChallengeSelectorObject>(), ChallengeSelectorPrefab, false, 0, true);
        // The list is only filled in when the manager's callback runs; until then the scroller
        // stays empty.
        Singleton<MiniGameChallengeManager>.Instance.GetAllChallengesForMiniGame(game.Id, delegate(List<MiniGameChallenge> allChallenges) {
            var friends = FriendManager.Instance.Friendsx;
            List<MiniGameChallengeSelectorObject> _allElements = new List<MiniGameChallengeSelectorObject>();
            List<MiniGameChallenge> notPlayedChallenges = allChallenges.FindAll(x => !x.IsCompleted);
            foreach (var friend in friends)
            {
                var entry = new MiniGameChallengeSelectorObject();
                entry.Friend = friend;
                // True when another friend has the same full name, e.g. two friends both named the
                // same get true on each entry.
                entry.UseUserHandleAswell = friends.Exists(x => x.FriendId != friend.FriendId && x.FullName == friend.FullName);

                // Takes the first uncompleted challenge in which this friend is either the
                // challenger or the receiver.
                var challenge = notPlayedChallenges.Find(x => x.ChallengerId == friend.FriendId || x.ReceiverId == friend.FriendId);

                if (challenge != null)
                {
                    // A challenge from the friend is preselected and attached, so sending replies
                    // to it; a challenge sent to the friend only shows a status, and selecting
                    // that entry later creates a new challenge since none is attached.
                    if (challenge.ChallengerId == friend.FriendId)
                    {
                        entry.ToggleSelected(true);
                        entry.Challenge = challenge;
                    }
                    else
                        entry.StatusText = Singleton<LanguageManager>.Instance.GetString("MINIGAME_CHALLENGE_STATUS_AWAITINGREPLY");
                }
                _allElements.Add(entry);
            }
            List<MiniGameChallengeSelectorObject> nameSortedList = new List<MiniGameChallengeSelectorObject>();
            List<MiniGameChallengeSelectorObject> unsorted = new List<MiniGameChallengeSelectorObject>();

            // At this point the only selected entries are those with an incoming challenge, so
            // this section lists exactly those.
            foreach (var e in _allElements.FindAll(x => x.IsSelected))
            {
                unsorted.Add(e);
            }
            unsorted = unsorted.OrderBy(x => x.Friend.FullName).ToList();

            if (unsorted.Count > 0)
            {
                nameSortedList.Add(new MiniGameChallengeSelectorObject() { Header = Singleton<LanguageManager>.Instance.GetString("__CHALLENGES").ToUpper() });
                nameSortedList.AddRange(unsorted);
            }

            List<MiniGameChallengeSelectorObject> recentsSortedList = new List<MiniGameChallengeSelectorObject>();
            // Keeps the order of RecentInteractions and skips ids that match no current friend.
            foreach (var id in Singleton<MiniGameChallengeManager>.Instance.RecentInteractions)
            {
                var found = _allElements.Find(x => x.Friend.FriendId == id);
                if (found != null)
                    recentsSortedList.Add(found);
            }
            if (recentsSortedList.Count > 0)
            {
                nameSortedList.Add(new MiniGameChallengeSelectorObject() { Header = Singleton<LanguageManager>.Instance.GetString("__RECENTS").ToUpper() });
                nameSortedList.AddRange(recentsSortedList);
            }

            // The friends heading is always added, even when there are no friends.
            nameSortedList.Add(new MiniGameChallengeSelectorObject() { Header = Singleton<LanguageManager>.Instance.GetString("__FRIENDS").ToUpper() });

            nameSortedList.AddRange(_allElements.OrderBy(x => x.Friend.FullName));
            // The send list is the per-friend list, not the display list with headings and
            // repeats, so a friend is sent at most once.
            _currentDisplayObjects = _allElements;
            Scroller.Initialize(SetChallengeElementAction, nameSortedList, ChallengeSelectorPrefab, false, 0, true);
        });
    }

    /// <summary>
    /// Called by the scroller for each row, heading rows included.
    /// </summary>
    public void SetChallengeElementAction(RectTransform rectTransform, object obj, int index)
    {
        var _challengeObj = obj as MiniGameChallengeSelectorObject;
        rectTransform.GetComponent<MiniGameChallengeSelectorElement>().Init(_challengeObj);
    }

    public void FadeOutEnded(MiniGame game, MiniGameContext context)
    {

    }

    public void ResetAll()
    {

    }

    private bool _didSend = false;

    /// <summary>
    /// The guard blocks a second send in the same run; only Begin clears it.
    /// </summary>
    public void SendClick()
    {
        if (!_didSend)
        {
            // New challenges are selected entries without a challenge; replies are selected
            // entries with one.
            Think.Analytics.AnalyticsLogger.LogMiniGameChallenge(_game.Id, this._currentDisplayObjects.FindAll(x => x.IsSelected && x.Challenge == null).Count);
            Think.Analytics.AnalyticsLogger.LogMiniGameChallengeReply(_game.Id, this._currentDisplayObjects.FindAll(x => x.IsSelected && x.Challenge != null).Count);
            foreach (var obj in _currentDisplayObjects.FindAll(x => x.IsSelected))
            {
                if (obj.Challenge != null)
                {
                    // Uses the context's GameScore, which is -1 unless SetFinalScoreForGame was
                    // called first.
                    Singleton<MiniGameChallengeManager>.Instance.ReplyToChallenge(obj.Challenge, _context.GameScore);
                }
                else
                {
                    Singleton<MiniGameChallengeManager>.Instance.NewChallenge(_game, obj.Friend.FriendId, _context.GameScore);
                }
            }
            
            _didSend = true;
            _endAction.Invoke(true);
        }
    }
}
