using Think.Data.Models;

/// <summary>
/// Debug overrides for matches against the bot (forced possession, precision, aim, answers and
/// bot lifelines). Every override is off by default.
/// </summary>
public class MatchTesting : Singleton<MatchTesting>
{
    public bool DoForcePossession;
    public bool ForcePossessionUser;
    public bool ForcePossessionBot;
    public Position ForcedPossessionPosition = Position.Goalkeeper;

    public bool DoForcePrecision;
    public int ForcePrecision;

    public bool DoForceAimTarget;
    // Sub1 stands for "no target", so the bot shoots.
    public Position ForcedAimTarget = Position.Sub1;
    public bool FastAiming;

    public bool DoForceBotUseLifeline;
    public float BotUseLifelineAfterSeconds;

    public bool AnswerSameTime;
    public bool DoAnswerAfterSeconds;
    public float AnswerAfterSeconds;
    // -1 leaves the bot's own choice.
    public int ForceAnswer = -1;
}
