using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;

namespace Think.Data.DataManipulators
{
    /// <summary>
    /// Keeps the current user's open mini game challenges (sent and received), sends new challenges
    /// and replies, and keeps each game's completed challenges once fetched until they are cleared.
    /// </summary>
    public class MiniGameChallengeDataHandler : BaseDataHandler<List<MiniGameChallenge>>
    {
        private Dictionary<Guid, List<MiniGameChallenge>> _completedChallenges = new Dictionary<Guid, List<MiniGameChallenge>>();

        public MiniGameChallengeDataHandler()
        {
            _localStorageKey = "saved_minigame_challenges";
            AutoUseNewData = true;
            DebugName = "MiniGameChallenges";

            Data = new List<MiniGameChallenge>();
        }

        public override void RefreshData()
        {
            AddTask(MiniGameChallengesProxy.GetIncompletedChallengesForUser(), (success, result) =>
            {
                if (success)
                {
                    OnMainThread(() =>
                    {
                        lock (_internalDataLock)
                        {
                            _newData = result.ToList();
                            StorageManager.Save(_localStorageKey, _newData);
                            SetNewDataAvailable();
                            SetLastTimeRefreshed();
                        }
                    });
                }
            });
        }

        public override void TryLoadAndUseLocalData()
        {
            LoadAndUseLocalData(_localStorageKey);
        }

        public override void Reset()
        {
            base.Reset();
            Data = new List<MiniGameChallenge>();
            _completedChallenges.Clear();
        }

        public void NewChallenge(MiniGameChallenge challenge)
        {
            lock (_internalDataLock)
            {
                Data.Add(challenge);
                StorageManager.Save(_localStorageKey, Data);
            }

            AddTask(MiniGameChallengesProxy.Challenge(challenge));
            SetDataUpdated();
        }

        /// <summary>
        /// A replied challenge is completed: it leaves the open ones, and its game's completed
        /// challenges are fetched again when next asked for.
        /// </summary>
        public void ReplyChallenge(MiniGameChallenge challenge)
        {
            lock (_internalDataLock)
            {
                Data.RemoveAll(x => x.MiniGameId == challenge.MiniGameId && x.ChallengerId == challenge.ChallengerId && x.ReceiverId == challenge.ReceiverId);
                StorageManager.Save(_localStorageKey, Data);
            }
            _completedChallenges.Remove(challenge.MiniGameId);

            AddTask(MiniGameChallengesProxy.ChallengeResponse(challenge));
            SetDataUpdated();
        }

        /// <summary>
        /// Calls back with the game's completed challenges: those held, unless none are held or
        /// forceRefresh is set, in which case they are fetched (an empty list when that fails).
        /// </summary>
        public void GetCompletedChallengesForMiniGame(Guid miniGameId, Action<List<MiniGameChallenge>> returnAction, bool forceRefresh)
        {
            if (!forceRefresh && _completedChallenges.ContainsKey(miniGameId))
            {
                returnAction(_completedChallenges[miniGameId]);
                return;
            }

            AddTask(MiniGameChallengesProxy.GetUserCompletedChallengesForMiniGame(miniGameId), (success, result) =>
            {
                OnMainThread(() =>
                {
                    if (success)
                        _completedChallenges[miniGameId] = result;
                    returnAction(success ? result : new List<MiniGameChallenge>());
                });
            });
        }

        public void ClearCompletedChallengesForMiniGame(Guid miniGameId)
        {
            _completedChallenges.Remove(miniGameId);
        }
    }
}
