/*
 * Looks up difficulty ratings for level numbers, taking them from the assigned LevelDifficulties
 * asset and, when UserProfile.isRuntimeEpisode is set, also from the UpdateManager's episode
 * details. Each rating entry stores its levels as one comma-separated string that is parsed again
 * on every lookup. GetLevelDifficulty returns the first matching rating or MediumPlus when none
 * matches. GetEpisodeDifficulty collects per-level MediumPlus and Hard entries for one episode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelDifficultiesGetter : MonoBehaviour
{
    public LevelDifficulties levelDifficultiesInfo;

    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it pointing at that first one.
    /// </summary>
    public static LevelDifficultiesGetter instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            return;
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Searches the asset entries in list order and returns on the first entry whose Levels string
    /// contains levelNo, so an asset match wins over runtime data. Example: Levels "3,7,12" with
    /// levelNo 7 returns that entry's difficulty.
    /// </summary>
    public LevelDifficulty GetLevelDifficulty(int levelNo)
    {
        foreach (LevelDifficultiesData levelDifficultiesData in levelDifficultiesInfo.levelDifficultiesData)
        {
            // Levels must hold only integers separated by commas; an empty or non-numeric piece
            // makes int.Parse throw.
            List<int> levelList = levelDifficultiesData.Levels.Split(',').Select(int.Parse).ToArray().Select(i => i).ToList();
            foreach (int level in levelList)
            {
                if (level == levelNo)
                {
                    return levelDifficultiesData.levelDifficulty;
                }
            }
        }

        if (UserProfile.isRuntimeEpisode)
        {
            // Expects UpdateManager to hold an episode whose number matches the one UserProfile
            // derives from levelNo; Find yields null otherwise.
            foreach (LevelDifficultiesData levelDifficultiesData in Singleton<UpdateManager>.Instance.EpisodeDetails.Find(o => o.EpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(levelNo, false)).LevelDifficultiesData)
            {
                List<int> levelList = levelDifficultiesData.Levels.Split(',').Select(int.Parse).ToArray().Select(i => i).ToList();
                foreach (int level in levelList)
                {
                    if (level == levelNo)
                    {
                        return levelDifficultiesData.levelDifficulty;
                    }
                }
            }
        }

        // Levels that appear in no list are rated MediumPlus.
        return LevelDifficulty.MediumPlus;
    }

    /// <summary>
    /// Returns one entry per level, each holding a single level number as its Levels string. Asset
    /// entries come first and runtime entries follow, so a level listed in both appears twice.
    /// </summary>
    public List<LevelDifficultiesData> GetEpisodeDifficulty(int EpisodeNumber)
    {
        // Levels are numbered from 1 across episodes. Example: if EpisodeTotalLevels were 20,
        // episode 3 would span levels 41 to 60.
        int EpisodeLastLevel = EpisodeNumber * UserProfile.EpisodeTotalLevels;
        int EpisodeFirstLevel = ((EpisodeNumber - 1) * UserProfile.EpisodeTotalLevels) + 1;

        List<LevelDifficultiesData> listLevelDifficultiesData = new List<LevelDifficultiesData>();
        foreach (LevelDifficultiesData levelDifficultiesData in levelDifficultiesInfo.levelDifficultiesData)
        {
            // Only MediumPlus and Hard ratings are collected; other difficulties are skipped.
            if (levelDifficultiesData.levelDifficulty == LevelDifficulty.MediumPlus || levelDifficultiesData.levelDifficulty == LevelDifficulty.Hard)
            {
                List<int> levelList = levelDifficultiesData.Levels.Split(',').Select(int.Parse).ToArray().Select(i => i).ToList();

                foreach (int level in levelList)
                {
                    if (level >= EpisodeFirstLevel && level <= EpisodeLastLevel)
                    {
                        listLevelDifficultiesData.Add(new LevelDifficultiesData(level.ToString(), levelDifficultiesData.levelDifficulty));
                    }
                }
            }
        }


        if (UserProfile.isRuntimeEpisode)
        {
            foreach (LevelDifficultiesData levelDifficultiesData in Singleton<UpdateManager>.Instance.EpisodeDetails.Find(o => o.EpisodeNumber ==EpisodeNumber).LevelDifficultiesData)
            {
                if (levelDifficultiesData.levelDifficulty == LevelDifficulty.MediumPlus || levelDifficultiesData.levelDifficulty == LevelDifficulty.Hard)
                {
                    List<int> levelList = levelDifficultiesData.Levels.Split(',').Select(int.Parse).ToArray().Select(i => i).ToList();

                    foreach (int level in levelList)
                    {
                        if (level >= EpisodeFirstLevel && level <= EpisodeLastLevel)
                        {
                            // Logs each runtime match as an error-level message.
                            Debug.LogError("Run level" + level+","+ levelDifficultiesData.levelDifficulty);

                            listLevelDifficultiesData.Add(new LevelDifficultiesData(level.ToString(), levelDifficultiesData.levelDifficulty));
                        }
                    }
                }
            }
        }
       
        return listLevelDifficultiesData;
    }
}
