/*
 * Drives the name-search minigame. Begin resets scoring, makes sure a board exists and starts
 * RunGame, or ends at once when the context has no questions. RunGame fades out the description
 * and plays boards through RunQuestion for as long as the previous board had at least one name
 * found. It then shows game over, stores the score and hands off to the post-game cards and
 * buttons. Each board adds one InnerAnswer to _answers, the board's found callback marks names in
 * the newest one, and EvalPoints recomputes the total from all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Think.Attributes;
using Think.Common;
using Think.Data.Managers;
using UnityEngine;
using UnityEngine.UI;

public class NameSearchFlow : MonoBehaviour, IMiniGameFlowComponent
{
  public RectTransform MainTransform => transform as RectTransform;

  public NameSearchBoard Board;
  public MiniGameTimer Timer;
  public GameObject BoardPrefab;
  public Text ScoreText;

  Action<bool> _endAction;
  MiniGameContext _context;
  Think.Data.Models.MiniGame _game;

  Color _feedbackColor;
  int _points = 0;
  /// <summary>
  /// Result of one board. A board counts as correct when any name was found; its score is streak ×
  /// (100 + 10 × board number) × names found. For example, board 3 after two correct boards, with
  /// two names found, scores 3 × 130 × 2 = 780.
  /// </summary>
  internal class InnerAnswer
  {
    public bool IsCorrect { get { return answers.Exists(x => x == true); } }
    public int InARow { get { return IsCorrect == false ? 0 : (this._inarow + 1); } }
    public int GetScore { get { return IsCorrect == false ? 0 : ((int)(InARow * (100f + BoardsPlayed * 10f) * answers.Count(x => x == true))); } }
    public float AnswerTimeMultiplier = 0f;
    int _inarow = 0;
    public int BoardsPlayed = 0;
    private List<bool> answers;

    /// <summary>
    /// Starts with every name unfound; inarow is the streak of correct boards before this one.
    /// </summary>
    public InnerAnswer(int namesToFind, int boardNumber, int inarow)
    {
      BoardsPlayed = boardNumber;
      answers = new List<bool>();
      for (int i = 0; i < namesToFind; i++)
        answers.Add(false);

      _inarow = inarow;
    }

    /// <summary>
    /// index is the board's running found count minus one, so it follows the order of finds, not
    /// which name was found.
    /// </summary>
    public void SetNameFound(int index)
    {
      answers[index] = true;
    }
  }
  int _boardsPlayed = 0;
  List<InnerAnswer> _answers = new List<InnerAnswer>();

  int _questionIndex = 0;

  public GameObject DescriptionObject;
  public Text Descriptiontext;
  public CanvasGroup DescriptionCanvas;

  /// <summary>
  /// Per-board time is TimeBase plus TimeExtraPrWord for each name after the first. It shrinks on
  /// later boards but never below the floor computed in RunQuestion.
  /// </summary>
  public float TimeExtraPrWord = 2.5f;
  public float TimeBase = 10f;
  public float TimeMinimum = 3f;

  public void Begin(Think.Data.Models.MiniGame game, MiniGameContext context, Action<bool> endAction)
  {
    _endAction = endAction;
    _context = context;
    _game = game;
    _points = 0;
    _boardsPlayed = 0;
    _questionIndex = 0;
    _answers = new List<InnerAnswer>();

    _feedbackColor = ColorManager.ParseHex(game.BackgroundFontColor);
    _feedbackColor.a = 1f;

    ScoreText.color = ColorManager.ParseHex(game.BackgroundFontColor);

    if (Board == null)
    {
      var board = Instantiate(BoardPrefab, transform);
      Board = board.GetComponent<NameSearchBoard>();
    }

    // With no questions there is no board to play: the game ends.
    if (context.SortedQuestions.Count == 0)
    {
      endAction(false);
      return;
    }

    StartCoroutine(RunGame());
  }

  /// <summary>
  /// Shows the first question's text while the game fades in; RunGame hides it later.
  /// </summary>
  public void FadeInStarted(Think.Data.Models.MiniGame game, MiniGameContext context)
  {
    DescriptionObject.SetActive(true);
    if (context.SortedQuestions.Count > 0)
      Descriptiontext.text = context.SortedQuestions.First().Content;
    DescriptionCanvas.alpha = 1f;
  }

  public void FadeOutEnded(Think.Data.Models.MiniGame game, MiniGameContext context)
  {
  }

  public void PreloadResources(Think.Data.Models.MiniGame game, MiniGameContext context)
  {
  }

  public void ResetAll()
  {
  }

  public bool ShoulShowFlow(Think.Data.Models.MiniGame game, MiniGameContext context)
  {
    return true;
  }

  IEnumerator RunGame()
  {
    yield return new WaitForSeconds(2f);

    float timer = 0f;
    while (timer <= 0.3f)
    {
      timer += Time.deltaTime;

      DescriptionCanvas.alpha = Mathf.Lerp(1f, 0f, timer / 0.3f);

      yield return null;
    }

    DescriptionObject.SetActive(false);
    DescriptionCanvas.alpha = 0f;

    bool ContinueToNextBoard = true;

    while (ContinueToNextBoard)
    {
      _boardsPlayed++;
      yield return StartCoroutine(RunQuestion());
      // The run stops after the first board on which no name was found.
      ContinueToNextBoard = _answers[_answers.Count - 1].IsCorrect;
    }

    bool gameOverDone = false;

    (_context.Controller.GameOverDisplay as StandardGameOver).transform.SetParent(transform);

    // Scoring waits until the game-over display reports completion.
    _context.Controller.GameOverDisplay.SetGameOver(Singleton<LanguageManager>.Instance.GetString("MINIGAME_GAME_OVER_TIME_IS_UP").ToUpper(),
                                                    Color.white,
                                                    ColorManager.ParseHex(_game.BackgroundFontColor),
                                                    false,
                                                    () => { gameOverDone = true; });

    while (gameOverDone == false)
    {
      yield return null;
    }

    _context.SetFinalScoreForGame(_points, true);
    Singleton<FacebookConnectionManager>.Instance.LogEvent("MiniGameCompleted");

    // This round's result cards, then Try again / Continue; Continue goes on to the next flow.
    var controller = _context.Controller;
    controller.PostGameCards.StartAnimating(() => controller.PostGameStandardButtons.Show(() =>
    {
      controller.PostGameCards.Hide();
      controller.PostGameStandardButtons.Hide();
      if (_endAction != null)
        _endAction(true);
    }));
  }

  IEnumerator RunQuestion()
  {
    var question = GetNextQuestion();
    bool questionDone = false;
    bool clueShown = false;
    // The answer's names are comma-separated; the board is 7 columns by 11 rows.
    int nameCount = Board.Init(question.Correct.Split(','), (int count) =>
    {
      DebugManager.Log("Word found: " + count);
      _answers[_answers.Count - 1].SetNameFound(count - 1);
      EvalPoints();
    },
      () => { questionDone = true; }, 7, 11, -75);

    Board.SetVisible(true);
    Board.SetActive(true);

    DebugManager.Log("Corrects: " + question.Correct);

    // Added after Init, before any drag can report a find. GetAnswersInARow here still covers only
    // earlier boards, and all of them were correct, since RunGame stops after an incorrect one.
    _answers.Add(new InnerAnswer(nameCount, _boardsPlayed, GetAnswersInARow));
    // With the defaults and 3 names, the full time is 10 + 2 × 2.5 = 15 s. On board 5 it drops to
    // 15 - 4 × 0.5 = 13 s, against a floor of 3 + 2 × 2.5 / 3 ≈ 4.67 s.
    float currentBoardTimeMax = TimeBase + (nameCount - 1) * TimeExtraPrWord;
    float BoardTimeLeft = Mathf.Max(currentBoardTimeMax - ((_boardsPlayed - 1) * 0.5f), TimeMinimum + ((nameCount - 1) * (TimeExtraPrWord / 3f)));
    float timeStampContinue = Time.time + BoardTimeLeft;

    Timer.StartTimer(_context.Controller.Timer, BoardTimeLeft, false);

    // Ends when the board reports all names found or the deadline passes. BoardTimeLeft is a
    // separate countdown used only for the clue.
    while (questionDone == false && timeStampContinue > Time.time)
    {
      BoardTimeLeft -= Time.deltaTime;

      // One clue per board, only on the first five boards. It appears once under 5 seconds remain
      // and BoardTimeLeft is more than a second below the board's full time.
      if (_boardsPlayed <= 5 && clueShown == false && BoardTimeLeft < 5f && BoardTimeLeft < currentBoardTimeMax - 1f)
      {
        clueShown = true;
        Board.ShowClue();
      }

      yield return null;
    }

    // Deactivating scores any selection still held, then ShowUnPicked reveals missed names. The
    // 2.35 s wait keeps that on screen before the next board.
    Board.SetActive(false);
    Board.ShowUnPicked();

    float timer = 2.35f;

    while (timer > 0)
    {
      timer -= Time.deltaTime;
      yield return null;
    }
  }

  Think.Data.Models.QuestionBoolean GetNextQuestion()
  {
    int index = _questionIndex;
    // Wraps around so questions repeat when the list runs out; Begin ends a game whose list is
    // empty before it gets here.
    while (index >= _context.SortedQuestions.Count)
      index -= _context.SortedQuestions.Count;
    _questionIndex++;
    return _context.SortedQuestions[index];
  }

  /// <summary>
  /// Recomputes the total from every board so far and shows a multiplier when the current streak
  /// exceeds 1. The sum then passes through the manager's CalcScore before display.
  /// </summary>
  void EvalPoints()
  {
    _points = 0;
    for (int i = 0; i < _answers.Count; i++)
      _points += _answers[i].GetScore;

    if (_answers.Count > 0 && _answers[_answers.Count - 1].InARow > 1)
      _context.Controller.FeedbackDisplay.GiveFeedback("X" + _answers[_answers.Count - 1].InARow, _feedbackColor, 1f);

    _points = (int)Singleton<MiniGameManager>.Instance.CalcScore(_points, _game.GameTypeEnum);

    ScoreText.text = Singleton<LanguageManager>.Instance.FormatCashValueSimple(_points) + " POINTS";
  }

  /// <summary>
  /// Counts consecutive correct boards from the newest backwards, stopping at the first incorrect
  /// one.
  /// </summary>
  int GetAnswersInARow
  {
    get
    {
      int inarow = 0;

      for (int i = _answers.Count - 1; i >= 0; i--)
      {
        if (_answers[i].IsCorrect)
          inarow++;
        else
          return inarow;
      }
      return inarow;
    }
  }
}
