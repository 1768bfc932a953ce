/*
 * Asset type for daily rewards, created from the GPScriptables menu. It holds one DailyRewardsList
 * per day, and each list groups reward lists by treasureType.
 */
using UnityEngine;
using System.Collections.Generic;


[CreateAssetMenu(fileName = "DailyRewardsScriptable", menuName = "GPScriptables/DailyRewardsScriptable", order = 4)]
public class DailyRewardsScriptable : ScriptableObject
{
    public List<DailyRewardsList> dailyRewardData = new List<DailyRewardsList>();
}

[System.Serializable]
public class DailyRewardsList
{
    public int Day;
    public List<DailyRewardTypeDetails> rewardDetails = new List<DailyRewardTypeDetails>();

    /// <summary>
    /// Stores the given list itself, not a copy, so later edits to that list show here.
    /// </summary>
    public DailyRewardsList(int _day ,List<DailyRewardTypeDetails> _rewardDetails)
    {
        this.Day = _day;
        this.rewardDetails = _rewardDetails;
    }
}

[System.Serializable]
public class DailyRewardTypeDetails
{
    public treasureType rewardtype;
    public List<RewardDetails> rewardData = new List<RewardDetails>();

    public DailyRewardTypeDetails(treasureType _rewardType ,List<RewardDetails> _rewardData)
    {
        this.rewardData = _rewardData;
        this.rewardtype = _rewardType;
    }
}
