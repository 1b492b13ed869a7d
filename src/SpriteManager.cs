using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The country flags by flag code; a flag the game does not hold is a blank placeholder.
/// </summary>
public class SpriteManager : Singleton<SpriteManager>
{
    public List<Sprite> Flags = new List<Sprite>();

    public Sprite GetFlag(string flagCode)
    {
        var flag = Flags.FirstOrDefault(x => x.name == flagCode);
        if (flag == null)
        {
            flag = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            flag.name = flagCode;
        }
        return flag;
    }
}
