/*
 * Reads and submits highscores through "highscore/" actions on the WWWFactory singleton; the
 * public constructor does nothing, since every other member is static.
 */
using System.Collections.Generic;
using P31RestKit;
using System.Threading.Tasks;
using Think.Data.Models;

public class HighscoreProxy
{
    private static string CONTROLLER = "highscore/";

    public HighscoreProxy()
    {
    }

    public static Task<IEnumerable<Highscore>> GetHighscores()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Highscore>>(CONTROLLER + "GetHighscores");
    }

    public static Task<bool> SetHighscore(Highscore highscore)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "SetHighscore", "highscore", highscore);
    }
}
