namespace Think.Data.Models
{
    /// <summary>
    /// A layout template for list cards; lists filter them with GetBlueprintsMathingCondition.
    /// </summary>
    public class CardBlueprint
    {
        public CardBlueprint()
        {
        }
    }
}
