/*
 * Asset type for daily reward sequences, created from the GPScriptables menu. Each sequence has an
 * id and a list of rewards for each day.
 */
using UnityEngine;
using System.Collections.Generic;


[CreateAssetMenu(fileName = "Dailyrewards_sequenceDetails", menuName = "GPScriptables/Dailyrewards_sequenceDetails")]
public class Dailyrewards_sequenceDetails : ScriptableObject {

    public List<RewardSequence> dailyRewardData = new List<RewardSequence>();
}

[System.Serializable]
public class RewardSequence
{
    public int sequenceId;
    public List<Dailyrewards_sequence> DayRewardDetails = new List<Dailyrewards_sequence>();
}

[System.Serializable]
public class Dailyrewards_sequence
{
    public int day;
    public List<RewardDetails> rewards = new List<RewardDetails>();

    /// <summary>
    /// Keeps the caller's list reference rather than copying it.
    /// </summary>
    public Dailyrewards_sequence(int _day, List<RewardDetails> _rewards)
    {
        this.day = _day;
        this.rewards = _rewards;
    }
}
