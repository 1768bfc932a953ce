/*
 * Defines a ScriptableObject asset of reward schedules for each episode. Each episode entry holds
 * timed treasure tiers, and each tier lists reward ids with amounts. EpisodeRewardManager reads
 * these tiers and rewrites the gold and silver hours at runtime.
 */
using UnityEngine;
using System.Collections.Generic;
[CreateAssetMenu(fileName = "EpisodeCompleteReward", menuName = "GPScriptables/EpisodeCompleteRewards", order = 3)]
public class EpisodeCompleteReward : ScriptableObject
{
    public List<EpisodeCompleteRewardData> RewardData = new List<EpisodeCompleteRewardData>();
}

[System.Serializable]
public class EpisodeCompleteRewardData
{
    public int episodeID;
    public List<RewardTimerDetails> rewardDetails = new List<RewardTimerDetails>();
    public EpisodeCompleteRewardData(int EpisodeID, List<RewardTimerDetails> RewardDetails)
    {
        this.episodeID = EpisodeID;
        // Keeps the caller's list object itself, so later changes to that list show up here.
        this.rewardDetails = RewardDetails;
    }

    public EpisodeCompleteRewardData()
    {

    }
}

[System.Serializable]
public class RewardTimerDetails
{
    /// <summary>
    /// Hours after the episode's recorded start when this tier's timer ends; 0 marks a tier with no
    /// timer, which the manager uses as the fallback.
    /// </summary>
    public int hours;
    public treasureType rewardType;
    public List<RewardDetails> rewardData = new List<RewardDetails>();
    public RewardTimerDetails(int _hours, treasureType _rewardtype, List<RewardDetails> _rewardData)
    {
        this.hours = _hours;
        this.rewardType = _rewardtype;
        this.rewardData = _rewardData;
    }

    public RewardTimerDetails()
    {

    }
}

[System.Serializable]
public class RewardDetails
{
    public GameRewardType Id;
    public int Value;

    public RewardDetails()
    {

    }

    public RewardDetails(GameRewardType _Id, int _Value)
    {
        this.Id = _Id;
        this.Value = _Value;
    }
}
