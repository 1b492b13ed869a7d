/*
 * Fetches question-boolean lists from the server through WWWFactory. It implements IProxy with one
 * method for a full load and one for updates since a given version.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

public class QuestionBooleanProxy : IProxy<List<QuestionBoolean>>
{
    private static string CONTROLLER = "questionbooleans/";

    public Task<System.Collections.Generic.List<Think.Data.Models.QuestionBoolean>> GetData(Nullable<System.Guid> associatedId)
    {
        // associatedId is not sent, so every call fetches the whole list.
        return Singleton<WWWFactory>.Instance.Invoke<List<QuestionBoolean>>(CONTROLLER + "GetQuestionBooleans");
    }

    public Task<System.Collections.Generic.List<Think.Data.Models.QuestionBoolean>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<QuestionBoolean>>(CONTROLLER + "GetQuestionBooleanUpdates", new object[] { "lastVersion", lastUpdated });
    }
}
