namespace Think.Data.Models
{
    /// <summary>
    /// Kind of a customization item. The names are lower case because CustomizationItem writes them
    /// into asset paths, e.g. "shirt_bundle2/shirt_{id}_texture" (see the GameConstants defaults).
    /// </summary>
    public enum CustomizationItemType
    {
        hairstyle,
        shirt,
        shorts
    }
}
