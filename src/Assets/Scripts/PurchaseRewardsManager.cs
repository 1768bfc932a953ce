/*
 * Listens to PurchaseVerifier's completion event while enabled, and can turn a reward string into
 * a list of RewardData entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseRewardsManager : MonoBehaviour {

    void OnEnable()
    {
        PurchaseVerifier.OnVerificationCompleted += OnVerificationCompleted;
    }

    void OnDisable()
    {
        PurchaseVerifier.OnVerificationCompleted -= OnVerificationCompleted;
    }

    private void OnVerificationCompleted(UM_PurchaseResult result)
    {
    }

    /// <summary>
    /// Entries are separated by "||", and each entry has three dash-separated fields: type name, id
    /// and count. For example, "X-2-50", where X names a RewardType member in any letter case,
    /// yields type X, id 2 and count 50. An entry with two or four fields, or with an unknown type,
    /// is dropped. A non-numeric id or count becomes 0.
    /// </summary>
    List<RewardData> ConvertDataToRewards(string rewardsDetail)
    {
        List<RewardData> rewardDataList = new List<RewardData>();        
        var allDesignData = rewardsDetail.Split(new string[] { "||" }, System.StringSplitOptions.None);
        for (int data = 0; data < allDesignData.Length; data++)
        {
            if (allDesignData[data] != null)
            {
                var rewardData = allDesignData[data].Split('-');
                if (rewardData.Length == 3)
                {
                    RewardType type = tryParseRewardType(rewardData[0], RewardType.NONE);
                    int id = tryParseInt(rewardData[1], 0);
                    int value = tryParseInt(rewardData[2], 0);
                    if (type != RewardType.NONE)
                        rewardDataList.Add(new RewardData(type, id, value));
                }
            }
        }
        return rewardDataList;
    }

    int tryParseInt(string val, int defaultResult = 0)
    {
        int result = defaultResult;
        int.TryParse(val, out result);
        return result;
    }
    RewardType tryParseRewardType(string rewardText, RewardType type = RewardType.NONE)
    {
        RewardType result = type;
        try
        {
            // An unknown name throws ArgumentException, which is caught below so the default is
            // returned; a numeric string also parses, even to an undefined value.
            result = (RewardType)System.Enum.Parse(typeof(RewardType), rewardText, true);
        }
        catch (System.ArgumentException)
        {
            result = type;
        }

        return result;
    }
}
