/*
 * Decides whether a player is struggling on one difficulty of a level, and if so offers the next
 * easier difficulty. Both public entry points go through IsAboveAverage. It reads the player's
 * retry count and remaining objectives from LevelData through GetLevelRetry and
 * GetAverageRemainingObjective. It takes its thresholds from the per-level list, and falls back to
 * the per-objective-mode list for currentObjectiveMode only when no entry matches the level
 * number. The two lists and the mode are shared state set from outside. While both lists are
 * empty, every check returns false and the difficulty is kept.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Compares the user's retries and remaining objectives on a level with the averages of all users
/// (per level from gp_all_levels_avg_data, else per objective mode from gp_episode1_avg_level_data)
/// and picks an easier variant of the level when the user stays above them.
/// </summary>
public class LevelAverageRetryController : Singleton<LevelAverageRetryController>
{
    /// <summary>
    /// Selects which entry of lstObjectiveModes is used, and only when lstLevelsAverageData has no
    /// entry for the level.
    /// </summary>
    [HideInInspector]
    public ObjectiveMode currentObjectiveMode = ObjectiveMode.Regular;

    /// <summary>
    /// Fallback thresholds, one entry per objective mode, each holding one row per difficulty.
    /// </summary>
    [HideInInspector]
    public List<AverageLevelDataByObjective> lstObjectiveModes = new List<AverageLevelDataByObjective>();

    /// <summary>
    /// Per-level thresholds, matched by LevelNo; if two entries share a number, List.Find returns
    /// the first.
    /// </summary>
    [HideInInspector]
    public List<AllLevelsAverageData> lstLevelsAverageData = new List<AllLevelsAverageData>();

    /// <summary>
    /// The difficulty to load: one step easier than levelDifficulty when the user is above the averages on it.
    /// </summary>
    public LevelDifficulty CheckForAlternateLevel(LevelData data, LevelDifficulty levelDifficulty)
    {
        // Only steps down a level; Easy and Special map to themselves in GetLowerLevelType, so
        // they stay unchanged even when above average.
        if (IsAboveAverage(data, levelDifficulty))
        {
            return GetLowerLevelType(levelDifficulty);
        }
        return levelDifficulty;
    }

    /// <summary>
    /// Boss levels go to their special variant when the user is above the averages on the current one.
    /// </summary>
    public bool CheckAlternateForBossLevels(LevelData data, LevelDifficulty levelDifficulty)
    {
        return IsAboveAverage(data, levelDifficulty);
    }

    /// <summary>
    /// True when either the retry test or the remaining-objective test passes. Unknown
    /// difficulties, or a missing average row, give false.
    /// </summary>
    bool IsAboveAverage(LevelData data, LevelDifficulty levelDifficulty)
    {
        // Special and any other unlisted difficulty read SpecialLevelRetry or TotalLevelRetry
        // here, though the per-level switch below rejects them.
        int retry = GetLevelRetry(data, levelDifficulty);
        int remainingObjective = GetAverageRemainingObjective(data, levelDifficulty);

        int averageRetry, retryCheckAfter, averageObjective, objectiveCheckAfter;
        float retryPercentage, objectivePercentage;

        // A per-level entry wins over the mode fallback, even if its fields for the requested
        // difficulty are zero; zero averages then disable both tests.
        AllLevelsAverageData levelAverage = lstLevelsAverageData.Find(f => f.LevelNo == data.LevelNo);
        if (levelAverage != null)
        {
            switch (levelDifficulty)
            {
                case LevelDifficulty.Easy:
                    averageRetry = levelAverage.E_AverageRetry; retryCheckAfter = levelAverage.E_CheckAverageRetryAfterRetryCount; retryPercentage = levelAverage.E_AverageRetryPercentage;
                    // Here the objective average is a '_'-joined string whose parts are summed
                    // into one total, unlike the single int in the fallback row.
                    averageObjective = SumObjectives(levelAverage.E_AverageObjective); objectiveCheckAfter = levelAverage.E_CheckAverageObjectiveAfterLevelRetry; objectivePercentage = levelAverage.E_AverageObjectivePercentage;
                    break;
                case LevelDifficulty.EasyMedium:
                    averageRetry = levelAverage.EM_AverageRetry; retryCheckAfter = levelAverage.EM_CheckAverageRetryAfterRetryCount; retryPercentage = levelAverage.EM_AverageRetryPercentage;
                    averageObjective = SumObjectives(levelAverage.EM_AverageObjective); objectiveCheckAfter = levelAverage.EM_CheckAverageObjectiveAfterLevelRetry; objectivePercentage = levelAverage.EM_AverageObjectivePercentage;
                    break;
                case LevelDifficulty.Medium:
                    averageRetry = levelAverage.M_AverageRetry; retryCheckAfter = levelAverage.M_CheckAverageRetryAfterRetryCount; retryPercentage = levelAverage.M_AverageRetryPercentage;
                    averageObjective = SumObjectives(levelAverage.M_AverageObjective); objectiveCheckAfter = levelAverage.M_CheckAverageObjectiveAfterLevelRetry; objectivePercentage = levelAverage.M_AverageObjectivePercentage;
                    break;
                case LevelDifficulty.MediumPlus:
                    averageRetry = levelAverage.MP_AverageRetry; retryCheckAfter = levelAverage.MP_CheckAverageRetryAfterRetryCount; retryPercentage = levelAverage.MP_AverageRetryPercentage;
                    averageObjective = SumObjectives(levelAverage.MP_AverageObjective); objectiveCheckAfter = levelAverage.MP_CheckAverageObjectiveAfterLevelRetry; objectivePercentage = levelAverage.MP_AverageObjectivePercentage;
                    break;
                case LevelDifficulty.Hard:
                    averageRetry = levelAverage.H_AverageRetry; retryCheckAfter = levelAverage.H_CheckAverageRetryAfterRetryCount; retryPercentage = levelAverage.H_AverageRetryPercentage;
                    averageObjective = SumObjectives(levelAverage.H_AverageObjective); objectiveCheckAfter = levelAverage.H_CheckAverageObjectiveAfterLevelRetry; objectivePercentage = levelAverage.H_AverageObjectivePercentage;
                    break;
                // Special and other values have no per-level fields, so they are never above
                // average when a per-level entry exists.
                default:
                    return false;
            }
        }
        else
        {
            AverageLevelDataByObjective modeAverage = lstObjectiveModes.Find(f => f.objectiveMode == currentObjectiveMode);
            // Either a missing mode entry or a null row list short-circuits to null, and then to
            // false, instead of throwing.
            Episode1AverageLevelData average = modeAverage == null || modeAverage.lstAvgLevelRetry == null ? null : modeAverage.lstAvgLevelRetry.Find(f => f.LevelType == levelDifficulty);
            if (average == null)
            {
                return false;
            }
            averageRetry = average.AverageRetry; retryCheckAfter = average.CheckForAverageRetryAfterRetryCount; retryPercentage = average.AverageRetryPercentage;
            averageObjective = average.AverageRemainingObjective; objectiveCheckAfter = average.CheckForAverageObjectiveAfterRetryCount; objectivePercentage = average.AverageObjectivePercentage;
        }

        // The retry test needs a positive average, at least retryCheckAfter retries, and retries
        // at or above the average raised by the percentage. For example, average 4 with 50 gives
        // 6, so 6 retries pass when retryCheckAfter is 3 or less.
        if (averageRetry > 0 && retry >= retryCheckAfter && retry >= averageRetry * (1f + retryPercentage / 100f))
        {
            return true;
        }
        // This gate also uses the retry count, not the objective count. For example, average
        // objective 10 with 20 percent gives 12, so 12 remaining objectives pass once retry
        // reaches objectiveCheckAfter.
        if (averageObjective > 0 && retry >= objectiveCheckAfter && remainingObjective >= averageObjective * (1f + objectivePercentage / 100f))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds up every '_'-separated part, e.g. "3_5_2" gives 10. A null or empty string gives 0,
    /// which disables the objective test.
    /// </summary>
    int SumObjectives(string averageObjective)
    {
        int total = 0;
        if (!string.IsNullOrEmpty(averageObjective))
        {
            foreach (string entry in averageObjective.Split('_'))
            {
                total += entry.TryParseInt();
            }
        }
        return total;
    }

    /// <summary>
    /// Maps a difficulty to the matching retry counter on LevelData.
    /// </summary>
    int GetLevelRetry(LevelData data, LevelDifficulty levelDifficulty)
    {
        switch (levelDifficulty)
        {
            case LevelDifficulty.Easy: return data.EasyLevelRetry;
            case LevelDifficulty.EasyMedium: return data.EasyMediumLevelRetry;
            case LevelDifficulty.Medium: return data.MediumLevelRetry;
            case LevelDifficulty.MediumPlus: return data.MediumPlusLevelRetry;
            case LevelDifficulty.Hard: return data.HardLevelRetry;
            case LevelDifficulty.Special: return data.SpecialLevelRetry;
        }
        // Any difficulty outside the six cases falls back to the level's total retry count.
        return data.TotalLevelRetry;
    }

    /// <summary>
    /// Special and unlisted difficulties return 0, so their objective test can only pass against a
    /// threshold of zero or below.
    /// </summary>
    int GetAverageRemainingObjective(LevelData data, LevelDifficulty levelDifficulty)
    {
        switch (levelDifficulty)
        {
            case LevelDifficulty.Easy: return data.E_AverageRemainingObj;
            case LevelDifficulty.EasyMedium: return data.EM_AverageRemainingObj;
            case LevelDifficulty.Medium: return data.M_AverageRemainingObj;
            case LevelDifficulty.MediumPlus: return data.MP_AverageRemainingObj;
            case LevelDifficulty.Hard: return data.H_AverageRemainingObj;
        }
        return 0;
    }

    /// <summary>
    /// Steps down one rung: Hard, MediumPlus, Medium, EasyMedium, Easy.
    /// </summary>
    LevelDifficulty GetLowerLevelType(LevelDifficulty levelDifficulty)
    {
        switch (levelDifficulty)
        {
            case LevelDifficulty.Hard: return LevelDifficulty.MediumPlus;
            case LevelDifficulty.MediumPlus: return LevelDifficulty.Medium;
            case LevelDifficulty.Medium: return LevelDifficulty.EasyMedium;
            case LevelDifficulty.EasyMedium: return LevelDifficulty.Easy;
        }
        // Easy is already the bottom, and Special has no ladder, so both are returned unchanged.
        return levelDifficulty;
    }
}
