using System.Collections.Generic;
using System.IO;
using System.Linq;
using SVGImporter;
using UnityEngine;

/// <summary>
/// The vector icons by name. An icon the game does not hold is a blank placeholder of that name.
/// </summary>
public class GraphicsResourceManager : Singleton<GraphicsResourceManager>
{
    public List<SVGAsset> Assets = new List<SVGAsset>();

    public SVGAsset Get(string name)
    {
        var asset = Assets.FirstOrDefault(x => x.name == name);
        if (asset == null)
        {
            asset = ScriptableObject.CreateInstance<SVGAsset>();
            asset.name = name;
        }
        return asset;
    }

    /// <summary>
    /// An icon is named by the data with or without path and extension ("icons/ball.svg", "ball").
    /// </summary>
    public SVGAsset GetIcon(string icon)
    {
        return Get(Path.GetFileNameWithoutExtension(icon));
    }

    public bool ExistsAsset(string icon)
    {
        return Assets.Any(x => x.name == Path.GetFileNameWithoutExtension(icon));
    }
}
