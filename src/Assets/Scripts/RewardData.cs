/*
 * Holds one reward: its type, an integer id and a count, each settable after construction.
 */
using UnityEngine;

public class RewardData
{
    public RewardData(RewardType _rewardType, int _rewardID, int _rewardCount)
    {
        rewardType = _rewardType;
        rewardID = _rewardID;
        rewardCount = _rewardCount;
    }

    public RewardType rewardType { get; set; }

    public int rewardID { get; set; }
    public int rewardCount { get; set; }
}
