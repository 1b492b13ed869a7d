using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

/// <summary>
/// Mini games (issue 11): the entry page with the weekly highscores and the challenges, a
/// name-search round to game over, the personal best and the rank, a challenge after a round, try
/// again or leave, the board's tiles and own size, a game without questions, and the order of the
/// questions.
/// </summary>
[Collection("game")]
public class MiniGameTests
{
    static readonly Guid PremierLeague = new Guid("92ddf7d3-faea-43f3-abaa-ec604a2fe873");
    static readonly Guid WorldCup = new Guid("5cba7003-8736-560f-9e87-42d75b098cd1");
    static readonly Guid Merseyside = new Guid("5343576c-7db4-58c0-864d-dcd5b7ad1d45");
    static readonly Guid Anna = new Guid("0a41e885-1837-53c1-9bce-f8f90bb6b5b3");

    readonly GameFixture _fixture;

    public MiniGameTests(GameFixture fixture)
    {
        _fixture = fixture;
        _fixture.GoHome();
        // A game left running by an earlier test ends first.
        Engine.Run(() =>
        {
            foreach (var c in UnityEngine.Object.FindObjectsOfType<MiniGameController>()) UnityEngine.Object.Destroy(c.gameObject);
            MiniGameManager.IsPlaying = false;
        });
        _fixture.Host.RunFrames(0.1f);
    }

    MiniGameEntryPageNew OpenPage(Guid miniGameId)
    {
        Engine.Run(() => PageController.Instance.ShowMiniGameEntryPage(miniGameId, false));
        var page = (MiniGameEntryPageNew)PageController.Instance.pages.First(x => x is MiniGameEntryPageNew);
        // Loaded: the game is in (the load overlay gone) and so is this week's ranking (the
        // rows of an earlier showing are gone after a frame).
        _fixture.Host.RunFrames(0.1f);
        Assert.True(_fixture.Host.RunUntil(() => !page.LoadOverlay.gameObject.activeSelf && (page.LastWeekScroller.content.childCount > 0 || page.RankingNoContent.gameObject.activeSelf)));
        return page;
    }

    /// <summary>Taps play on the page (and through the tutorial the first time); the round's
    /// first board is up when this returns.</summary>
    MiniGameController Play(MiniGameEntryPageNew page)
    {
        var hadTutorial = TutorialManager.Instance.HasHadTutorial(TutorialType.minigame_namesearch);
        Engine.Run(page.StartMiniGamTap);
        _fixture.Host.RunFrames(0.5f);
        if (!hadTutorial) Engine.Run(NotificationManager.Instance.OptionYes);
        var controller = Active<MiniGameController>();
        Assert.NotNull(controller);
        return controller;
    }

    /// <summary>Runs until the flow puts up its next board.</summary>
    NameSearchBoard NextBoard(Action<int> previous, float maxSeconds = 40f)
    {
        NameSearchBoard board = null;
        Assert.True(_fixture.Host.RunUntil(() => (board = Active<NameSearchBoard>()) != null && board.WhenWordFound != null && board.WhenWordFound != previous, maxSeconds));
        return board;
    }

    /// <summary>Drags over the tiles of n of the round's names that the board shows.</summary>
    static void FindNames(NameSearchBoard board, MiniGameController controller, int n)
    {
        var tiles = board.LettersOld.ToDictionary(x => ((int)x.BoardPosition.x, (int)x.BoardPosition.y));
        var names = controller.Context.SortedQuestions.SelectMany(q => q.Correct.Split(','));
        foreach (var name in names.Select(x => Place(tiles, x)).Where(x => x != null).Take(n))
        {
            Engine.Run(() =>
            {
                board.DragBegin(null);
                foreach (var tile in name) tile.SetPressed();
                board.DragEnd(null);
            });
        }
    }

