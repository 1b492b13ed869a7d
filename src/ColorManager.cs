/*
 * Keeps the palette as hex strings keyed by colour type and parses them on every request, so each
 * GetColor or MarineDark read builds a new Color and nothing parsed is cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's colour palette, and the parser for the "#RRGGBB" / "#RRGGBBAA" colours the data
/// carries.
/// </summary>
public class ColorManager : Singleton<ColorManager>
{
    private static readonly Dictionary<ThinkColorType, string> Palette = new Dictionary<ThinkColorType, string>
    {
        { ThinkColorType.Background, "#0B2A3F" },
        { ThinkColorType.Foreground, "#F4F4F4" },
        { ThinkColorType.Divider, "#1E3D55" },
        { ThinkColorType.OverlayBackground, "#16344D" },
        { ThinkColorType.White, "#FFFFFF" },
        { ThinkColorType.GreyDark, "#424242" },
        { ThinkColorType.Blue, "#5CAADE" },
        { ThinkColorType.ThemeBlue, "#05579F" },
        { ThinkColorType.Green, "#2EA37F" },
        { ThinkColorType.DarkGreen, "#1D7861" },
        { ThinkColorType.Red, "#E05A5A" },
        { ThinkColorType.DarkRed, "#AD5151" },
        { ThinkColorType.Yellow, "#F2C14E" },
        { ThinkColorType.HomeTeamColor, "#05579F" },
        { ThinkColorType.AwayTeamColor, "#AD5151" }
    };

    public Color MarineDark { get { return GetColor(ThinkColorType.Background); } }
    public Color MarineLight { get { return ParseHex("#12364F"); } }

    public static Color ParseHex(string hex)
    {
        hex = hex.TrimStart('#');
        // Alpha is read only when eight or more digits follow the '#': "#FF000080" gives red 255,
        // green 0, blue 0, alpha 128, and six digits give alpha 255.
        byte alpha = hex.Length >= 8 ? Convert.ToByte(hex.Substring(6, 2), 16) : (byte)255;
        // Fewer than six digits makes Substring throw, and a non-hex digit makes Convert.ToByte
        // throw a FormatException.
        return new Color32(Convert.ToByte(hex.Substring(0, 2), 16), Convert.ToByte(hex.Substring(2, 2), 16), Convert.ToByte(hex.Substring(4, 2), 16), alpha);
    }

    public Color GetColor(ThinkColorType type)
    {
        return ParseHex(Palette[type]);
    }
}
