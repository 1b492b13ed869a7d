/*
 * Picks, stores and publishes the app's UI language, and offers string lookup, formatting helpers
 * and a debug record of used string keys. Awake builds a version-controlled list of languages,
 * then RefreshDataIfNoLocalIsAvailable either applies the stored language at once or refreshes and
 * then falls back from the desired id to the device id to the default id. Every route that sets a
 * language goes through TrySetUILanguageById or TrySetUILanguageFromShippedData, which replace
 * _currentUILanguage and raise LanguageUpdated, plus LanguageChanged when an earlier language is
 * replaced. The desired id is kept in storage under "current_language", and the signed-in user's
 * LanguageId overrides it whenever languages load or the user updates. Debug tracking keeps the
 * used keys and the failed missing-string requests in storage across launches.
 */
using Newtonsoft.Json;
using Think.Data.Models;
using Think.Data.Proxies;
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.UI;
using System.Threading.Tasks;

/// <summary>
/// Manages data for language.
/// </summary>
public class LanguageManager : DataManager<LanguageManager>
{
    // Handles the mapping to retrieve the Language.
    private VersionControlledDataList<Language> _languageHandler;

    // The shipped default UI language from the App
    private Language _shippedDefaultUILanguage;

    // The current language that is chosen as the UI language
    private Language _currentUILanguage;

    // The unique Id of the default UI Language if no language is set eg. when first-time loading
    private Guid _defaultUILanguageId = new Guid("14f241af-384a-4463-bb8b-745fb1c79fd2");

    // The current desired UI Language id. Sometimes this will differ from the _currentLanguage in case we cannot find the desired Language id in the stored data.
    private Guid _currentDesiredUILanguageId = Guid.Empty;

    // Fires when the current language has been reset
    public static event Action LanguageUpdated;

    // Fires when the current language has been changed (ie. a new language is picked)
    public static event Action LanguageChanged;

    /// <summary>
    /// The current language in use as the UI Language.
    /// </summary>
    public Language CurrentUILanguage
    {
        get
        {
            // Fallback order: the applied language, then the desired id looked up in loaded data,
            // then the shipped default. The lookup can return null when loaded data has no entry
            // with the desired id.
            if (_currentUILanguage != null)
            {
                return _currentUILanguage;
            }
            else if (_languageHandler.IsDataReady)
            {
                // The lookup here does not require the UILanguage flag, unlike
                // TrySetUILanguageById.
                return _languageHandler.Data.Find(x => x.Id == _currentDesiredUILanguageId);
            }

            return _shippedDefaultUILanguage;
        }
    }

    /// <summary>
    /// A list of all the languages that can be used as the UI Language.
    /// </summary>
    public List<Language> UILanguages
    {
        get
        {
            // Translators also see languages whose InTranslation flag is set. Other users see only
            // languages flagged UILanguage. Both branches give null while no language data is
            // loaded.
            if (Singleton<AuthenticationManager>.Instance.HasRole(AuthRoles.Translator) == true)
            {
                // Show languages in translation
                return _languageHandler.Data != null ? _languageHandler.Data.Where(x => x.UILanguage || x.InTranslation).ToList() : null; 
            }
            else
            {
                // Only show fully translated languages
                return _languageHandler.Data != null ? _languageHandler.Data.Where(x => x.UILanguage).ToList() : null;
            }
        }
    }

    /// <summary>
    /// A list of all the languages that can be used as the Question Language.
    /// </summary>
    public List<Language> QuestionLanguages
    {
        get
        {
            // Filtered on the QuestionLanguage flag only, with no role check. The result is null
            // while no data is loaded.
            return _languageHandler.Data != null ? _languageHandler.Data.Where(x => x.QuestionLanguage).ToList() : null;
        }
    }

