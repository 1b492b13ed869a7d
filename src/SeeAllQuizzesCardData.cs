using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Closes a group of quizzes that share a tag; a tap searches the quizzes with that tag.
/// </summary>
public class SeeAllQuizzesCardData : CardData
{
    private string _tag;

    public SeeAllQuizzesCardData(List<CardData> quizzes)
    {
        // The group's tag is the one that every quiz in it carries and no other online quiz does,
        // as the quiz list groups all the online quizzes with its tag.
        _tag = quizzes[0].Tags.First(t => quizzes.All(q => q.Tags.Contains(t)) && CategoryManager.Instance.OnlineQuizzesList.Count(c => c.GetSearchTags().Contains(t)) == quizzes.Count);

        HeaderCenter = LanguageManager.Instance.GetString("CARD_SEE_ALL_QUIZZES").Replace("{0}", quizzes.Count.ToString()).ToUpper();
        HeaderCenterColor = "#5caade";
        AdjustedHeight = 80;
        Height = 80;
        CanFavorite = false;
        CanExpand = false;
    }

    public override void OnTap()
    {
        TransitionManager.Instance.GoForceSearch(_tag, ScrollerViewSearch.SearchType.QUIZZES);
    }
}
