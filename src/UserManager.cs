using System;
using System.Collections.Generic;
using Think.Data.Models;

/// <summary>
/// Holds the signed-in user, the user's transactions and the favourite clubs, saves changes to the
/// user through the server and links the account to an email or Facebook.
/// </summary>
public class UserManager : DataManager<UserManager>
{
    public static event Action UserUpdated;

    /// <summary>
    /// Guid.Empty while no user is loaded.
    /// </summary>
    public static Guid MyUserId
    {
        get { return Instance.CurrentUser != null ? Instance.CurrentUser.Id : Guid.Empty; }
    }

    /// <summary>
    /// Ids of the quizzes the user marked as favourite. No card of this version offers the mark
    /// (each sets CanFavorite false), so the list only answers Card's lookup.
    /// </summary>
    public List<string> FavoriteQuizzes = new List<string>();

    private UserDataHandler _userHandler;
    private VersionControlledDataList<FavoriteClub> _clubHandler;

    public User CurrentUser
    {
        get { return _userHandler.Data; }
    }

    public List<FavoriteClub> FavoriteClubs
    {
        get { return _clubHandler.Data; }
    }

    protected override void Awake()
    {
        _userHandler = new UserDataHandler();
        _clubHandler = new VersionControlledDataList<FavoriteClub>("favorite_clubs", typeof(FavoriteClub).Name, new ClubProxy(), (a, b) => a.Id == b.Id, DataRefreshTimes.BASE);

        _dataHandlers.Add(_userHandler);
        _dataHandlers.Add(new TransactionVirtualDataHandler());
        _dataHandlers.Add(_clubHandler);

        _userHandler.DataReady += OnUserUpdated;
        _userHandler.DataUpdated += OnUserUpdated;

        base.Awake();
    }

    private void OnUserUpdated()
    {
        if (UserUpdated != null)
            UserUpdated();
    }

    /// <summary>
    /// On failure err is called and ok gets false; on success ok gets true.
    /// </summary>
    public void SaveUserAttribute(string attribute, object value, Action err = null, Action<bool> ok = null)
    {
        _userHandler.SaveUserAttribute(attribute, value, null, success => _userHandler.OnMainThread(() =>
        {
            if (!success && err != null)
                err();
            if (ok != null)
                ok(success);
        }));
    }

    /// <summary>
    /// noAnswer gets the email when the server did not answer; answer gets whether it is free and
    /// the email checked.
    /// </summary>
    public void CheckEmailAvailability(string email, Action<string> noAnswer, Action<bool, string> answer)
    {
        _userHandler.AddTask(UserProxy.IsEmailAvailable(email), (success, isAvailable) => _userHandler.OnMainThread(() =>
        {
            if (success)
                answer(isAvailable, email);
            else
                noAnswer(email);
        }));
    }

    public void AddEmailAndPassword(string email, string password, Action err, Action<bool> ok)
    {
        _userHandler.AddLogin(email, password, err, success => _userHandler.OnMainThread(() => ok(success)));
    }

    public void AddFacebookLoginAndUpdateUser(string providerKey, string firstName, string lastName, Action<bool> done)
    {
        _userHandler.AddTask(UserProxy.AddFacebookLoginAndUpdateUser(providerKey, firstName, lastName), (success, added) => _userHandler.OnMainThread(() => done(success && added)));
    }

    /// <summary>
    /// Counts a ranked match in the user's season; a completed season moves on to the next one.
    /// </summary>
    public void UpdateSeasonWithMatchResult(MatchResult result)
    {
        _userHandler.UpdateSeasonWithMatchResult(result);
    }

    /// <summary>
    /// Fetches the user again; UserUpdated is raised when it arrives.
    /// </summary>
    public void ForceRefreshCurrentUserObject()
    {
        _userHandler.RefreshData();
    }
}
