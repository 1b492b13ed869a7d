using System.Collections.Generic;

/// <summary>
/// Holds the tag lists from the server; the quiz list groups its quizzes under QuizListTags.
/// </summary>
public class TagManager : DataManager<TagManager>
{
    private TagsDataHandler _quizListTagsHandler;

    public List<string> QuizListTags
    {
        get { return _quizListTagsHandler.Data; }
    }

    protected override void Awake()
    {
        _quizListTagsHandler = new TagsDataHandler("QuizList");
        _dataHandlers.Add(_quizListTagsHandler);

        base.Awake();
    }
}
