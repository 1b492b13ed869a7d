/*
 * Drives a computer opponent's choices in a match. The constructor reads tuning values from a
 * semicolon-separated key=value language string. The public methods turn random rolls and those
 * values into several results: a pass target or a decision to shoot, an aim precision, an answer
 * choice, an answer delay and an aim time. GetTarget reads the current match from MatchManager and
 * relies on ShouldShootFromDifficulty and PreferedPass. The other public methods use only the
 * parsed fields, their arguments and fresh random values. Randomness comes from UnityEngine.Random
 * and from ordering by new GUIDs, so repeated calls with the same input can differ.
 */
using System;
using System.Collections.Generic;
using Think.Data.Models;
using UnityEngine;
using System.Linq;
using System.Globalization;

public class MatchBotBehaviour
{
    public string name = string.Empty;

    //precision basically is if they should aim for bull's eye or something else
    private double precision = 1;

    //correctness is basically if they should select the correct answer or not
    private double correctness = 1;

    /// <summary>
    /// Scales the random share of the remaining possession time that GetAimTime removes. Larger
    /// values give shorter aim times, down to the 2 second floor.
    /// </summary>
    private double aimSpeed = 1;

    /// <summary>
    /// GetAnswerTime multiplies its time by this factor and then adds answerTimeAddition, in that
    /// order. The sum is not clamped again, so the result can leave the 0 to 19 range.
    /// </summary>
    private double answerTimeFactor = 1;
    private double answerTimeAddition = 0;

    /// <summary>
    /// Probabilities from 0 to 1 that the bot shoots rather than passes when the shot difficulty is
    /// 2, 3 or 4. At the default 0, the bot always looks for a pass from those difficulties.
    /// </summary>
    private double preferShootingTwo = 0;
    private double preferShootingThree = 0;
    private double preferShootingFour = 0;

    /// <summary>
    /// Read by PreferedPass. A value of 1 favours difficulty 1 passes and 2 favours difficulty 3
    /// passes. Any other value, including the default 0, falls back to a random forward pass.
    /// </summary>
    private double preferPassType = 0;

    /// <summary>
    /// Reads settings from the BOT_BEHAVIOUR string; for example,
    /// "botbehaviour=Careful;correctness=0.8;aimspeed=1.5" sets name, correctness and aimSpeed.
    /// Entries without exactly one '=' are skipped and keys match case-insensitively. A later
    /// duplicate key overwrites an earlier one, and unknown keys are only logged.
    /// </summary>
    public MatchBotBehaviour()
    {
        string behaviour = Singleton<LanguageManager>.Instance.GetString("BOT_BEHAVIOUR");
        string[] strs = behaviour.Split(';');

        for (int i = 0; i < strs.Length; i++)
        {
            // e.g. botbehaviour=string;correctness=int
            string str = strs[i];
            string[] keyvaluearr = str.Split('=');
            if (keyvaluearr.Length == 2)
            {
                double dParse = -1;
                switch (keyvaluearr[0].ToLower())
                {
                    case ("botbehaviour"):
                        {
                            name = keyvaluearr[1];
                            break;
                        }
                    case ("precision"):
                        {
                            dParse = precision;
                            // Parsing uses the invariant culture and allows group separators, so
                            // "0.5" gives a half while "0,5" gives 5. If parsing fails, the field
                            // keeps its previous value.
                            if (double.TryParse(keyvaluearr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dParse))
                            {
                                precision = dParse;
                            }
                            break;
                        }
                    case ("correctness"):
                        {
                            dParse = correctness;
                            if (double.TryParse(keyvaluearr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dParse))
                            {
                                correctness = dParse;
                            }
                            break;
                        }
                    case ("aimspeed"):
                        {
                            dParse = aimSpeed;
                            if (double.TryParse(keyvaluearr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dParse))
                            {
                                aimSpeed = dParse;
                            }
                            break;
                        }
                    case ("answertimefactor"):
                        {
                            dParse = answerTimeFactor;
                            if (double.TryParse(keyvaluearr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dParse))
                            {
                                answerTimeFactor = dParse;
                            }
                            break;
                        }
                    case ("answertimeaddition"):
                        {
                            dParse = answerTimeAddition;
                            if (double.TryParse(keyvaluearr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dParse))
                            {
                                answerTimeAddition = dParse;
                            }
                            break;
                        }
                    case ("prefershootingtwo"):
                        {
                            dParse = preferShootingTwo;
                            if (double.TryParse(keyvaluearr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dParse))
                            {
                                preferShootingTwo = dParse;
                            }
                            break;
                        }
                    case ("prefershootingthree"):
                        {
                            dParse = preferShootingThree;
                            if (double.TryParse(keyvaluearr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dParse))
                            {
                                preferShootingThree = dParse;
                            }
                            break;
                        }
                    case ("prefershootingfour"):
                        {
                            dParse = preferShootingFour;
                            if (double.TryParse(keyvaluearr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dParse))
                            {
                                preferShootingFour = dParse;
                            }
                            break;
                        }
                    case ("preferpasstype"):
                        {
                            dParse = preferPassType;
                            if (double.TryParse(keyvaluearr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dParse))
                            {
                                preferPassType = dParse;
                            }
                            break;
                        }
                    default:
                        {
                            DebugManager.Log("MatchBotBehaviour parsing languagestring where string was not found as property: " + keyvaluearr[0]);
                            break;
                        }
                }
            }
        }

        DebugManager.Log("MATCHBOT BEHAVIOUR is " + name);
    }

