/*
 * Reads question-history records from the server and relays server pushes of updated records. Once
 * Subscribe registers the handler with the SignalR manager, GameHub's QuestionsHadUpdated calls
 * are raised through the static QuestionsHadUpdated event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

public class QuestionsHadProxy
{
    private static string CONTROLLER = "questionsHad/";

    public static Task<IEnumerable<QuestionsHad>> GetQuestionsHad(){
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<QuestionsHad>>(CONTROLLER + "GetQuestionsHad");
    }

    public static Task<QuestionsHad> GetQuestionsHadUpdate(QuestionsHad qh){
        return Singleton<WWWFactory>.Instance.Invoke<QuestionsHad>(CONTROLLER + "GetQuestionsHadUpdate", new object[] { "qh", qh });
    }
    
    #region SIGNALR

    public static event Action<QuestionsHad> QuestionsHadUpdated;

    /// <summary>
    /// The typed subscription delivers the payload as a QuestionsHad already, so it needs no
    /// argument parsing, unlike UserProxy's handlers.
    /// </summary>
    private static void OnQuestionsHadUpdated(QuestionsHad args)
    {
        if (QuestionsHadUpdated != null)
        {
            QuestionsHadUpdated(args);
        }
    }

    public static void Subscribe()
    {
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<QuestionsHad>("QuestionsHadUpdated", OnQuestionsHadUpdated, "GameHub");
    }
    #endregion
    
    
}
