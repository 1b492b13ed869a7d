/*
 * Fetches a mini game's questions before play begins. Begin stores the game, context and end
 * callback, then starts a coroutine that asks the mini game manager for questions and yields every
 * frame until the fetch callback sets a flag. On a non-empty result the questions go into the
 * shared context, media downloads start for up to five of them, and the flow reports success; on a
 * null or empty result a notice is shown and the flow reports failure. Non-quickie games get their
 * questions sorted by use count with ties shuffled. ResetAll clears the flag, and Begin does not,
 * so a later run only waits again after ResetAll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Think.Data.Models;

public class GettingDataFlow : MonoBehaviour, IMiniGameFlowComponent
{
    MiniGame CurrentMiniGame;

    private Action<bool> _endAction;
    private MiniGameContext _context;

    public GameObject FetchingQuestionsText;

    /// <summary>
    /// Set only by the fetch callback and polled by GetDataLoop; only ResetAll sets it back to
    /// false.
    /// </summary>
    private bool _hasData = false;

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

    public void Begin(MiniGame game, MiniGameContext context, System.Action<bool> endAction)
    {
        CurrentMiniGame = game;

        _endAction = endAction;
        _context = context;
        StartCoroutine(GetDataLoop());
    }

    public void ResetAll()
    {
        _hasData = false;
    }

    public IEnumerator GetDataLoop()
    {
        List<QuestionBoolean> questions = new List<QuestionBoolean>();

        FetchingQuestionsText.SetActive(true);
        // The callback replaces the local list and sorts it before raising the flag, so the
        // waiting loop always resumes with the final order.
        Singleton<MiniGameManager>.Instance.GetQuestionsForMinigame(CurrentMiniGame, delegate(List<QuestionBoolean> data)
        {
            questions = data;
            if(_context.Game.GameTypeEnum != MiniGameTypes.QUICKIE)
            {
                questions.Sort(new QuestionBooleanSorter());
            }
            _hasData = true;
        });

        // If the callback ran synchronously the flag is already true and the loop is skipped
        // without yielding.
        while (!_hasData) 
            yield return false;

        if (questions != null && questions.Count > 0)
        {
            _context.SortedQuestions = questions;

            // Clamp caps the downloads at the first five questions: with 3 questions all 3 start,
            // with 12 only indexes 0 to 4 do.
            for(int i = 0; i < Mathf.Clamp(_context.SortedQuestions.Count, 0, 5); i++)
            {
                _context.SortedQuestions[i].StartMediaDownloadForQuestion();
            }

            // Success is reported before the quickie-only preparation below, so that work runs
            // after the flow has already ended.
            _endAction.Invoke(true);

            if(_context.Game.GameTypeEnum == MiniGameTypes.QUICKIE)
            {
                foreach(var q in questions)
                    q.ExtractAnswrsAndAnswerMediaURLs();

                // Only the first question's answer media is downloaded here.
                questions[0].StartDownloadOfAnswerMedia();
            }
        }
        else
        {
            Singleton<NotificationManager>.Instance.AddMessage(string.Empty, Singleton<LanguageManager>.Instance.GetString("MINIGAME_NO_QUESTIONS"));
            _endAction.Invoke(false);
        }
        // Reached in both branches, so the fetching text is always hidden once the coroutine
        // finishes.
        FetchingQuestionsText.SetActive(false);
    }

    private void StartMediaDownloadForQuestion(QuestionBoolean question)
    {
        // Questions without a media URL are skipped; a failed download leaves MediaTexture null
        // rather than a texture.
        if (!string.IsNullOrEmpty(question.MediaUrl))
            Singleton<ImageManager>.Instance.GetImageStaqndard(question.MediaUrlFull, ImageSetting.DontCacheOnClient, delegate(bool success, Texture2D tex)
            {
                question.MediaTexture = success == true ? tex : null;
            });
    }

    public void FadeInStarted(MiniGame game, MiniGameContext context)
    {
    }

    public void FadeOutEnded(MiniGame game, MiniGameContext context)
    {
    }

    /// <summary>
    /// Orders by ascending UseCount and breaks ties by an order drawn at random for each sorter,
    /// so questions with equal counts are shuffled.
    /// </summary>
    public class QuestionBooleanSorter : IComparer<QuestionBoolean>
    {
        /// <summary>
        /// Drawn once per sorter, so every comparison in one sort uses the same seed and the order
        /// stays consistent within that sort.
        /// </summary>
        readonly int _seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);

        public int Compare(QuestionBoolean a, QuestionBoolean b)
        {
            if (a.UseCount > b.UseCount)
                return 1;
            if (a.UseCount < b.UseCount)
                return -1;
            // Example: equal UseCount, id hashes 5 and 9, seed 12 gives 5^12 = 9 and 9^12 = 5, so
            // the second question sorts first.
            return (a.Id.GetHashCode() ^ _seed).CompareTo(b.Id.GetHashCode() ^ _seed);
        }
    }
}