    /// <summary>
    /// Returns the away player to pass to. It returns null when the bot chooses to shoot or when
    /// the match holds exactly 11 moves. The shot difficulty comes from the possessor's position
    /// alone. Only when ShouldShootFromDifficulty says no are candidates grouped by pass difficulty
    /// 1, 2 and 3 from the possessor.
    /// </summary>
    public Player GetTarget()
    {
        bool anyMoves = false;
        // A null Moves list counts as having no moves, so the pass logic still runs.
        if (MatchManager.CurrentMatch.Moves != null)
            anyMoves = MatchManager.CurrentMatch.Moves.Count == 11;

        Player target = null;

        Player currentPossesser = MatchManager.CurrentMatch.InPossession;
        int currentShotDifficulty = PlayerAttributeRules.DifficultyInt(currentPossesser.Position);
        if (!anyMoves && !ShouldShootFromDifficulty(currentShotDifficulty))
        {
            // Each list is shuffled by ordering on new GUIDs, so First() below picks a random
            // member. PreferedPass returns 1, 2 or 3 only when the matching list is non-empty, so
            // First() never meets an empty list.
            List<Player> fromMax = MatchManager.CurrentMatch.AwayPlayers.Where((Player x) => PlayerAttributeRules.DifficultyInt( currentPossesser.Position, x.Position) == 1).OrderBy(x => Guid.NewGuid()).ToList();
            List<Player> fromDef = MatchManager.CurrentMatch.AwayPlayers.Where((Player x) => PlayerAttributeRules.DifficultyInt(currentPossesser.Position, x.Position) == 2).OrderBy(x => Guid.NewGuid()).ToList();
            List<Player> fromMid = MatchManager.CurrentMatch.AwayPlayers.Where((Player x) => PlayerAttributeRules.DifficultyInt(currentPossesser.Position, x.Position) == 3).OrderBy(x => Guid.NewGuid()).ToList();

            switch (PreferedPass(fromMax.Count > 0, fromDef.Count > 0, fromMid.Count > 0))
            {
                case 0:
                    // Falls back to a random away player positioned more than 5 ahead of the
                    // possessor; a possessor at 3 accepts positions above 8. FirstOrDefault yields
                    // null when no player qualifies.
                    target = MatchManager.CurrentMatch.AwayPlayers.Where(x => currentPossesser.Position + 5 < x.Position).OrderBy(x => Guid.NewGuid()).FirstOrDefault();
                    break;
                case 1:
                    target = fromMax.First();
                    break;
                case 2:
                    target = fromDef.First();
                    break;
                case 3:
                    target = fromMid.First();
                    break;
            }
        }
        return target;
    }

