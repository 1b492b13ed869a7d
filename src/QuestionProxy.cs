/*
 * Submits a question report to the server's questionReport/ controller and yields the server's
 * bool answer as a task.
 */
using System.Threading.Tasks;
using Think.Data.Models;

public class QuestionProxy
{
    private static string CONTROLLER = "questionReport/";

    public static Task<bool> SubmitQuestionReport(QuestionReport report)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "SubmitQuestionReport", new object[] { "report", report });
    }
}