    /// <summary>
    /// In-memory record of string keys seen during this session, with the views or pages where they
    /// were first used. It is written to storage under "ExistingLanguageStrings" only by
    /// UpdateLocalListOfExistingLanguageStrings.
    /// </summary>
    List<ExistingLanguageKey> _existingLanguageKeys = new List<ExistingLanguageKey>();
    /// <summary>
    /// Set in the Unity inspector. It turns on key tracking, missing-string uploads and the retry
    /// queue.
    /// </summary>
    [SerializeField] bool _shouldDebugLanguageKeys = true;
    /// <summary>
    /// Missing-string requests that failed, one entry per key. They are saved on quit and retried
    /// on the next Awake.
    /// </summary>
    List<KeyForUpload> _keysThatCouldNotBeUploaded = new List<KeyForUpload>();

    /// <summary>
    /// Set when RefreshData is called before a user exists, so that OnUserUpdated runs the
    /// postponed refresh.
    /// </summary>
    private bool _initializeOnUserUpdated;

    private void Awake()
    {
        // Debug keys are loaded first, and failed uploads from the last session are sent again
        // before the language list exists.
        if (_shouldDebugLanguageKeys)
        {
            LoadListOfExistingLanguageStrings();
            _keysThatCouldNotBeUploaded = StorageManager.Load<List<KeyForUpload>>("ExistingLanguageStringsThatNeedUpload");
            if (_keysThatCouldNotBeUploaded == null) _keysThatCouldNotBeUploaded = new List<KeyForUpload>();
            foreach (var upk in _keysThatCouldNotBeUploaded)
            {
                // Requests saved without a navigation state pass an empty string, so
                // RequestMissingString works out the current view or page again.
                RequestMissingString(upk.Key, upk.LanguageId, !string.IsNullOrEmpty(upk.NavigationState) ? upk.NavigationState : string.Empty);
            }
        }

        // Languages are stored under the "languages" key and matched by Id when new and old data
        // are compared.
        _languageHandler = new VersionControlledDataList<Language>(
            "languages",
            typeof(Language).Name,
            new LanguageProxy(),
            equalComparer: (a, b) => { return a.Id == b.Id; },
            refreshRule: DataRefreshTimes.LANGUAGES);

        // Use new data automatically rith away, since it is important to refresh language when available
        _languageHandler.AutoUseNewData = true;

        // The handler is registered in _dataHandlers before base.Awake runs.
        _dataHandlers.Add(_languageHandler);

        // The handler is subscribed to user updates here, so that a sign-in or user change can run
        // a postponed refresh or switch languages.
        UserManager.UserUpdated += OnUserUpdated;

        base.Awake();

        // An empty callback is passed. Language selection runs through the event handlers that
        // this call wires up.
        LoaderStartGetLanguage(() => { });
    }

    /// <summary>
    /// Refreshes the data. This makes an API call to get the data and caches it.
    /// </summary>
    /// <param name="onDoneInitializing">Called when done initializing</param>
    public override void RefreshData(Action<bool> onDoneInitializing = null)
    {
        // Languages depend on the user's chosen language. With no user yet, the refresh is
        // postponed until OnUserUpdated fires and the caller is told false now.
        if (Singleton<UserManager>.Instance.CurrentUser == null)
        {
            _initializeOnUserUpdated = true;
            if (onDoneInitializing != null) onDoneInitializing(false);
        }
        else
        {
            // After a successful or failed refresh, OnLanguagesUpdated reconciles the language
            // with the user's choice before the caller is told.
            base.RefreshData((success) =>
            {
                OnLanguagesUpdated();
                if (onDoneInitializing != null) onDoneInitializing(success);
            });
        }
    }

