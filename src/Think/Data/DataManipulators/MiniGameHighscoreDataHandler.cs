using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;

namespace Think.Data.DataManipulators
{
    /// <summary>
    /// Keeps the weekly mini game highscores (all games, and one game's fetched on demand) and
    /// stores the current user's score when it beats the user's best of the week.
    /// </summary>
    public class MiniGameHighscoreDataHandler : BaseDataHandler<List<MiniGameHighscore>>
    {
        public MiniGameHighscoreDataHandler()
        {
            _localStorageKey = "saved_minigame_highscores";
            AutoUseNewData = true;
            DebugName = "MiniGameHighscores";

            Data = new List<MiniGameHighscore>();
        }

        public override void RefreshData()
        {
            AddTask(MiniGameHighScoreProxy.GetHighscores(), (success, result) =>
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
            Data = new List<MiniGameHighscore>();
        }

        /// <summary>
        /// Replaces this week's score of the same user and game only when the new one is higher,
        /// and then sends it to the server.
        /// </summary>
        public void AddOrUpdateHighScore(MiniGameHighscore highscore)
        {
            lock (_internalDataLock)
            {
                var old = Data.Find(x => x.MiniGameId == highscore.MiniGameId && x.UserId == highscore.UserId && x.CurrentWeek);
                if (old != null && old.Score >= highscore.Score)
                    return;

                Data.Remove(old);
                Data.Add(highscore);
                StorageManager.Save(_localStorageKey, Data);
            }

            AddTask(MiniGameHighScoreProxy.SetHighscore(highscore.MiniGameId, highscore.Score));
            SetDataUpdated();
        }

        /// <summary>
        /// Fetches one game's highscores and puts them in place of those held for that game.
        /// </summary>
        public void GetHighscoresForMinigame(Guid miniGameId, Action onCompleted)
        {
            AddTask(MiniGameHighScoreProxy.GetHighscores(miniGameId), (success, result) =>
            {
                OnMainThread(() =>
                {
                    if (success)
                    {
                        lock (_internalDataLock)
                        {
                            Data.RemoveAll(x => x.MiniGameId == miniGameId);
                            Data.AddRange(result);
                            StorageManager.Save(_localStorageKey, Data);
                        }
                        SetDataUpdated();
                    }

                    onCompleted();
                });
            });
        }
    }
}
