/*
 * Loads feedback questions and submits feedback under the "feedback/" prefix, through Invoke on
 * the WWWFactory singleton. The static getters and the IProxy members call the same two question
 * actions with the same argument names, so both routes send identical requests. SubmitFeedback
 * sends one Feedback object and returns a bool task.
 */
using System;
using Think.Data.Models;
using System.Collections.Generic;
using P31RestKit;
using System.Threading.Tasks;

public class FeedbackProxy : IProxy<List<FeedbackQuestion>>
{
    private static string CONTROLLER = "feedback/";
   
    public static Task<List<FeedbackQuestion>> GetFeedbackQuestions()
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<FeedbackQuestion>>(CONTROLLER + "GetFeedbackQuestions");
    }

    public static Task<List<FeedbackQuestion>> GetFeedbackQuestionUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<FeedbackQuestion>>(CONTROLLER + "GetFeedbackQuestionUpdates", "lastUpdated", lastUpdated);
    }

    public static Task<bool> SubmitFeedback(Feedback feedback)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "SubmitFeedback", "feedback", feedback);
    }
 
    /// <summary>
    /// associatedId is not used; the full question list is always requested.
    /// </summary>
    public Task<List<FeedbackQuestion>> GetData(Guid? associatedId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<FeedbackQuestion>>(CONTROLLER + "GetFeedbackQuestions");
    }

    public Task<List<FeedbackQuestion>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<FeedbackQuestion>>(CONTROLLER + "GetFeedbackQuestionUpdates", "lastUpdated", lastUpdated);
    }
}