    private void OnUserUpdated()
    {
        // The first user update after a postponed refresh runs that refresh and clears the flag,
        // so later updates take the else branch.
        if (_initializeOnUserUpdated)
        {
            _initializeOnUserUpdated = false;

            base.RefreshData((succeded) => {
                OnLanguagesUpdated();
            });
        }
        else
        {
            // When the user's stored LanguageId differs from the applied language, it is applied.
            // It is saved only if a loaded UI language matches it, so an unknown id leaves both
            // the language and storage unchanged.
            if (Singleton<UserManager>.Instance.CurrentUser.LanguageId != CurrentUILanguage.Id)
            {
                bool newLanguageWasSet = TrySetUILanguageById(Singleton<UserManager>.Instance.CurrentUser.LanguageId);
                if (newLanguageWasSet)
                {
                    UpdateAndSaveCurrentLanguageId(Singleton<UserManager>.Instance.CurrentUser.LanguageId);
                }
            }
        }
    }

    /// <summary>
    /// Handler for DataReady once the initial selection is done. The user's language id takes
    /// precedence over the stored desired id and is persisted before it is applied.
    /// </summary>
    private void OnLanguagesReady()
    {
        if (Singleton<UserManager>.Instance.CurrentUser != null && _currentDesiredUILanguageId != Singleton<UserManager>.Instance.CurrentUser.LanguageId)
        {
            UpdateAndSaveCurrentLanguageId(Singleton<UserManager>.Instance.CurrentUser.LanguageId);
        }
        TrySetUILanguageById(_currentDesiredUILanguageId);
    }

    /// <summary>
    /// Same reconciliation as OnLanguagesReady. It runs on DataUpdated and after each explicit
    /// refresh.
    /// </summary>
    private void OnLanguagesUpdated()
    {
        if (Singleton<UserManager>.Instance.CurrentUser != null && _currentDesiredUILanguageId != Singleton<UserManager>.Instance.CurrentUser.LanguageId) UpdateAndSaveCurrentLanguageId(Singleton<UserManager>.Instance.CurrentUser.LanguageId);
        TrySetUILanguageById(_currentDesiredUILanguageId);
    }

    /// <summary>
    /// doneAction runs once a language is applied. That happens at once when local data can supply
    /// the desired language, and otherwise after the first DataReady or DataUpdated that follows a
    /// refresh.
    /// </summary>
    public void RefreshDataIfNoLocalIsAvailable(Action doneAction)
    {
        // Check if our local id is set and we have the possibility of setting the language locally - otherwise we make a request and set it there
        bool localIsSet = false;
        if (_languageHandler.IsDataReady)
        {
            // Data is ready and the desired language is already applied, so no switch or refresh
            // is needed.
            if (_currentUILanguage.Id == _currentDesiredUILanguageId)
            {
                localIsSet = true;
            }
            else
            {
                // The desired language is present in loaded data, but it counts as set only if it
                // is also flagged UILanguage.
                if (_languageHandler.Data.Exists(x => x.Id == _currentDesiredUILanguageId))
                {
                    localIsSet = TrySetUILanguageById(_currentDesiredUILanguageId);
                }
            }
        }

        if (!localIsSet)
        {
            // The delegate is declared as null first so that its own body can refer to it and
            // unsubscribe itself.
            Action whenRefreshed = null;

            // If not local is available (or possible), we refresh data. Eventually setting it to a new language as well. An automatic refresh of data will then set the language.
            whenRefreshed = () =>
            {
                bool hasBeenSet = false;
                hasBeenSet = TrySetUILanguageById(_currentDesiredUILanguageId);

                // Fallback chain: desired id, then device id, then the default id. If none is a
                // loaded UI language, whatever was applied before stays in place.
                if (!hasBeenSet) hasBeenSet = TrySetUILanguageById(GetDeviceUILanguageId());
                if (!hasBeenSet) hasBeenSet = TrySetUILanguageById(_defaultUILanguageId);

                // Events
                _languageHandler.DataReady -= whenRefreshed;
                // Whichever of the two events fires first, both subscriptions are removed, so the
                // handler runs once. The long-lived handlers take over from then on.
                _languageHandler.DataUpdated -= whenRefreshed;
                _languageHandler.DataReady += OnLanguagesReady;
                _languageHandler.DataUpdated += OnLanguagesUpdated;

                doneAction.Invoke();
            };

            // The handler listens to both events because a refresh may raise either one.
            _languageHandler.DataReady += whenRefreshed;
            _languageHandler.DataUpdated += whenRefreshed;

            _languageHandler.RefreshData();
        }
        else
        {
            // Events
            _languageHandler.DataReady += OnLanguagesReady;
            // Local data was enough, so only the long-lived handlers are attached, and the caller
            // continues at once.
            _languageHandler.DataUpdated += OnLanguagesUpdated;

            doneAction.Invoke();
        }
    }

