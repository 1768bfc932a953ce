/*
 * Defines a menu-creatable asset that holds a list of quests, each with progress counts, an
 * episode, an icon, rewards and a status starting as Deactive.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "QuestDetails", menuName = "GPScriptables/QuestDetails", order = 2)]
public class QuestDetails : ScriptableObject
{
    public List<QuestData> questData;
}

[System.Serializable]
public class QuestData
{
    public int id = 1;
    public int count = 0,completed_Count = 0, episodeNo;
    public string localized_Id;
    public Sprite icon;
    public List<RewardDetails> rewardData = new List<RewardDetails>();
    public QuestStatus status = QuestStatus.Deactive;

    public QuestData()
    {
        id = 1;
        count = 0;
        completed_Count = 0;
        status = QuestStatus.Deactive;
        rewardData = new List<RewardDetails>();
    }

    /// <summary>
    /// The rewards list is stored by reference, not copied, and neither constructor sets
    /// localized_Id.
    /// </summary>
    public QuestData(int _id, int _count,int _completed_Count, int _episodeNo, Sprite _icon, QuestStatus _status, List<RewardDetails> _rewardData)
    {
        id = _id;
        count = _count;
        completed_Count = _completed_Count;
        episodeNo = _episodeNo;
        icon = _icon;
        status = _status;
        rewardData = _rewardData;
    }
}
