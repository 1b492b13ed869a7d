using Think.Data.Models;
using UnityEngine;

/// <summary>
/// The match rules that are tuned in the scene: how often the bot runs out of time, fails or gets
/// its shot saved (with how much a harder move adds to that), how often a won question gives a
/// lifeline, and how long a question is read before it can be answered.
/// </summary>
public class RuleManager : Singleton<RuleManager>
{
    public float PercentageBotTimeoutPrecision = 0.05f;
    public float PercentageBotPrecisionFailed = 0.1f;
    public float PercentageBotPrecisionSaved = 0.1f;
    public double BotPrecisionFailed_Coefficient = 0.5;
    public double BotPrecisionSaved_Coefficient = 0.5;
    // Chance that the winner of a question gets a lifeline (LifelineHelper.GetNewLifeline).
    public float PercentageNewLifeline = 0.5f;

    // Read time in seconds: a base plus a share per character, capped.
    public float ReadDelayBase = 1f;
    public float ReadDelayPerCharacter = 0.02f;
    public float ReadDelayMax = 3f;

    public float GetPercentageBotTimeoutPrecision()
    {
        return PercentageBotTimeoutPrecision;
    }

    public float GetPercentageBotPrecisionFailed()
    {
        return PercentageBotPrecisionFailed;
    }

    public float GetPercentageBotPrecisionSaved()
    {
        return PercentageBotPrecisionSaved;
    }

    /// <summary>
    /// The read time of the question in milliseconds, the unit of Answer.TimeUsed.
    /// </summary>
    public float GetMaxDelayForQuestion(Question question)
    {
        int length = question != null ? question.Text.Length : 0;
        return Mathf.Min(ReadDelayBase + length * ReadDelayPerCharacter, ReadDelayMax) * 1000f;
    }
}
