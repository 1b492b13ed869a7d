/*
 * Shared state passed through a mini game's flow steps: the controller, the game, the sorted
 * questions and the final score. SetFinalScoreForGame records the score, optionally raises the
 * stored highscore, and then tells the controller the game finished. ExitMiniGame forwards to the
 * controller only when one is set.
 */
using UnityEngine;
using Think.Data.Models;
using System.Collections.Generic;

public class MiniGameContext
{
    /// <summary>
    /// Stays -1 until SetFinalScoreForGame is called.
    /// </summary>
    public int GameScore = -1;
    public MiniGameController Controller;
    public MiniGame Game;
    public List<QuestionBoolean> SortedQuestions = new List<QuestionBoolean>();

    public MiniGameContext() { }
    public MiniGameContext(MiniGameController controller, MiniGame game)
    {
        Controller = controller;
        Game = game;
    }

    public void ExitMiniGame()
    {
        if (Controller != null)
            Controller.ExitMiniGame();
    }

    public void SetFinalScoreForGame(int newScore, bool useHighscore = true)
    {
        GameScore = newScore;

        if(useHighscore)
        {
            var _mScore = Singleton<MiniGameHighscoreManager>.Instance.GetHighscoreObjectForMinigame(Game.Id, UserManager.Instance.CurrentUser.Id, true);
            // Saved only on improvement: with no record a score of 0 is not saved; with a record
            // of 50 a score of 50 is not saved, 51 is.
            if (_mScore == null && newScore > 0 || _mScore != null && newScore > _mScore.Score)
            {
                Singleton<MiniGameHighscoreManager>.Instance.SetMyHighscoreForMinigame(Game.Id, newScore);
            }
        }

        // Unlike ExitMiniGame there is no null check here, so Controller must be set before
        // calling.
        Controller.MarkGameFinished(newScore);
    }
}
