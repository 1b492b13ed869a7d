using System;
using System.Collections;
using Think.Data.Models;
using UnityEngine;

/// <summary>
/// Boots the game: shows the loading view, waits for the server, signs in as the device's guest
/// user, loads the managers' data, subscribes the server's pushes and shows the home view.
/// </summary>
public class AppStateManager : Singleton<AppStateManager>
{
    private const float RETRY_SECONDS = 2f;
    private const string INSTALL_ID_KEY = "install_id";

    /// <summary>
    /// The boot steps in order; the loading view lists their names.
    /// </summary>
    public enum AppStates
    {
        Connecting,
        SigningIn,
        LoadingData,
        Ready
    }

    public static event Action<bool> ManagersHaveData;

    public static bool ApplicationIsQuitting;

    private bool _allManagersHaveData;
    private int _pendingLoads;

    public string CurrentAppVersion
    {
        get { return Application.version; }
    }

    /// <summary>
    /// A stable id of this install, made and stored on first use.
    /// </summary>
    public Guid InstallId
    {
        get
        {
            var id = StorageManager.Load<Guid>(INSTALL_ID_KEY);
            if (id == Guid.Empty)
            {
                id = Guid.NewGuid();
                StorageManager.Save(INSTALL_ID_KEY, id);
            }
            return id;
        }
    }

    IEnumerator Start()
    {
        Singleton<NavigationManager>.Instance.ShowView(Views.Loading);

        var connection = Singleton<ConnectionManager>.Instance;
        while (connection.GoogleConnection != GoogleConnectionState.Connected)
        {
            connection.CheckGoogleConnection();
            while (connection.GoogleConnection == GoogleConnectionState.Working)
            {
                yield return null;
            }
            if (connection.GoogleConnection != GoogleConnectionState.Connected)
            {
                yield return new WaitForSeconds(RETRY_SECONDS);
            }
        }

        bool? signedIn = false;
        while (signedIn == false)
        {
            signedIn = null;
            Singleton<AuthenticationManager>.Instance.SignInAsGuest(ok => signedIn = ok);
            while (signedIn == null)
            {
                yield return null;
            }
            if (signedIn == false)
            {
                yield return new WaitForSeconds(RETRY_SECONDS);
            }
        }

        _allManagersHaveData = true;
        IDataManager user = Singleton<UserManager>.Instance;
        // The languages' stored data comes before the user's, whose update reads the current
        // language; the user comes from the server before the others, as LanguageManager needs it.
        IDataManager[] managers =
        {
            Singleton<LanguageManager>.Instance,
            user,
            Singleton<MiniGameHighscoreManager>.Instance,
            Singleton<MiniGameChallengeManager>.Instance,
            Singleton<MiniGameManager>.Instance,
            Singleton<FriendManager>.Instance,
            Singleton<CategoryManager>.Instance,
            Singleton<TopicManager>.Instance,
            Singleton<TagManager>.Instance,
            Singleton<NewsManager>.Instance,
            Singleton<AppNewsManager>.Instance,
            Singleton<ActivityManager>.Instance,
            Singleton<CountryManager>.Instance,
            Singleton<DivisionManager>.Instance,
            Singleton<LifelineManager>.Instance
        };
        foreach (var manager in managers)
        {
            manager.TryLoadAndUseLocalData();
        }
        Refresh(user);
        yield return new WaitWhile(() => _pendingLoads > 0);
        foreach (var manager in managers)
        {
            if (manager != user)
            {
                Refresh(manager);
            }
        }
        yield return new WaitWhile(() => _pendingLoads > 0);
        if (ManagersHaveData != null)
        {
            ManagersHaveData(_allManagersHaveData);
        }

        // MatchManager subscribes MatchProxy itself, as the listener of the match pushes.
        UserProxy.Subscribe();
        FriendProxy.Subscribe();
        QuestionsHadProxy.Subscribe();
        // Starts the hub connection now that its pushes are subscribed.
        Singleton<SignalrManager>.Instance.Reconnect(false, true);

        Singleton<NavigationManager>.Instance.ShowView(Views.ScrollerProfile);
    }

    void Refresh(IDataManager manager)
    {
        _pendingLoads++;
        manager.RefreshData(ok =>
        {
            _allManagersHaveData &= ok;
            _pendingLoads--;
        });
    }

    public override void OnApplicationQuit()
    {
        ApplicationIsQuitting = true;
    }
}
