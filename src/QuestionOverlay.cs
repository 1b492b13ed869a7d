using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;

/// <summary>
/// Asks the question of each move. It shows the question, opens this user's answer buttons once
/// the read time and this side's delay are over (a move's precision delays the other side by as
/// many seconds; a failed or saved move delays the mover), times both sides on one clock, hands
/// this user's lifelines to its buttons and the announcements to the lifeline panel, shows the
/// outcome (two right answers close together through the same-time handler) and closes after the
/// lifeline step. The static clock is shared with MatchBot, for which "opponent" is the bot's side.
/// </summary>
public class QuestionOverlay : MonoBehaviour
{
    public static event Action QuestionFullyAnswered;
    public static event Action QuestionOverlayOut;

    public static float TotalTimeMax = GameConstants.MOVE_MAX_ANSWER_TIME;
    public static float ReadDelay;
    public static float OppTimeLeft;
    // This user's choice: 0 until answered, then 1 right, 2 wrong or AnswerChoice.NoAnswer.
    public static int MyAnswer;
    public static bool _haveAnswered;
    public static bool _opponentHasAnswered;
    static float _oppDelay;

    public static float GetOppDelay
    {
        get { return _oppDelay; }
    }

    public StandardQuestionDisplayComponent QuestionDisplay;
    public StandardQuestionButtons QuestionButtons;
    public AnswerSameTimeHandler SameTimeHandler;
    public LifelinePanel MyLifelinePanel;
    public List<LifelineButtonUI> LifelineButtons = new List<LifelineButtonUI>();
    // Where used lifelines fly to, and where the opponent's come from.
    public RectTransform LifelineTarget;
    public RectTransform OpponentLifelineOrigin;
    public float ResultShowTime = 1.5f;
    // Two right answers closer than this (seconds) are settled on screen.
    public float SameTimeWindow = 1f;

    Move _move;
    Question _question;
    List<string> _options;
    bool _clockRunning;
    bool _buttonsOpen;
    bool _answeredFirst;
    float _elapsed;
    float _myTimeMax;
    float _myDelay;
    float _openedAt;

    void Awake()
    {
        MatchManager.MatchStateUpdated += OnMatchStateUpdated;
        MatchManager.MoveSubmitted += OnMoveDecided;
        MatchManager.OpponentMoveSubmitted += OnMoveDecided;
        MatchHighlight2.AnimQuestionDone += OnQuestionShown;
        LifelinePanel.LifelinePanelDone += OnLifelinePanelDone;
        MatchView.OpponentLifelineUsed += OnOpponentLifelineUsed;
    }

    void OnDestroy()
    {
        MatchManager.MatchStateUpdated -= OnMatchStateUpdated;
        MatchManager.MoveSubmitted -= OnMoveDecided;
        MatchManager.OpponentMoveSubmitted -= OnMoveDecided;
        MatchHighlight2.AnimQuestionDone -= OnQuestionShown;
        LifelinePanel.LifelinePanelDone -= OnLifelinePanelDone;
        MatchView.OpponentLifelineUsed -= OnOpponentLifelineUsed;
    }

    void OnDisable()
    {
        _clockRunning = false;
    }

