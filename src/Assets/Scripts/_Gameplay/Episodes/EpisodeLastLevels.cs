/*
 * Holds, for each episode, its number, how many levels it has and the number of its last level, as
 * data kept in an asset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The last level of every episode.
/// </summary>
[CreateAssetMenu(fileName = "EpisodeLastLevels", menuName = "GPScriptables/EpisodeLastLevels", order = 4)]
public class EpisodeLastLevels : ScriptableObject
{
    public int TotalEpisodes;
    public List<EpisodeLevels> EpisodeLevels = new List<EpisodeLevels>();
}

[System.Serializable]
public class EpisodeLevels
{
    public int _episodeNumber;
    public int _totalLevelsInEpisode;
    public int _lastLevelNumber;

    /// <summary>
    /// Stores the three values exactly as given, with no checks.
    /// </summary>
    public EpisodeLevels(int episodeNumber, int totalLevelsInEpisode, int lastLevelNumber)
    {
        _episodeNumber = episodeNumber;
        _totalLevelsInEpisode = totalLevelsInEpisode;
        _lastLevelNumber = lastLevelNumber;
    }
}