    public override bool TryLoadAndUseLocalData()
    {
        bool localHasBeenLoaded = false;

        // The stored desired id is loaded before anything else, so the fallback chain below starts
        // from the last saved choice.
        LoadAndSetCurrentUILanguageId();

        // Cached data is tried first, in the order desired id, device id, default id. Each step
        // succeeds only for a cached language flagged UILanguage.
        if (base.TryLoadAndUseLocalData())
        {
            localHasBeenLoaded = TrySetUILanguageById(_currentDesiredUILanguageId);

            if (!localHasBeenLoaded) localHasBeenLoaded = TrySetUILanguageById(GetDeviceUILanguageId());
            if (!localHasBeenLoaded) localHasBeenLoaded = TrySetUILanguageById(_defaultUILanguageId);
        }

        // Shipped files under Resources/Languages/<guid> are the last resort, tried in the same
        // order; the return value then reports whether one of them set the language.
        if (!localHasBeenLoaded)
        {
            localHasBeenLoaded = TrySetUILanguageFromShippedData(_currentDesiredUILanguageId);
        }

        if (!localHasBeenLoaded)
        {
            localHasBeenLoaded = TrySetUILanguageFromShippedData(GetDeviceUILanguageId());
        }

        if (!localHasBeenLoaded)
        {
            localHasBeenLoaded = TrySetUILanguageFromShippedData(_defaultUILanguageId);
        }

        return localHasBeenLoaded;
    }

    private void LoadAndSetCurrentUILanguageId()
    {
        // When nothing is stored (Guid.Empty), the field keeps its existing value.
        Guid desiredUILanguageId = StorageManager.Load<Guid>("current_language");
        if (desiredUILanguageId != Guid.Empty)
        {
            _currentDesiredUILanguageId = desiredUILanguageId;
        }
    }
    private void UpdateAndSaveCurrentLanguageId(Guid newLanguageId)
    {
        _currentDesiredUILanguageId = newLanguageId;
        // This is persisted so that LoadAndSetCurrentUILanguageId restores the same choice on the
        // next launch.
        StorageManager.Save("current_language", _currentDesiredUILanguageId);
    }

    private bool TrySetUILanguageById(Guid languageIdToSet)
    {
        // Succeeds only when data is loaded and contains the id with UILanguage set. Otherwise
        // nothing changes, no event fires, and false is returned.
        if (_languageHandler != null && _languageHandler.Data != null && _languageHandler.Data.Exists(x => x.Id == languageIdToSet && x.UILanguage == true))
        {
            // A change is counted only when an earlier language existed with another id. The first
            // language applied raises LanguageUpdated alone, and setting the same id again raises
            // LanguageUpdated but not LanguageChanged.
            bool thereIsAChange = _currentUILanguage != null && (_currentUILanguage.Id != languageIdToSet);

            _currentUILanguage = _languageHandler.Data.Find(x => x.Id == languageIdToSet);

            ResetLocalListOfExistingLanguageStrings();
            if (LanguageUpdated != null) LanguageUpdated.Invoke();
            if (thereIsAChange && LanguageChanged != null) LanguageChanged.Invoke();
            return true;
        }
        return false;
    }