    /// <summary>The tiles (row, column) that spell the name left to right or top to bottom.</summary>
    static List<NameSearchLetter> Place(Dictionary<(int, int), NameSearchLetter> tiles, string name)
    {
        foreach (var start in tiles.Keys)
        {
            foreach (var step in new[] { (0, 1), (1, 0) })
            {
                var path = Enumerable.Range(0, name.Length).Select(i => (start.Item1 + i * step.Item1, start.Item2 + i * step.Item2)).ToList();
                if (path.All(p => tiles.ContainsKey(p) && tiles[p].text.text == name[path.IndexOf(p)].ToString())) return path.Select(p => tiles[p]).ToList();
            }
        }
        return null;
    }

    /// <summary>Plays boards finding the given number of names each, then waits for the end of
    /// the round: the result card, then (not before) Try again / Continue. Returns the card.</summary>
    MiniGameHighscoreCard EndOfRound(MiniGameController controller, params int[] namesPerBoard)
    {
        Action<int> previous = null;
        foreach (var n in namesPerBoard)
        {
            var board = NextBoard(previous);
            previous = board.WhenWordFound;
            FindNames(board, controller, n);
        }
        MiniGameHighscoreCard card = null;
        Assert.True(_fixture.Host.RunUntil(() => (card = Active<MiniGameHighscoreCard>()) != null && card.ContentParent.activeSelf, 60f));
        Assert.Null(Active<PostGameStandardButtons>());
        Assert.True(_fixture.Host.RunUntil(() => Active<PostGameStandardButtons>() != null));
        // No further board came after the last one played.
        Assert.Equal(previous, Active<NameSearchBoard>().WhenWordFound);
        return card;
    }

    /// <summary>Plays a round to its end, then Continue; waits for the challenge flow.</summary>
    MiniGameChallengeFlow PlayRound(MiniGameController controller, params int[] namesPerBoard)
    {
        EndOfRound(controller, namesPerBoard);
        Engine.Run(() => controller.PostGameStandardButtons.ContinueClick());
        MiniGameChallengeFlow flow = null;
        // The flow begins once faded in: its own header shows in place of the game's.
        Assert.True(_fixture.Host.RunUntil(() => (flow = Active<MiniGameChallengeFlow>()) != null && flow.GetComponent<CanvasGroup>().interactable && flow.InternalHeaderObject.activeSelf));
        Assert.Null(Active<PostGameStandardButtons>());
        return flow;
    }

