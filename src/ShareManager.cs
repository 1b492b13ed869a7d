using System;
using System.IO;
using Prime31;
using UnityEngine;

/// <summary>
/// Shares a mini game result through the device's share sheet: a text with the game and the score,
/// with the game's background picture attached when it is loaded.
/// </summary>
public class ShareManager : Singleton<ShareManager>
{
    public void MiniGameShareImage(string title, int score, Texture texture, Color backgroundColor, Color overlayColor, Guid miniGameId)
    {
        string text = "I scored " + Singleton<LanguageManager>.Instance.FormatNumberValue(score, 0) + " points in " + title + "!";
        string imagePath = null;
        Texture2D picture = texture as Texture2D;
        if (picture != null)
        {
            imagePath = Path.Combine(Application.temporaryCachePath, "minigame_share_" + miniGameId.ToString("N") + ".png");
            File.WriteAllBytes(imagePath, picture.EncodeToPNG());
        }
        EtceteraAndroid.shareWithNativeShareIntent(text, title, "Share", imagePath);
    }
}
