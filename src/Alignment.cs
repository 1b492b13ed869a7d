/// <summary>
/// The keypad-style anchors of FlexibleCardObjectSettings (1 top-left to 9 bottom-right).
/// CENTER is the top row's middle: centred across the card, measured down from its top.
/// </summary>
public static class Alignment
{
    public const int CENTER = 2;
}
