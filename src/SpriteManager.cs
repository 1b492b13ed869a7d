using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The country flags by flag code.
/// </summary>
public class SpriteManager : Singleton<SpriteManager>
{
    public List<Sprite> Flags = new List<Sprite>();

    public Sprite GetFlag(string flagCode)
    {
        return Flags.FirstOrDefault(x => x.name == flagCode);
    }
}
