/// <summary>
/// The colours of the game's palette, as ColorManager gives them.
/// </summary>
public enum ThinkColorType
{
    Background,
    Foreground,
    Divider,
    OverlayBackground,
    White,
    GreyDark,
    Blue,
    ThemeBlue,
    Green,
    DarkGreen,
    Red,
    DarkRed,
    Yellow,
    HomeTeamColor,
    AwayTeamColor
}
