using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

/// <summary>
/// Wraps the topics route that lists every topic the user can pick to follow, top topics and their
/// children, in the UI language.
/// </summary>
public class BrowsableTopicsProxy
{
    private static string CONTROLLER = "topics/";

    public static Task<IEnumerable<BrowsableTopic>> GetBrowsableTopics()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<BrowsableTopic>>(CONTROLLER + "GetBrowsableTopics", new object[] { "languageId", Singleton<LanguageManager>.Instance.CurrentUILanguage.Id });
    }
}