    static List<string> Texts<T>(Func<T, Text> text) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Where(x => x.gameObject.activeInHierarchy).Select(x => text(x).text).ToList();
    }

    [Fact]
    public void EntryPage_ShowsThisAndLastWeeksHighscores_AndChallengesWithFriends()
    {
        _fixture.MakeFriend(Ben);
        _fixture.Post("ben-token", "minigame-challenges/Challenge", new { challenge = new MiniGameChallenge { MiniGameId = WorldCup, ReceiverId = UserManager.MyUserId, ChallengerScore = 321 } });
        Engine.Run(() => MiniGameChallengeManager.Instance.RefreshData());
        // The new challenge lights the footer's dot.
        Assert.True(_fixture.Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<FooterElementSearch>().NewNotificationDotSVG.gameObject.activeSelf));

        var page = OpenPage(WorldCup);
        Assert.Equal("WORLD CUP NAME HUNTER", page.QuizTitle.text);
        // Nobody has played it this week; last week Ben did.
        Assert.True(page.RankingNoContent.gameObject.activeSelf);
        Assert.Empty(Texts<MiniGameHighscoreFriendCard>(x => x.NameText));
        Engine.Run(page.LastWeekClick);
        Assert.True(_fixture.Host.RunUntil(() => Texts<MiniGameHighscoreFriendCard>(x => x.NameText).Contains("BEN WALKER")));
        Assert.Equal("760", Texts<MiniGameHighscoreFriendCard>(x => x.HighscoreText).Single());
        Assert.Equal("THIS WEEK", page.NextWeekText.text);

        // Ben's challenge waits for the user's answer.
        Assert.False(page.ChallengeNoContent.gameObject.activeSelf);
        var row = UnityEngine.Object.FindObjectsOfType<MiniGameChallengeElement>().Single(x => x.gameObject.activeInHierarchy);
        Assert.Equal("BEN WALKER", row.ChallengerName.text);
        Assert.Equal(LanguageManager.Instance.GetString("__YOU").ToUpper(), row.ReceiverName.text);
        Assert.True(row.StartQuizButton.activeSelf);

        // Ben's card set up again, in the long form, for a player who is no friend: a tap opens
        // that player's profile.
        User stranger;
        _fixture.NewPlayer("Erin", out stranger);
        var card = UnityEngine.Object.FindObjectsOfType<MiniGameHighscoreFriendCard>().First(x => x.gameObject.activeInHierarchy);
        Engine.Run(() =>
        {
            card.Init(stranger.Id, WorldCup, 0, stranger.FullName, "1.", false, stranger.ImageUrl, Color.white, "1", true, false);
            card.OnClick();
        });
        var profile = (UserPage)PageController.Instance.currentPage;
        Assert.True(_fixture.Host.RunUntil(() => profile.Header.text == stranger.FullName));
    }

    [Fact]
    public void NameSearchRound_IsScoredByStreakAndBoard_EndsAtTheFirstBoardWithNoName_AndSavesTheScore()
    {
        var page = OpenPage(PremierLeague);
        var controller = Play(page);
        // Board 1: 2 names in a streak of 1 = 1 * (100 + 10) * 2; board 2: 1 name in a streak of
        // 2 = 2 * (100 + 20) * 1; board 3: none, game over.
        PlayRound(controller, 2, 1, 0);

        Assert.Equal(460, controller.Context.GameScore);
        Assert.Equal("460 POINTS", Active<NameSearchFlow>().ScoreText.text);
        Assert.Equal("TIME IS UP", Active<StandardGameOver>().GameOver.ReasonText.text);
        // No other test scores as much here: it is the new personal best, saved on the server.
        Assert.Equal(460, MiniGameHighscoreManager.Instance.GetHighscoreForMinigame(PremierLeague));
        Assert.True(_fixture.Host.RunUntil(() => { lock (Store) return Store.Scores.Any(x => x.UserId == UserManager.MyUserId && x.MiniGameId == PremierLeague && x.Score == 460); }));
        Engine.Run(() => controller.CloseButton.CloseClick());
    }

    [Fact]
    public void AScoreAboveTheWeeksBestBecomesThePersonalBest_OneBelowDoesNot()
    {
        MiniGame game = null;
        Engine.Run(() => MiniGameManager.Instance.GetMiniGame(Merseyside, g => game = g));
        Assert.True(_fixture.Host.RunUntil(() => game != null));
        Func<int> sent = () => { lock (Store) return Store.Scores.Count(x => x.UserId == UserManager.MyUserId && x.MiniGameId == Merseyside); };
        var sentBefore = sent();
        var best = MiniGameHighscoreManager.Instance.GetHighscoreForMinigame(Merseyside);

        var finished = new List<int>();
        Action<int> onFinished = finished.Add;
        MiniGameController.MiniGameFinished += onFinished;
        try
        {
            Engine.Run(() =>
            {
                var controller = new GameObject("controller").AddComponent<MiniGameController>();
                controller.Context = new MiniGameContext(controller, game);
                controller.Context.SetFinalScoreForGame(best + 100);
                controller.Context.SetFinalScoreForGame(best + 50);
                UnityEngine.Object.Destroy(controller.gameObject);
            });
        }
        finally
        {
            MiniGameController.MiniGameFinished -= onFinished;
        }

        Assert.Equal(new[] { best + 100, best + 50 }, finished);
        Assert.Equal(best + 100, MiniGameHighscoreManager.Instance.GetHighscoreForMinigame(Merseyside));
        Assert.True(_fixture.Host.RunUntil(() => sent() == sentBefore + 1));
        _fixture.Host.RunFrames(0.5f);
        Assert.Equal(sentBefore + 1, sent());
        var ranking = JsonConvert.DeserializeObject<List<MiniGameHighscore>>(_fixture.Post("ben-token", "minigamehighscores/GetHighscoresFromWeek", new { miniGameId = Merseyside, week = 0 }));
        Assert.Equal(best + 100, ranking.Single(x => x.UserId == UserManager.MyUserId).Score);

        // Ben below the user this week and Anna above last week: the user ranks first this week.
        _fixture.Post("ben-token", "minigamehighscores/SetHighscore", new { miniGameId = Merseyside, score = 1 });
        lock (Store) Store.Scores.Add(new MiniGameHighscore { MiniGameId = Merseyside, UserId = Anna, Score = best + 1000, MadeOn = DateTime.UtcNow.AddDays(-7) });
        Engine.Run(() => MiniGameHighscoreManager.Instance.ForceRefreshData());
        Assert.True(_fixture.Host.RunUntil(() => MiniGameHighscoreManager.Instance.Highscores.Exists(x => x.MiniGameId == Merseyside && x.UserId == Anna)));
        Assert.Equal(1, MiniGameHighscoreManager.Instance.GetCurrentRankingForMinigame(Merseyside));
    }

    [Fact]
    public void ChallengeSentAfterARound_ShowsInTheFriendsChallengeList()
    {
        _fixture.MakeFriend(Ben);
        var page = OpenPage(PremierLeague);
        var controller = Play(page);
        var flow = PlayRound(controller, 1, 0);
        var score = controller.Context.GameScore;

        MiniGameChallengeSelectorElement ben = null;
        Assert.True(_fixture.Host.RunUntil(() => (ben = UnityEngine.Object.FindObjectsOfType<MiniGameChallengeSelectorElement>().FirstOrDefault(x => x.gameObject.activeInHierarchy && x.Name.text == "Ben Walker")) != null));
        Engine.Run(() => ben.OnToggleChanged(true));
        Engine.Run(flow.SendClick);
        // Sending ends the last flow: the game is left.
        Assert.True(_fixture.Host.RunUntil(() => !MiniGameManager.IsPlaying));

        var bens = JsonConvert.DeserializeObject<List<MiniGameChallenge>>(_fixture.Post("ben-token", "minigame-challenges/GetIncompletedChallengesForUser", new { }));
        var challenge = bens.Last(x => x.ChallengerId == UserManager.MyUserId && x.MiniGameId == PremierLeague);
        Assert.Equal(score, challenge.ChallengerScore);
        Assert.Contains(Ben, MiniGameChallengeManager.Instance.RecentInteractions);
    }

    [Fact]
    public void EndOfRound_CardByScoreAgainstTheBest_ThenTryAgainStartsANewRoundEveryTime_AndCloseLeavesTheGame()
    {
        // A game no one has played yet, in no topic's list.
        var page = OpenPage(NewGameLike(PremierLeague, game => game.TopicIdsString = null));
        var controller = Play(page);
        var language = LanguageManager.Instance;
        Assert.Null(Active<PostGameStandardButtons>());

        // 1 name on board 1 = 110, the first best.
        var card = EndOfRound(controller, 1, 0);
        Assert.Equal(language.GetString("MINIGAME_SCORECARD_NEW_HIGHSCORE_HEADER").ToUpper(), card.Header.text);

        for (var i = 0; i < 3; i++)
        {
            var last = Active<NameSearchBoard>().WhenWordFound;
            Engine.Run(() => controller.PostGameStandardButtons.TryAgainClick());
            var board = NextBoard(last);
            Assert.Null(Active<PostGameStandardButtons>());
            Assert.False(card.ContentParent.activeInHierarchy);
            // The first board is the question that the description showed.
            var tiles = board.LettersOld.ToDictionary(x => ((int)x.BoardPosition.x, (int)x.BoardPosition.y));
            var question = controller.Context.SortedQuestions[0];
            Assert.Equal(question.Content, Active<NameSearchFlow>().Descriptiontext.text);
            Assert.Contains(question.Correct.Split(','), name => Place(tiles, name) != null);
            // Nothing found: below the best of 110; the third time 1 name on board 1, a tie with it.
            card = EndOfRound(controller, i < 2 ? new[] { 0 } : new[] { 1, 0 });
            Assert.Equal(language.GetString("MINIGAME_SCORECARD_NOT_BEST_HEADER").ToUpper(), card.Header.text);
            Assert.Equal(language.GetString("MINIGAME_SCORECARD_NOT_BEST").Replace("{score}", "110"), card.SubText.text);
        }

        Engine.Run(() => controller.CloseButton.CloseClick());
        Assert.True(_fixture.Host.RunUntil(() => controller == null));
        Assert.False(MiniGameManager.IsPlaying);
        Assert.Same(page, PageController.Instance.currentPage);
    }

    [Fact]
    public void TheBoard_ShowsATileAtOnceWhole_AndSetUpAtItsDefaultSizeHoldsTheNames()
    {
        var controller = Play(OpenPage(PremierLeague));
        var board = NextBoard(null);
        _fixture.Host.RunFrames(1.5f);

        // A tile hidden with its animation, then shown at once.
        var tile = board.LettersOld[0];
        Engine.Run(() => tile.SetVisible(false));
        _fixture.Host.RunFrames(0.5f);
        Engine.Run(() => tile.SetVisible(true, true));
        Assert.Equal(Vector3.one, tile.Content.localScale);

        // Init's own size, 6 by 7.
        var names = new[] { "SAKA", "RICE" };
        var count = -1;
        Engine.Run(() => count = board.Init(names, null, null));
        Assert.Equal(2, count);
        var tiles = board.LettersOld.ToDictionary(x => ((int)x.BoardPosition.x, (int)x.BoardPosition.y));
        Assert.Equal(42, tiles.Count);
        Assert.All(names, name => Assert.NotNull(Place(tiles, name)));
        Engine.Run(() => controller.CloseButton.CloseClick());
    }

    /// <summary>A new mini game in the server's store: a copy of the given one with an id of its
    /// own, changed as given.</summary>
    static Guid NewGameLike(Guid original, Action<MiniGame> change)
    {
        var id = Guid.NewGuid();
        lock (Store)
        {
            var game = GameServer.Store.Copy(Store.MiniGames.First(x => x.Id == original));
            game.Id = id;
            change(game);
            Store.MiniGames.Add(game);
        }
        return id;
    }

    [Fact]
    public void GettingData_WithNoQuestions_EndsTheGameWithItsMessage()
    {
        // A game with an empty question list, and one whose questions come back as nothing.
        foreach (var questions in new[] { new List<QuestionBoolean>(), null })
        {
            var controller = Play(OpenPage(NewGameLike(WorldCup, game => game.Questions = questions)));

            Assert.True(_fixture.Host.RunUntil(() => controller == null));
            Assert.False(MiniGameManager.IsPlaying);
            Assert.True(NotificationManager.Instance.MessageText.gameObject.activeSelf);
            Assert.Equal(LanguageManager.Instance.GetString("MINIGAME_NO_QUESTIONS"), NotificationManager.Instance.MessageText.text);
            Engine.Run(NotificationManager.Instance.MessageOk);
        }
    }

    [Fact]
    public void QuestionsOfEqualUseCount_SortLeastUsedFirst_WithoutFailing()
    {
        // As a game's questions come: most never used, a few once.
        var questions = Enumerable.Range(0, 40).Select(i => new QuestionBoolean { Id = Guid.NewGuid(), UseCount = i % 8 == 0 ? 1 : 0 }).ToList();
        for (var i = 0; i < 3000; i++)
        {
            questions.Sort(new GettingDataFlow.QuestionBooleanSorter());
            Assert.Equal(35, questions.FindIndex(x => x.UseCount == 1));
        }
    }
}
