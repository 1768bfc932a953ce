/*
 * Builds, for one episode, a list of level numbers with their symbol and a hard-level flag, sorted
 * by level, and caches it in AllLevelSymbolsList. Symbols come from the theme asset for special
 * episodes, from UpdateManager's runtime episode data when UserProfile.isRuntimeEpisode is set,
 * and otherwise from the main asset. Each cached list is keyed by episode number together with the
 * runtime and special flags in effect at the time, so one episode can hold up to four cached
 * lists. GetBossNextLevel reads only the main asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelSymbolGetter : MonoBehaviour
{
    public LevelSymbols levelSymbolsInfo;

    public LevelSymbols themelevelSymbolsInfo;

    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it pointing at that first one.
    /// </summary>
    public static LevelSymbolGetter instance;
    /// <summary>
    /// Cache filled by GetLevelSymbolsForEpisode. It is never cleared, so changes made later to the
    /// source data are not seen for an episode already cached.
    /// </summary>
    public List<AllLevelSymbols> AllLevelSymbolsList = new List<AllLevelSymbols>();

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
    /// Takes the first Boss entry in the main asset and returns its first listed level that is at
    /// or above lastUnlockLevel, in the string's own order, or 0 when there is none. Example:
    /// "10,20,30" with 15 gives 20. The asset must hold a Boss entry, because Find yields null
    /// otherwise.
    /// </summary>
    public int GetBossNextLevel(int lastUnlockLevel)
    {
        int FirstBossLevel = 0;
        List<int> bossLevelList = levelSymbolsInfo.levelSymbolsData
            .Find(f => f.levelSymbol == LevelSymbol.Boss).LevelNos.Split(',').Select(int.Parse).ToArray().Select(i => i).ToList().
            FindAll(s => s >= lastUnlockLevel);
        if (bossLevelList.Count > 0)
        {
            FirstBossLevel = bossLevelList[0];
        }
        return FirstBossLevel;
    }

    /// <summary>
    /// The cached list is returned by reference, so a caller that changes it also changes later
    /// results for that episode.
    /// </summary>
    public List<LevelSymbolsInfo> GetLevelSymbolsForEpisode(int episodeNo)
    {
        List<LevelSymbolsInfo> listLevelSymbolsInfo = new List<LevelSymbolsInfo>();
        bool isSpecialEpisode = EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode ? true : false;

        int checkIndex = AllLevelSymbolsList.FindIndex(o => o.EpisodeNumber == episodeNo && o.IsRuntimeEpisode == UserProfile.isRuntimeEpisode && o.IsSpecialEpisode == isSpecialEpisode);
        if (checkIndex != -1)
        {
            return AllLevelSymbolsList[checkIndex].LevelSymbols;
        }

        // The episode must appear in AllEpisodeLastLevelDetails; a special episode then replaces
        // its length with TotalThemeLevles.
        int episodeTotalLevels = UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == episodeNo)._totalLevelsInEpisode;
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            episodeTotalLevels = UserProfile.TotalThemeLevles;
        // Equivalent to (episodeNo - 1) * total + 1. Example: with 20 levels, episode 3 gives 60 -
        // 19 = 41, and the last level is 41 + 19 = 60.
        int EpisodeFirstLevel = (episodeNo * episodeTotalLevels) - (episodeTotalLevels - 1);
        int EpisodeLastLevel = EpisodeFirstLevel + (episodeTotalLevels - 1);

        if (isSpecialEpisode)
        {
            foreach (LevelSymbolData levelSymbolData in themelevelSymbolsInfo.levelSymbolsData)
            {
                List<int> levelList = levelSymbolData.LevelNos.Split(',').Select(int.Parse).ToArray().Select(i => i).ToList().
                                FindAll(s => s >= EpisodeFirstLevel && s <= EpisodeLastLevel);
                // RemoveEmptyEntries lets an empty hardLevel yield no levels. The default "0" lies
                // outside every range that starts at 1, so it marks no level as hard.
                List<int> hardLevelList = levelSymbolData.hardLevel.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray().Select(i => i).ToList().
                                FindAll(s => s >= EpisodeFirstLevel && s <= EpisodeLastLevel);
                foreach (int level in levelList)
                {
                    listLevelSymbolsInfo.Add(new LevelSymbolsInfo(level, (int)levelSymbolData.levelSymbol, hardLevelList.Contains(level) ? true : false));
                }
            }
        }
        else if (UserProfile.isRuntimeEpisode)
        {
            // Expects UpdateManager to hold the episode; Find yields null otherwise.
            List<LevelSymbolData> list = Singleton<UpdateManager>.Instance.EpisodeDetails.Find(o => o.EpisodeNumber == episodeNo).levelsymbols;
            foreach (LevelSymbolData levelSymbolData in list)
            {
                List<int> levelList = levelSymbolData.LevelNos.Split(',').Select(int.Parse).ToArray().Select(i => i).ToList().
                                FindAll(s => s >= EpisodeFirstLevel && s <= EpisodeLastLevel);
                List<int> hardLevelList = levelSymbolData.hardLevel.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray().Select(i => i).ToList().
                                FindAll(s => s >= EpisodeFirstLevel && s <= EpisodeLastLevel);
                foreach (int level in levelList)
                {
                    listLevelSymbolsInfo.Add(new LevelSymbolsInfo(level, (int)levelSymbolData.levelSymbol, hardLevelList.Contains(level) ? true : false));
                }
            }
        }
        else
        {
            foreach (LevelSymbolData levelSymbolData in levelSymbolsInfo.levelSymbolsData)
            {
                List<int> levelList = levelSymbolData.LevelNos.Split(',').Select(int.Parse).ToArray().Select(i => i).ToList().
                                FindAll(s => s >= EpisodeFirstLevel && s <= EpisodeLastLevel);
                List<int> hardLevelList = levelSymbolData.hardLevel.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray().Select(i => i).ToList().
                                FindAll(s => s >= EpisodeFirstLevel && s <= EpisodeLastLevel);
                foreach (int level in levelList)
                {
                    listLevelSymbolsInfo.Add(new LevelSymbolsInfo(level, (int)levelSymbolData.levelSymbol, hardLevelList.Contains(level) ? true : false));
                }
            }
        }

        // The branches add levels grouped by symbol, so the result is sorted by level. OrderBy
        // keeps the order in which equal levels were added.
        listLevelSymbolsInfo = listLevelSymbolsInfo.OrderBy(o => o.level).ToList();

        AllLevelSymbolsList.Add(new AllLevelSymbols(episodeNo, listLevelSymbolsInfo, UserProfile.isRuntimeEpisode, isSpecialEpisode));

        return listLevelSymbolsInfo;
    }

}
/// <summary>
/// One level's entry: the symbol is stored as the integer value of the LevelSymbol enum.
/// </summary>
public class LevelSymbolsInfo
{
    public int level;

    public int levelSymbol;

    public bool isHardLevel;

    public LevelSymbolsInfo(int _level, int _levelSymbol, bool _isHardLevel)
    {
        level = _level;
        levelSymbol = _levelSymbol;
        isHardLevel = _isHardLevel;
    }
}
/// <summary>
/// Cache record matched by GetLevelSymbolsForEpisode on episode number and both flags.
/// </summary>
public class AllLevelSymbols
{
    public int EpisodeNumber;

    public bool IsSpecialEpisode;

    public bool IsRuntimeEpisode;

    public List<LevelSymbolsInfo> LevelSymbols = new List<LevelSymbolsInfo>();

    public AllLevelSymbols(int _EpisodeNumber, List<LevelSymbolsInfo> _LevelSymbols, bool _IsRuntimeEpisode = false,bool _IsSpecialEpisode=false)
    {
        EpisodeNumber = _EpisodeNumber;
        this.LevelSymbols = _LevelSymbols;
        IsRuntimeEpisode = _IsRuntimeEpisode;
        IsSpecialEpisode = _IsSpecialEpisode;
    }
}
