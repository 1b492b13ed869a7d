using UnityEngine;

/// <summary>
/// A transparent card holding one header line above a group of cards; it does nothing when tapped.
/// </summary>
public class StandardHeaderCardData : CardData
{
    public StandardHeaderCardData(string header)
    {
        CanFavorite = false;
        CanExpand = false;
        Color = "#ffffff00";

        // Placed like the title of the feeds' header cards.
        FlexibleCondensedA = header;
        FlexibleCondensedASettings = new FlexibleCardObjectSettings();
        FlexibleCondensedASettings.SetTransform(Alignment.CENTER, 40, 600, 0.0f, 45.0f);
        FlexibleCondensedASettings.Color = "#F4F4F4";
        FlexibleCondensedASettings.FontSize = 36;
        FlexibleCondensedASettings.TextAlignment = TextAnchor.UpperCenter;

        AdjustedHeight = 105;
        Height = 105;
    }
}
