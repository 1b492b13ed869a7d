namespace Think.Data.Models
{
    /// <summary>
    /// Kind of a card in a card list (ThinkCard.CardType).
    /// </summary>
    public enum ThinkCardType
    {
    }
}