    /// <summary>
    /// With preferPassType 1, three times in four it tries difficulty 1 and then 2, and otherwise
    /// tries 2 and then 1. Type 2 does the same with 3 and 2. It returns 0 when neither of the
    /// preferred pair is possible or the type matches neither; for example, type 1 with only
    /// difficulty 3 passes gives 0.
    /// </summary>
    private int PreferedPass(bool onePossible, bool twoPossible, bool threePossible)
    {
        if (preferPassType == 1)
        {
            if (UnityEngine.Random.value < 0.75f)
            {
                if (onePossible)
                {
                    return 1;
                }
                else if (twoPossible)
                {
                    return 2;
                }
            }
            else
            {
                if (twoPossible)
                {
                    return 2;
                }
                else if (onePossible)
                {
                    return 1;
                }
            }
        }
        else if (preferPassType == 2)
        {
            if (UnityEngine.Random.value < 0.75f)
            {
                if (threePossible)
                {
                    return 3;
                }
                else if (twoPossible)
                {
                    return 2;
                }
            }
            else
            {
                if (twoPossible)
                {
                    return 2;
                }
                else if (threePossible)
                {
                    return 3;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// For difficulties 2 to 4, a random roll is compared against the matching preference. Any
    /// other difficulty, such as 1, always shoots. A preference of 0 never shoots, and 0.3 shoots
    /// about three times in ten.
    /// </summary>
    public bool ShouldShootFromDifficulty(int currentShotDifficulty)
    {
        switch (currentShotDifficulty)
        {
            case 4:
                return UnityEngine.Random.value < preferShootingFour;
            case 3:
                return UnityEngine.Random.value < preferShootingThree;
            case 2:
                return UnityEngine.Random.value < preferShootingTwo;
        }
        return true;
    }

    /// <summary>
    /// Multiplies the roll by precision and raises the product to difficulty × 0.75. For example,
    /// roll 0.8, precision 1 and difficulty 2 give 0.8^1.5 ≈ 0.72. For products below 1 a higher
    /// difficulty lowers the result; above 1 it raises it.
    /// </summary>
    public float GetPrecision(float precisionRoll, float difficulty)
    {
        float factor = (float)precision;
        float totalFactor = precisionRoll * factor;

        float avgpos = difficulty;
        float poweredFactor = Mathf.Pow(totalFactor, avgpos * 0.75f);
        return poweredFactor;
    }

    /// <summary>
    /// Returns 1 when answerRoll × correctness reaches 100 − correctFactor × 100. Otherwise it
    /// returns 2, or 3 if 2 is in excludedAnswers. For example, roll 60, correctness 1 and
    /// correctFactor 0.5 give 60 ≥ 50, so 1; with correctness 0.5 it is 30 &lt; 50, so 2.
    /// </summary>
    public int GetFinalAnswer(int answerRoll, float correctFactor, List<int> excludedAnswers)
    {
        int e = 2;
        double answerFactor = answerRoll * correctness;
        double answerFactor2 = 100 - (correctFactor * 100);
        e = (answerFactor >= answerFactor2) ? 1 : excludedAnswers.Contains(e) ? 3 : 2;
        return e;
    }

    public float GetAnswerTime(bool useStorageManager)
    {
        float e = 0;
        // The stored time for the match category gets jitter of up to ±0.5 s, while the fallback
        // draws from 7 to 12 s. Both are clamped to 0..19 before the factor and addition apply.
        // For example, fallback roll 0.4 gives 9 s; factor 1.2 and addition 0.5 then give 11.3 s.
        if (useStorageManager)
        {
            e = Mathf.Clamp(Singleton<BotStorageManager>.Instance.RandomAnswerTimeForCategory(MatchManager.CurrentMatch.CategoryId) + (UnityEngine.Random.value * 1f - 0.5f), 0, 19f);
        }
        else
        {
            e = Mathf.Clamp(UnityEngine.Random.value * 5f + 7f, 0, 19f);
        }
        e *= (float)answerTimeFactor;
        e += (float)answerTimeAddition;
        return e;
    }

    /// <summary>
    /// Removes a random share of the remaining possession time, scaled by aimSpeed, and clamps the
    /// result between 2 s and the time left. For example, 10 s left, roll 0.5 and aimSpeed 1 give 5
    /// s. With aimSpeed 3 the raw value is −5, which clamps to 2.
    /// </summary>
    public float GetAimTime(float alreadyAimedFor)
    {
        float aimTime = MatchView.PossessionTimeLeft - MatchView.PossessionTimeLeft * UnityEngine.Random.value * (float)aimSpeed;

        return Mathf.Clamp(aimTime, 2, MatchView.PossessionTimeLeft);
    }
}