    private bool TrySetUILanguageFromShippedData(Guid languageIdToSet)
    {
        // Reads the text asset Resources/Languages/<id> and deserializes it as a Language. Unlike
        // TrySetUILanguageById, it needs no loaded data and does not check the UILanguage flag.
        TextAsset readData = (TextAsset)Resources.Load("Languages" + "/" + languageIdToSet.ToString(), typeof(TextAsset));

        Language language = readData != null ? JsonConvert.DeserializeObject<Language>(readData.text) : null;

        if (language != null)
        {
            // Change detection and events follow the same rule as in TrySetUILanguageById.
            bool thereIsAChange = _currentUILanguage != null && (_currentUILanguage.Id != language.Id);

            _currentUILanguage = language;
            ResetLocalListOfExistingLanguageStrings();

            if (LanguageUpdated != null) LanguageUpdated.Invoke();
            if (thereIsAChange && LanguageChanged != null) LanguageChanged.Invoke();

            return true;
        }
        return false;
    }

    private Guid GetDeviceUILanguageId()
    {
        // Returns the fixed default id, so the device step in each fallback chain tries the same
        // language as the default step.
        return _defaultUILanguageId;
    }

    /// <summary>
    /// Loads the language of the user and chooses which has precedence - the server version or the local file.
    /// </summary>
    public void LoaderStartGetLanguage(Action finishedAction)
    {
        RefreshDataIfNoLocalIsAvailable(finishedAction);
    }

    /// <summary>
    /// Resets language (not relevant for remote languages).
    /// </summary>
    public void GetLanguage(Guid languageID)
    {
        // Nothing happens unless the id is a loaded UI language. If it is, the id is stored
        // locally, copied onto the current user and then sent to the server as the "LanguageId"
        // attribute.
        bool localLanguageSet = TrySetUILanguageById(languageID);
        if (localLanguageSet)
        {
            UpdateAndSaveCurrentLanguageId(languageID);
            Singleton<UserManager>.Instance.CurrentUser.LanguageId = languageID;

            // The lambda is the error callback. It only shows a notification to the user.
            Singleton<UserManager>.Instance.SaveUserAttribute("LanguageId", languageID, 
                () => 
                {
                    // Error callback
                    Singleton<NotificationManager>.Instance.AddMessage("Error", "We cannot set a new language right now, because we cannot communicate with the server. Please try again soon!");
            });
        }
    }

    public void CheckLanguage(Action<bool> finishedAction)
    {
        // The refresh runs even when there is no current user, unlike RefreshData, and the
        // language is reconciled before the caller gets the result.
        base.RefreshData((succeded) => {
            OnLanguagesUpdated();
            finishedAction(succeded);
        });
    }

    public bool LoadInitial()
    {
        return true;

    }

    public List<Guid> GetQuizLanguagesBasedOnLanguageAndRegion()
    {
        List<Guid> languages = new List<Guid>();

		SystemLanguage systemLanguage = Application.systemLanguage;

        return languages;
    }
		
	void TestQuestionDateFormatting()
	{
	}

