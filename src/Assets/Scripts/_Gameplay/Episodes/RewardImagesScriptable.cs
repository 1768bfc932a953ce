/*
 * Defines an asset, created from the GPScriptables menu, that holds a list pairing each reward
 * type with its sprite; RewardImageManager is one serializable pair.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "RewardImagesScriptable", menuName = "GPScriptables/RewardImagesScriptable", order = 3)]
public class RewardImagesScriptable : ScriptableObject
{
    [SerializeField]
    public List<RewardImageManager> rewardImages = new List<RewardImageManager>();
}

[System.Serializable]
public class RewardImageManager
{
    public GameRewardType rewardType;
    public Sprite rewardImage;

    public RewardImageManager(GameRewardType _rewardType, Sprite _rewardImage)
    {
        this.rewardType = _rewardType;
        this.rewardImage = _rewardImage;
    }
}
