using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the user's own answering record per category (and overall) so the bot plays at the
/// user's level: the counts MatchBot reads for its accuracy and the answer times it draws from.
/// </summary>
public class BotStorageManager : Singleton<BotStorageManager>
{
    // Answer times kept per category; older ones drop out.
    const int MAX_TIMES = 50;

    /// <summary>
    /// Records one question the user had: whether it was answered, answered right, and in how many
    /// seconds.
    /// </summary>
    public void StoreAnswer(System.Guid categoryId, bool answered, bool correct, float seconds)
    {
        foreach (string suffix in new[] { categoryId.ToString(), string.Empty })
        {
            Increment("questionsHad" + suffix, true);
            Increment("questionsAnswered" + suffix, answered);
            Increment("questionsCorrect" + suffix, correct);
        }
        if (answered)
        {
            List<float> times = StorageManager.Load<List<float>>("answerTimes" + categoryId) ?? new List<float>();
            times.Add(seconds);
            if (times.Count > MAX_TIMES)
            {
                times.RemoveAt(0);
            }
            StorageManager.Save("answerTimes" + categoryId, times);
        }
    }

    /// <summary>
    /// One of the user's stored answer times for the category, in seconds; 7 to 12 seconds when
    /// none is stored yet.
    /// </summary>
    public float RandomAnswerTimeForCategory(System.Guid categoryId)
    {
        List<float> times = StorageManager.Load<List<float>>("answerTimes" + categoryId);
        if (times == null || times.Count == 0)
        {
            return Random.value * 5f + 7f;
        }
        return times[Random.Range(0, times.Count)];
    }

    void Increment(string key, bool doIt)
    {
        if (doIt)
        {
            StorageManager.Save(key, StorageManager.Load<int>(key) + 1);
        }
    }
}
