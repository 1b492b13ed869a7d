using System;
using System.Globalization;
using System.Linq;
using Think.Data.Models;
using UnityEngine;

/// <summary>
/// Looks up UI texts in a language's dictionary (reporting missing keys to the server) and formats
/// numbers, dates and time spans for the current UI language.
/// </summary>
public static class LanguageHelper
{
    /// <summary>
    /// The key's text in the language; a missing key is reported to the server and gives the key
    /// itself, or an empty text when returnEmptyOnError.
    /// </summary>
    public static string GetString(string token, Language language, bool returnEmptyOnError)
    {
        string text;
        if (language != null && language.Dictionary != null && language.Dictionary.TryGetValue(token, out text))
        {
            return text;
        }

        if (language != null)
        {
            Singleton<LanguageManager>.Instance.RequestMissingString(token, language.Id);
        }
        return returnEmptyOnError ? string.Empty : token;
    }

    public static string GetString(string token, bool returnEmptyOnError)
    {
        return GetString(token, Singleton<LanguageManager>.Instance.CurrentUILanguage, returnEmptyOnError);
    }

    /// <summary>
    /// Danish formats for Danish, British English ones for every other language.
    /// </summary>
    public static CultureInfo GetCurrentCultureInfo()
    {
        var language = Singleton<LanguageManager>.Instance.CurrentUILanguage;
        return new CultureInfo(language != null && language.FlagCode == "da" ? "da-DK" : "en-GB");
    }

    /// <summary>
    /// The two-letter code of the device's language ("en" when it has none).
    /// </summary>
    public static string SystemLanguageToFlagCode()
    {
        var name = Application.systemLanguage.ToString();
        var culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(x => x.EnglishName == name);
        return culture != null ? culture.TwoLetterISOLanguageName : "en";
    }

    public static string FormatNumberValue(float value, int howManyDecimals)
    {
        return value.ToString("N" + howManyDecimals, GetCurrentCultureInfo());
    }

    public static string FormatDateTimeShort(DateTime toFormat)
    {
        return toFormat.ToString("d", GetCurrentCultureInfo());
    }

    /// <summary>
    /// The amount with thousands separators: 1234567 gives "1,234,567".
    /// </summary>
    public static string FormatCashValue(long value)
    {
        return value.ToString("N0", GetCurrentCultureInfo());
    }

    /// <summary>
    /// The amount in plain digits: 1234567 gives "1234567".
    /// </summary>
    public static string FormatCashValueSimple(long value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Time since then in its largest whole unit: "3 hours".
    /// </summary>
    public static string FormatTimeInterval(DateTime timeToFormat)
    {
        return FormatSpan(DateTime.UtcNow - timeToFormat.ToUniversalTime(), false);
    }

    /// <summary>
    /// Time since then in its largest whole unit, short: "3h".
    /// </summary>
    public static string FormatTimeIntervalShort(DateTime timeToFormat)
    {
        return FormatSpan(DateTime.UtcNow - timeToFormat.ToUniversalTime(), true);
    }

    /// <summary>
    /// "3 hours ago".
    /// </summary>
    public static string FormatTimeAgo(DateTime timeToFormat)
    {
        return string.Format(GetString("__TIME_AGO", false), FormatTimeInterval(timeToFormat));
    }

    /// <summary>
    /// Time until then in its largest whole unit: "3 hours".
    /// </summary>
    public static string FormatFutureTimeInterval(DateTime timeToFormat)
    {
        return FormatSpan(timeToFormat.ToUniversalTime() - DateTime.UtcNow, false);
    }

    /// <summary>
    /// "in 3 hours".
    /// </summary>
    public static string FormatFutureTime(DateTime timeToFormat)
    {
        return string.Format(GetString("__TIME_IN", false), FormatFutureTimeInterval(timeToFormat));
    }

    // Each unit's text holds {0} for the number, e.g. "__HOURS" = "{0} hours", "__HOURS_SHORT" = "{0}h".
    static string FormatSpan(TimeSpan span, bool isShort)
    {
        var suffix = isShort ? "_SHORT" : string.Empty;
        if (span.TotalDays >= 1)
        {
            return string.Format(GetString("__DAYS" + suffix, false), (int)span.TotalDays);
        }
        if (span.TotalHours >= 1)
        {
            return string.Format(GetString("__HOURS" + suffix, false), (int)span.TotalHours);
        }
        return string.Format(GetString("__MINUTES" + suffix, false), Math.Max(0, (int)span.TotalMinutes));
    }
}
