// Stand-in of the SVG Importer plug-in: an image drawn from vector art. Nothing is drawn; the
// component keeps its colour and asset.
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
    public class SVGImage : MaskableGraphic
    {
        public SVGAsset vectorGraphics { get; set; }
    }

    /// <summary>Vector art; the stand-in holds its name only (missing art is a blank placeholder).</summary>
    public class SVGAsset : ScriptableObject
    {
    }
}