    /// <summary>
    /// Answering a new move: sets the question up; its clock starts when the highlight has brought
    /// it in.
    /// </summary>
    void OnMatchStateUpdated()
    {
        if (MatchManager.MyClientState != ClientState.Answering || MatchManager.Instance.MoveToBeSubmitted == _move)
        {
            return;
        }
        gameObject.SetActive(true);
        _move = MatchManager.Instance.MoveToBeSubmitted;
        _question = MatchManager.CurrentMatch.Questions.Find(x => x.Id == _move.QuestionId);
        _options = _question.WrongAnswers.Concat(new[] { _question.CorrectAnswer }).OrderBy(x => UnityEngine.Random.value).ToList();

        MyAnswer = 0;
        _haveAnswered = false;
        _opponentHasAnswered = false;
        _clockRunning = false;
        _buttonsOpen = false;
        _elapsed = 0;
        _myTimeMax = TotalTimeMax;
        OppTimeLeft = TotalTimeMax;
        ReadDelay = Singleton<RuleManager>.Instance.GetMaxDelayForQuestion(_question) / 1000f;
        bool moverDelayed = _move.Precision < 0;
        bool iAmMover = _move.UserId == UserManager.MyUserId;
        float delay = Mathf.Abs((float)_move.Precision);
        _myDelay = iAmMover == moverDelayed ? delay : 0;
        _oppDelay = iAmMover == moverDelayed ? 0 : delay;

        QuestionDisplay.SetQuestionText(_question.Text);
        if (!string.IsNullOrEmpty(_question.ImageUrl))
        {
            Move move = _move;
            Singleton<ImageManager>.Instance.GetImageStaqndard(_question.ImageUrl, ImageSetting.None, (bool success, Texture2D texture) =>
            {
                if (success && _move == move)
                {
                    QuestionDisplay.SetQuestionText(_question.Text, texture);
                }
            });
        }
        QuestionButtons.gameObject.SetActive(false);
        SameTimeHandler.gameObject.SetActive(false);
        MyLifelinePanel.Init(0.25f, 0.25f);

        List<LifelineState> mine = MatchManager.CurrentMatch.Lifelines.Where(x => x.UserId == UserManager.MyUserId && !x.IsUsed).ToList();
        for (int i = 0; i < LifelineButtons.Count; i++)
        {
            LifelineButtons[i].gameObject.SetActive(i < mine.Count);
            if (i < mine.Count)
            {
                LifelineButtons[i].Init(mine[i]);
            }
        }
    }

    void OnQuestionShown()
    {
        _clockRunning = _move != null && gameObject.activeInHierarchy;
    }

    void Update()
    {
        if (!_clockRunning)
        {
            return;
        }
        float dt = MatchTime.deltaTime;
        _elapsed += dt;
        OppTimeLeft = Mathf.Max(0, TotalTimeMax - _elapsed);
        if (ReadDelay > 0)
        {
            ReadDelay = Mathf.Max(0, ReadDelay - dt);
        }
        else
        {
            _myDelay = Mathf.Max(0, _myDelay - dt);
            _oppDelay = Mathf.Max(0, _oppDelay - dt);
        }
        _opponentHasAnswered = (_move.UserId == UserManager.MyUserId ? _move.OpponentAnswer : _move.Answer) != null;

        if (!_buttonsOpen && !_haveAnswered && ReadDelay <= 0 && _myDelay <= 0)
        {
            _buttonsOpen = true;
            _openedAt = _elapsed;
            QuestionButtons.gameObject.SetActive(true);
            QuestionButtons.SetButtons(_options, _question.CorrectAnswer, OnAnswerClicked);
        }
        if (!_haveAnswered && _elapsed >= _myTimeMax)
        {
            QuestionButtons.ShowCorrectAnswer();
            SubmitMyAnswer((int)AnswerChoice.NoAnswer);
        }
    }

    void OnAnswerClicked(bool correct)
    {
        SubmitMyAnswer(correct ? 1 : 2);
    }

    void SubmitMyAnswer(int choice)
    {
        _haveAnswered = true;
        _answeredFirst = !_opponentHasAnswered;
        MyAnswer = choice;
        Singleton<BotStorageManager>.Instance.StoreAnswer(MatchManager.CurrentMatch.CategoryId, choice != (int)AnswerChoice.NoAnswer, choice == 1, _elapsed - _openedAt);
        MatchManager.Instance.SubmitAnswer(new Answer(UserManager.MyUserId, _move.Id, _move.QuestionId, (int)(_elapsed * 1000), choice));
    }

    void OnMoveDecided()
    {
        if (gameObject.activeInHierarchy && MatchManager.CurrentMatch.LatestMove == _move)
        {
            _clockRunning = false;
            StartCoroutine(CR_ShowOutcome());
        }
    }