	public string ProcessQuestionDatetimes(string input, Guid languageId)
	{
		// Matches a token such as "[dd-MM-yyyy,I]": group 1 is the dashed date and group 2 the
		// letter format code, which FormatQuestionDateTime reads as "I" or "S".
		string pattern = "\\[(\\d+\\-\\d+\\-\\d+),([a-zA-Z]+)\\]";
		System.Text.RegularExpressions.Match m = Regex.Match(input, pattern);
		if (m.Success)
        {
            // A successful match of this pattern always has three groups: the whole match and the
            // two captures.
            if (m.Groups.Count != 3) return string.Empty;

			DateTime date;
            // Only the first match is parsed. The date must be exactly day-month-year with
            // two-digit day and month.
            if (DateTime.TryParseExact(m.Groups[1].Value, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                string formattedDateTime = FormatQuestionDateTime(date, m.Groups[2].Value, languageId);
                if (!string.IsNullOrEmpty(formattedDateTime))
                {
                    // Replace swaps every match in the input for the text made from the first
                    // match. For example, "Since [dd-MM-yyyy,I] ..." with a date one day ago
                    // becomes the "yesterday" phrase in the given language.
                    string replaced = new Regex(pattern, RegexOptions.IgnoreCase).Replace(input, formattedDateTime);
                    return replaced;
                }
            }
		}
		else
        {
            // Input without a date token comes back unchanged. A token that fails to parse or
            // format yields an empty string instead (the return after this block).
            return input;
		}
        return string.Empty;
	}

	/// <summary>
	/// Looks up the four date-phrase keys used by FormatQuestionDateTime, so that key tracking
	/// records them.
	/// </summary>
	void DebugMissingKeys()
	{
		GetString("QUESTION_DATE_YESTERDAY_INDEFINITE");
		GetString("QUESTION_DATE_WEEKDAY_INDEFINITE");
		GetString("QUESTION_DATE_YESTERDAY_SPECIFIC");
		GetString("QUESTION_DATE_WEEKDAY_SPECIFIC");

	}

    #region Helpers
    private string FormatQuestionDateTime(DateTime date, string formatting, Guid languageId)
    {
        // Only a language with a non-empty Dictionary qualifies. Otherwise the result is empty,
        // which makes ProcessQuestionDatetimes return an empty string.
        Language desiredLanguage = _languageHandler.Data.Find(x => x.Id == languageId && x.Dictionary != null && x.Dictionary.Count > 0);
        if (desiredLanguage != null)
        {
            // This is the difference in days between today (UTC) and the question date. For
            // example, today as day 45 and a date on day 43 gives 2, which falls in the weekday
            // range.
            int diut = (DateTime.UtcNow.Date - date.Date).Days;
            int un = (int)DateTime.Now.DayOfWeek;
            if (un == 0) un = 7; // Change to have Monday = 1, and sunday = 7

            // "I" picks the indefinite phrases and "S" the specific ones. Any other code, a
            // difference of 0 days, a difference of 7 days or more, or a future date returns
            // empty.
            if (formatting == "I")
            {
                if (diut == 1)
                {
                    return desiredLanguage.Dictionary["QUESTION_DATE_YESTERDAY_INDEFINITE"];
                }
                else if (diut > 1 && diut < 7)
                {
                    // For 2 to 6 days back, the weekday name fills the phrase's placeholder. The
                    // name is in Danish when FlagCode is "da" and in British English otherwise.
                    return string.Format(desiredLanguage.Dictionary["QUESTION_DATE_WEEKDAY_INDEFINITE"], date.ToString("dddd", new CultureInfo(desiredLanguage.FlagCode == "da" ? "da-DK" : "en-GB")));
                }
            }
            else if (formatting == "S")
            {
                if (diut == 1)
                {
                    return desiredLanguage.Dictionary["QUESTION_DATE_YESTERDAY_SPECIFIC"];
                }
                else if (diut > 1 && diut < 7)
                {
                    return string.Format(desiredLanguage.Dictionary["QUESTION_DATE_WEEKDAY_SPECIFIC"], date.ToString("dddd", new CultureInfo(desiredLanguage.FlagCode == "da" ? "da-DK" : "en-GB")));
                }
            }
        }
        
        return string.Empty;
    }
	#endregion

	#region API

	/// <summary>
	/// This overload delegates straight to LanguageHelper for an explicit language and is not
	/// recorded by key tracking.
	/// </summary>
	public string GetString(string token, Language language, bool returnEmptyOnError = false)
	{
		return LanguageHelper.GetString(token, language, returnEmptyOnError);
	}

    public string GetString(string token, bool returnEmptyOnError)
    {
        // The key is recorded before the lookup, so keys that turn out to be missing are tracked
        // too.
        DebugAddStringToUsedKeysFileIfItDoesntContainItAlready(token);

        return LanguageHelper.GetString(token, returnEmptyOnError);
    }

	public string GetString(string token)
	{
        DebugAddStringToUsedKeysFileIfItDoesntContainItAlready(token);

        return LanguageHelper.GetString(token, false);
	}

    /// <summary>
    /// Sends a request for a key missing in the given language. When debug tracking is off, only
    /// the warning is logged.
    /// </summary>
    public void RequestMissingString(string key, Guid languageId, string navigationState = "")
    {
        DebugManager.LogWarning("Requesting missing language string: " + key);

        if (_shouldDebugLanguageKeys)
        {
            if (string.IsNullOrEmpty(navigationState))
            {
                // Navigation state is "(View)<view type>", or "(Page)<page type>" when a page is
                // open. The page takes precedence.
                navigationState = "(View)" + Singleton<NavigationManager>.Instance.CurrentViewType.ToString();
                if (Singleton<PageController>.Instance.currentPage != null)
                {
                    navigationState = "(Page)" + Singleton<PageController>.Instance.currentPage.type.ToString();
                }
            }

            // The reply is handled on the main thread, which also reads and records these lists.
            var threads = Singleton<ThreadManager>.Instance;
            LanguageProxy.RequestMissingStringOnClient(key, languageId, navigationState).ContinueWith((Task<KeyValuePair<string, string>> t) => threads.RunOnMainThread(() =>
            {
                // A failed request is queued for retry only if that key is not already queued, so
                // each key appears at most once.
                if (t.Exception != null && _keysThatCouldNotBeUploaded.Exists(x => x.Key == key) == false)
                {
                    _keysThatCouldNotBeUploaded.Add(new KeyForUpload() { Key = key, LanguageId = languageId, NavigationState = navigationState });
                }
                // A default pair with a null key and value counts as no result. Otherwise the
                // returned string is added to the language's Dictionary unless the key is already
                // present, and the key is recorded in storage.
                if (t.Exception == null && new KeyValuePair<string, string>().Equals(t.Result) == false)
                {
                    // The language is looked up in the current data by the id passed in, not by
                    // the applied UI language.
                    Language lang = _languageHandler.Data.Find(x => x.Id == languageId);
                    if (lang.Dictionary.ContainsKey(t.Result.Key) == false)
                    {
                        lang.Dictionary.Add(t.Result.Key, t.Result.Value);
                    }

                    UpdateLocalListOfExistingLanguageStrings(key);
                }
            }));
        }
    }

    #endregion

    #region Debugging

    /// <summary>
    /// Stored keys from an earlier session come first, then the shipped
    /// "ShippedExistingLanguageStrings" asset, then an empty list. The field is therefore never
    /// left null.
    /// </summary>
    void LoadListOfExistingLanguageStrings()
    {
        if (_shouldDebugLanguageKeys)
        {
            _existingLanguageKeys = LoadLocalListOfExistingLanguageStrings();

            if (_existingLanguageKeys == null || _existingLanguageKeys.Count == 0)
            {
                _existingLanguageKeys = LoadShippedListOfExistingLanguageStrings();
            }

            if (_existingLanguageKeys == null) _existingLanguageKeys = new List<ExistingLanguageKey>();
        }
        else
        {
            _existingLanguageKeys = new List<ExistingLanguageKey>();
        }
    }

    List<ExistingLanguageKey> LoadShippedListOfExistingLanguageStrings()
    {
        List<ExistingLanguageKey> existingKeys = new List<ExistingLanguageKey>();

        TextAsset dataToLoad = (TextAsset)Resources.Load("ShippedExistingLanguageStrings", typeof(TextAsset));
        // A missing or empty asset yields an empty list rather than null.
        if (dataToLoad != null && string.IsNullOrEmpty(dataToLoad.text) == false)
        {
            existingKeys = JsonConvert.DeserializeObject<List<ExistingLanguageKey>>(dataToLoad.text);
        }

        return existingKeys;
    }

    List<ExistingLanguageKey> LoadLocalListOfExistingLanguageStrings()
    {
        List<ExistingLanguageKey> existingKeys = StorageManager.Load<List<ExistingLanguageKey>>("ExistingLanguageStrings");

        return existingKeys;
    }

    void UpdateLocalListOfExistingLanguageStrings(string key)
    {
        // The whole list is saved when a key is new, so keys added in memory by
        // DebugAddStringToUsedKeysFileIfItDoesntContainItAlready are stored at the same time.
        if (_existingLanguageKeys.Exists(x => x.TheString == key) == false)
        {
            _existingLanguageKeys.Add(new ExistingLanguageKey() { TheString = key });
            StorageManager.Save<List<ExistingLanguageKey>>("ExistingLanguageStrings", _existingLanguageKeys);
        }
    }

    void ResetLocalListOfExistingLanguageStrings()
    {
    }

    void DebugAddStringToUsedKeysFileIfItDoesntContainItAlready(string key)
    {
        if (_shouldDebugLanguageKeys)
        {
            string navigationState = "(View)" + Singleton<NavigationManager>.Instance.CurrentViewType.ToString();
            if (Singleton<PageController>.Instance.currentPage != null)
            {
                navigationState = "(Page)" + Singleton<PageController>.Instance.currentPage.type.ToString();
            }

            // A new key gets a single location entry with count 1. Keys already known are left as
            // they are, so their locations are not updated here.
            if (_existingLanguageKeys.Exists(x => x.TheString == key) == false)
            {
                _existingLanguageKeys.Add(new ExistingLanguageKey() { TheString = key, UsedLocations = new Dictionary<string, int> { { navigationState, 1 } } });
            }
        }
    }


    void OnApplicationQuit()
    {
        if (_shouldDebugLanguageKeys)
        {
            // The retry queue is saved so that Awake can send these requests again on the next
            // launch.
            StorageManager.Save<List<KeyForUpload>>("ExistingLanguageStringsThatNeedUpload", _keysThatCouldNotBeUploaded);
        }

        base.OnApplicationQuit();
    }

    #endregion

    #region Apix
    /// <summary>
    /// These methods are thin wrappers that pass straight through to LanguageHelper with the same
    /// arguments.
    /// </summary>
    public string FormatNumberValue(float value, int howManyDecimals)
    {
        return LanguageHelper.FormatNumberValue(value, howManyDecimals);
    }
    public string FormatDateTimeShort(DateTime toFormat)
    {
        return LanguageHelper.FormatDateTimeShort(toFormat);
    }

    public CultureInfo GetCurrentCultureInfo()
    {
        return LanguageHelper.GetCurrentCultureInfo();
    }

    public string SystemLanguageToFlagCode()
    {
        return LanguageHelper.SystemLanguageToFlagCode();
    }

    public string FormatCashValue(long value)
    {
        return LanguageHelper.FormatCashValue(value);
    }

    public string FormatCashValueSimple(long value)
    {
        return LanguageHelper.FormatCashValueSimple(value);
    }

    public string FormatTimeInterval(DateTime timeToFormat)
    {
        return LanguageHelper.FormatTimeInterval(timeToFormat);
    }
    
    public string FormatTimeIntervalShort(DateTime timeToFormat)
    {
        return LanguageHelper.FormatTimeIntervalShort(timeToFormat);
    }

    public string FormatTimeAgo(DateTime timeToFormat)
    {
        return LanguageHelper.FormatTimeAgo(timeToFormat);
    }

    public string FormatFutureTimeInterval(DateTime timeToFormat)
    {
        return LanguageHelper.FormatFutureTimeInterval(timeToFormat);
    }
    
    public string FormatFutureTime(DateTime timeToFormat)
    {
        return LanguageHelper.FormatFutureTime(timeToFormat);
    }
    #endregion

    /// <summary>
    /// Stored form of a failed missing-string request: the key, its language id and the view or
    /// page where it was requested.
    /// </summary>
    internal class KeyForUpload
    {
        public string Key;
        public Guid LanguageId;
        public string NavigationState;
    }
}
