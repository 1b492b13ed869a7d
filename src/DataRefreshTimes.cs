/*
 * Shared refresh rules that data managers pass to their handlers, each built from two time spans;
 * BASE is the one the category, country, division and app news handlers use.
 */
using System;

/// <summary>
/// The refresh rules of the data handlers.
/// </summary>
public static class DataRefreshTimes
{
    public static readonly RefreshRule BASE = new RefreshRule(TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(10));
    public static readonly RefreshRule USER = new RefreshRule(TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(5));
    /// <summary>
    /// The widest spans here, six hours and one hour.
    /// </summary>
    public static readonly RefreshRule LANGUAGES = new RefreshRule(TimeSpan.FromHours(6), TimeSpan.FromHours(1));
    public static readonly RefreshRule TAGS = new RefreshRule(TimeSpan.FromHours(1), TimeSpan.FromMinutes(30));
    public static readonly RefreshRule FOLLOWED_TOPICS = new RefreshRule(TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(10));
    public static readonly RefreshRule QUESTIONS_HAD = new RefreshRule(TimeSpan.FromHours(1), TimeSpan.FromMinutes(30));
}