    /// <summary>
    /// Shows whether this user was right; two right answers close together, or won by the side
    /// that did not answer first here, are settled on screen by the same-time handler.
    /// </summary>
    IEnumerator CR_ShowOutcome()
    {
        QuestionButtons.ShowCorrectAnswer();
        QuestionDisplay.ShowCorrectWrong(MyAnswer == 1);

        Answer home = _move.UserId == MatchManager.CurrentMatch.HomeId ? _move.Answer : _move.OpponentAnswer;
        Answer away = home == _move.Answer ? _move.OpponentAnswer : _move.Answer;
        bool wonHere = _move.CorrectUserId == UserManager.MyUserId;
        if (home.Choice == 1 && away.Choice == 1 && (Mathf.Abs(home.TimeUsed - away.TimeUsed) < SameTimeWindow * 1000 || _answeredFirst != wonHere))
        {
            bool settled = false;
            SameTimeHandler.gameObject.SetActive(true);
            SameTimeHandler.Init(_question.CorrectAnswer, QuestionButtons.ButtonObjects[_options.IndexOf(_question.CorrectAnswer)], QuestionDisplay.QuestionArea,
                home, away, _move.UserId, () => settled = true);
            while (!settled)
            {
                yield return null;
            }
        }
        yield return new WaitForSeconds(ResultShowTime);
        if (QuestionFullyAnswered != null) QuestionFullyAnswered();
    }

    /// <summary>
    /// The lifeline step after the question is over: the overlay closes.
    /// </summary>
    void OnLifelinePanelDone()
    {
        if (gameObject.activeSelf && MatchManager.CurrentMatch.LatestMove == _move)
        {
            gameObject.SetActive(false);
            if (QuestionOverlayOut != null) QuestionOverlayOut();
        }
    }

    /// <summary>
    /// Uses one of this user's lifelines on the question, if its rule allows.
    /// </summary>
    public void UseLifeline(LifelineButtonUI button)
    {
        LifelineState state = button.lifelineState;
        if (!LifelineHelper.IsLifelineUsable(UserManager.MyUserId, MatchManager.OppUserId, state))
        {
            return;
        }
        state.Use(_move.QuestionId, _elapsed);
        button.Use(Vector3.one, LifelineTarget);

        if (state.LifelineId == GameConstants.LIFELINE_FIFTY_FIFTY_ID)
        {
            RemoveWrongOptions(2);
        }
        else if (state.LifelineId == GameConstants.LIFELINE_REMOVE_ONE_ID)
        {
            RemoveWrongOptions(1);
        }
        else if (state.LifelineId == GameConstants.LIFELINE_PLUS_THREE_ID)
        {
            _myTimeMax += 3;
        }
        else if (state.LifelineId == GameConstants.LIFELINE_PLUS_FOUR_ID)
        {
            _myTimeMax += 4;
        }
        else if (state.LifelineId == GameConstants.LIFELINE_PLUS_FIVE_ID)
        {
            _myTimeMax += 5;
        }
        else if (state.LifelineId == GameConstants.LIFELINE_FAIR_START_ID)
        {
            _myDelay = 0;
        }
        MatchManager.Instance.UseLifeline(state);
    }

    void RemoveWrongOptions(int count)
    {
        foreach (string wrong in _options.Where(x => x != _question.CorrectAnswer).Take(count).ToList())
        {
            _options.Remove(wrong);
        }
        if (_buttonsOpen)
        {
            QuestionButtons.SetButtons(_options, _question.CorrectAnswer, OnAnswerClicked);
        }
    }

    /// <summary>
    /// The opponent's lifeline flies in; a tackle delays this user's answer, a mirror turns its
    /// lifeline buttons round.
    /// </summary>
    void OnOpponentLifelineUsed(LifelineState state)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        MyLifelinePanel.OpponentUseLifeline(Vector3.one, OpponentLifelineOrigin, LifelineTarget, state);
        if (state.LifelineId == GameConstants.LIFELINE_TACKLE_ID)
        {
            _myDelay += 3;
        }
        else if (state.LifelineId == GameConstants.LIFELINE_MIRROR_ID)
        {
            foreach (LifelineButtonUI button in LifelineButtons)
            {
                button.UsedMirror();
            }
        }
    }
}
