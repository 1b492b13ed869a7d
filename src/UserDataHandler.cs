/*
 * Owns the current user record: it loads it from storage, refreshes it from the server and reacts
 * to server events for season, economy, squad, single players and team name. Whole-user fetches go
 * through _newData and SetNewDataAvailable. Partial updates instead patch Data directly on the
 * main thread, save it under the same key and call SetDataUpdated. The save methods send attribute
 * changes to the server and, on success, replace Data with the returned user while carrying over
 * Email, FacebookConnect and Statistics. Changing the team name also triggers reauthentication,
 * then a SignalR reconnect once login completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Think.Data.Models;
using UnityEngine;

public class UserDataHandler : BaseDataHandler<User>
{
    public UserDataHandler()
    {
        AutoUseNewData = true;

        _localStorageKey = "current_user";
        DataRefreshRule = DataRefreshTimes.USER;

        // Only events for the user id currently held trigger a full reload. The check reads
        // Data.Id, so Data must be set before this event fires.
        UserProxy.CurrentUserUpdated += (id) =>
        {
            if (Data.Id == id)
            {
                UpdateUser();
            }
        };

        UserProxy.UpdateSeason += UpdateSeason;
        UserProxy.UpdateEconomy += UpdateEconomy;
        UserProxy.PlayerUpdated += UpdatePlayer;
        UserProxy.SquadUpdated += UpdateSquad;
        UserProxy.TeamNameChanged += OnTeamNameChanged;
    }

    public void OnSignalRConnected()
    {

    }

    public override void RefreshData()
    {
        // The cached user is applied first when nothing is ready, so data is available before the
        // server replies.
        if (!IsDataReady)
            LoadAndUseLocalData(_localStorageKey);

        UpdateUser();
    }

    void UpdateUser(string input = "")
    {
        var cts = new CancellationTokenSource();

        AddTask(UserProxy.GetUser(), (success, result) =>
        {
            if (success)
            {
                // Only the _newData assignment is locked. Saving and flagging then run on the
                // callback's thread, not marshalled to the main thread.
                lock (_internalDataLock)
                {
                    _newData = result;
                }
                StorageManager.Save(_localStorageKey, _newData);
                SetNewDataAvailable();
                SetLastTimeRefreshed();
            }
        });
    }

    void UpdateSeason(string input)
    {
        AddTask(UserProxy.GetSeason(), (success, result) =>
        {
            if (success)
            {
                OnMainThread(() =>
                {
                    // A partial update is dropped while no user is loaded, since there is no
                    // record to patch.
                    if (Data != null)
                    {
                        Data.CurrentSeason = result;
                        StorageManager.Save(_localStorageKey, Data);
                        SetDataUpdated();
                    }
                });
            }
        });
    }

    void UpdateEconomy(string input)
    {
        AddTask(UserProxy.GetEconomy(), (success, result) =>
        {
            if (success)
            {
                OnMainThread(() =>
                {
                    if (Data != null)
                    {
                        Data.Economy = result;
                        StorageManager.Save(_localStorageKey, Data);
                        SetDataUpdated();
                    }
                });
            }
        });
    }

    void UpdatePlayer(Guid playerId)
    {
        // Requires Data and Data.Squad to be set; a player is fetched only if already in the
        // squad.
        if (Data.Squad.Exists(x => x.Id == playerId))
        {
            AddTask(UserProxy.GetPlayer(playerId), (success, result) =>
            {
                if (success)
                {
                    SetPlayerUpdate(result);
                }
            });
        }
    }

    /// <summary>
    /// Swaps the squad entry with the same Id and moves it to the end. A player not found in the
    /// squad is ignored, so this path never grows the squad.
    /// </summary>
    void SetPlayerUpdate(Player player)
    {
        if (player != null)
        {
            OnMainThread(() =>
            {
                if (Data != null && Data.Squad != null)
                {
                    var found = Data.Squad.Find(x => x.Id == player.Id);
                    if (found != null)
                    {
                        Data.Squad.Remove(found);
                        Data.Squad.Add(player);

                        StorageManager.Save(_localStorageKey, Data);

                        SetDataUpdated();
                    }
                }
            });
        }
    }

    void UpdateSquad(string input)
    {
        AddTask(UserProxy.GetSquad(), (success, result) =>
        {
            if (success)
            {
                OnMainThread(() =>
                {
                    if (Data != null)
                    {
                        Data.Squad = result;
                        StorageManager.Save(_localStorageKey, Data);
                        SetDataUpdated();
                    }
                });
            }
        });
    }

    /// <summary>
    /// Refetches the whole user for any userId, then forces a SignalR reconnect on the main thread.
    /// </summary>
    void OnTeamNameChanged (Guid userId)
    {
        AddTask(UserProxy.GetUser(), (success, result) =>
        {
            if (success)
            {
                lock (_internalDataLock)
                {
                    _newData = result;
                }
                StorageManager.Save(_localStorageKey, _newData);
                SetNewDataAvailable();

                OnMainThread(() =>
                {
                    Singleton<SignalrManager>.Instance.Reconnect(true, true);
                });
            }
        });
    }

    public void AddLogin(string email, string password, Action errorCallback = null, Action<bool> successCallback = null)
    {
        AddTask(UserProxy.AddLogin(email, password), (success, result) =>
        {
            if (success)
            {
                // The returned user replaces Data wholesale; a failure is reported as false
                // through successCallback.
                Data = result;
                StorageManager.Save(_localStorageKey, Data);
                SetDataUpdated();
                if (successCallback != null)
                    successCallback(true);
            }
            else
            {
                if (successCallback != null)
                    successCallback(false);
            }
        });
    }

    public void SavePlayerAttribute(string attribute, object value, Guid playerID, Action errorCallback = null)
    {
        AddTask(PlayerProxy.UpdatePlayer(playerID, attribute, value), (success, result) =>
        {
            if (success)
            {
                SetPlayerUpdate(result);
            }
            else
            {
                if (errorCallback != null)
                    errorCallback();
            }
        });
    }

    /// <summary>
    /// Pairs attributes[i] with values[i], e.g. ["speed","stamina"] and [5,7] give {speed:5,
    /// stamina:7}. The loop counts values, so attributes needs at least as many entries, and a
    /// repeated name makes Dictionary.Add throw.
    /// </summary>
    public void SavePlayerAttributeBulk(string[] attributes, object[] values, Guid playerID, Action errorCallback = null)
    {
        var Updates = new Dictionary<string, object>();

        for (var i = 0; i < values.Length; i++)
        {
            Updates.Add(attributes[i], values[i]);
        }

        AddTask(PlayerProxy.MultiUpdatePlayer(playerID, Updates), (success, result) =>
        {
            if (success)
            {
                SetPlayerUpdate(result);
            }
            else
            {
                if (errorCallback != null)
                    errorCallback();
            }
        });
    }

    public void SaveUserAttribute(string attribute, object value, Action errorCallback = null, Action<bool> successCallback = null)
    {
        AddTask(UserProxy.UpdateUser(attribute, value), (success, result) =>
        {
            if (success)
            {
                // Email, FacebookConnect and Statistics are copied from the current Data so they
                // survive replacing it with the server result.
                result.Email = Data.Email;
                result.FacebookConnect = Data.FacebookConnect;
                result.Statistics = Data.Statistics;
                Data = result;
                StorageManager.Save(_localStorageKey, Data);
                SetDataUpdated();
                if (successCallback != null)
                    successCallback(true);
            }
            else
            {
                if (successCallback != null)
                    successCallback(false);
            }
        });
    }

    public void SaveUserAttributeBulk(string[] attributes, object[] values, Action errorCallback = null)
    {
        // Same pairing rule as SavePlayerAttributeBulk: attributes must cover every index of
        // values, and names must be distinct.
        var Updates = new Dictionary<string, object>();
        for (var i = 0; i < values.Length; i++)
        {
            Updates.Add(attributes[i], values[i]);
        }

        AddTask(UserProxy.MultiUpdateUser(Updates), (success, result) =>
        {
            if (success)
            {
                result.Email = Data.Email;
                result.FacebookConnect = Data.FacebookConnect;
                result.Statistics = Data.Statistics;
                Data = result;
                StorageManager.Save(_localStorageKey, Data);
                SetDataUpdated();
            }
            else
            {
                if (errorCallback != null)
                    errorCallback();
            }
        });
    }

    /// <summary>
    /// Applies a match result to the season locally, with no server call. When the season completes
    /// and divisions are loaded, it rolls over into the next season.
    /// </summary>
    public void UpdateSeasonWithMatchResult(MatchResult result)
    {
        Data.CurrentSeason.UpdateWithMatchResult(result);
        if (Data.CurrentSeason.IsCompleted && DivisionManager.Divisions != null && DivisionManager.Divisions.Count > 0)
        {
            Division division;
            // Relegation picks the division whose Index is one higher, promotion the one lower,
            // otherwise the same Index. For example, Division 3 relegated picks Index 4 and
            // promoted picks Index 2.
            if (Data.CurrentSeason.Relegated)
            {
                division = DivisionManager.Divisions.FirstOrDefault(x => x != null && x.Index == Data.CurrentSeason.Division + 1);
            }
            else if (Data.CurrentSeason.Promoted)
            {
                division = DivisionManager.Divisions.FirstOrDefault(x => x != null && x.Index == Data.CurrentSeason.Division - 1);
            }
            else
            {
                division = DivisionManager.Divisions.FirstOrDefault(x => x != null && x.Index == Data.CurrentSeason.Division);
            }

            // With no matching division, the completed season is kept; otherwise the new season
            // number is the old one plus one.
            if (division != null)
                Data.CurrentSeason = new Season(Data.Id, Data.CurrentSeason.SeasonNumber + 1, division);
        }
        StorageManager.Save(_localStorageKey, Data);
        SetDataUpdated();
    }

    public void ChangeTeamName(string name, Action<string> resultCallback = null)
    {
        AddTask(UserProxy.ChangeTeamName(name), (success, result) =>
        {
            if (success)
            {
                result.Email = Data.Email;
                result.FacebookConnect = Data.FacebookConnect;
                result.Statistics = Data.Statistics;
                Data = result;
                StorageManager.Save(_localStorageKey, Data);
                SetDataUpdated();
                if (resultCallback != null)
                    resultCallback(result.TeamName);
                
                // The handler subscribes before reauthenticating so the LoggedIn event that
                // follows triggers the reconnect. ChangeTeamNameLoggedInAction then removes
                // itself, so it runs once.
                AuthenticationManager.LoggedIn += ChangeTeamNameLoggedInAction;
                Singleton<AuthenticationManager>.Instance.Reauthenticate();
            }
            else
            {
                // On failure the callback receives the requested name instead of a server value.
                if (resultCallback != null)
                    resultCallback(name);
            }
        });
    }

    private void ChangeTeamNameLoggedInAction()
    {
        AuthenticationManager.LoggedIn -= ChangeTeamNameLoggedInAction;

        Singleton<SignalrManager>.Instance.Reconnect(true, true);
    }

    public override void TryLoadAndUseLocalData()
    {
        LoadAndUseLocalData(_localStorageKey);
    }
}
