using Amazon.DynamoDBv2.DataModel;
using System;

//Define DynamoDB table name
[System.Serializable][DynamoDBTable("gp_all_levels_avg_data")]
public class AllLevelsAverageData
{
	//partition key/hash key (level_no)
	[DynamoDBHashKey]
	public int LevelNo;
	//sort key/range key (user_type)
	[DynamoDBRangeKey]
	public string UserType; 

	//Define other attributes in DynamoDB table Here.(All attributes in DynamoDB table should be same as query should be same as this class for proper serialization/deserialization)
	[DynamoDBProperty]
	public int H_AverageRetry;
	/// <summary>
	/// Each of the five prefixed groups holds the same six attributes. The first group lists them
	/// in a different order, which is harmless because attributes are matched by name, not
	/// position.
	/// </summary>
	[DynamoDBProperty]
	public int H_CheckAverageRetryAfterRetryCount;
	[DynamoDBProperty]
	public float H_AverageRetryPercentage;
	[DynamoDBProperty]
	public string H_AverageObjective;
	[DynamoDBProperty]
	public int H_CheckAverageObjectiveAfterLevelRetry;
	[DynamoDBProperty]
	public float H_AverageObjectivePercentage;
	[DynamoDBProperty]
	public int MP_AverageRetry;
	[DynamoDBProperty]
	public float MP_AverageRetryPercentage;
	[DynamoDBProperty]
	public int MP_CheckAverageRetryAfterRetryCount;
	[DynamoDBProperty]
	public string MP_AverageObjective;
	[DynamoDBProperty]
	public int MP_CheckAverageObjectiveAfterLevelRetry;
	[DynamoDBProperty]
	public float MP_AverageObjectivePercentage;	
	[DynamoDBProperty]
	public int M_AverageRetry;
	[DynamoDBProperty]
	public float M_AverageRetryPercentage;
	[DynamoDBProperty]
	public int M_CheckAverageRetryAfterRetryCount;
	[DynamoDBProperty]
	public string M_AverageObjective;
	[DynamoDBProperty]
	public int M_CheckAverageObjectiveAfterLevelRetry;
	[DynamoDBProperty]
	public float M_AverageObjectivePercentage;
	[DynamoDBProperty]
	public int EM_AverageRetry;
	[DynamoDBProperty]
	public float EM_AverageRetryPercentage;
	[DynamoDBProperty]
	public int EM_CheckAverageRetryAfterRetryCount;
	[DynamoDBProperty]
	public string EM_AverageObjective;
	[DynamoDBProperty]
	public int EM_CheckAverageObjectiveAfterLevelRetry;
	[DynamoDBProperty]
	public float EM_AverageObjectivePercentage;
	[DynamoDBProperty]
	public int E_AverageRetry;
	[DynamoDBProperty]
	public float E_AverageRetryPercentage;
	[DynamoDBProperty]
	public int E_CheckAverageRetryAfterRetryCount;
	[DynamoDBProperty]
	public string E_AverageObjective;
	[DynamoDBProperty]
	public int E_CheckAverageObjectiveAfterLevelRetry;
	[DynamoDBProperty]
	public float E_AverageObjectivePercentage;
	/// <summary>
	/// This flag is tagged like the other attributes, so it is written to and read from the table
	/// along with the averages.
	/// </summary>
	[DynamoDBProperty]
	public int isFetchedFromServer;
}

//Define DynamoDB table name
[DynamoDBTable("gp_conditional_offers_data")]
public class ConditionalOfferData
{
	//partition key/hash key (UniqueId)
	[DynamoDBHashKey]
	public string UniqueId;
	//sort key/range key (OfferDate)
	[DynamoDBRangeKey]
	public string OfferDate; 

	/// <summary>
	/// Offer_Id is not part of the key. A second offer for the same UniqueId and OfferDate string
	/// overwrites the first instead of adding an item.
	/// </summary>
	[DynamoDBProperty]
	public int Offer_Id;
	[DynamoDBProperty]
	public float Max_IAP;
	[DynamoDBProperty]
	public int TotalPurchases;
	[DynamoDBProperty]
	public float TransactionsPercentage;
	[DynamoDBProperty]
	public int TransactionsToCheck;
	[DynamoDBProperty]
	public string MaxIAPInLastTransactions;
	[DynamoDBProperty]
	public string Condition_Id;
	[DynamoDBProperty]
	public string AppVersion;
	[DynamoDBProperty]
	public string Platform;
	[DynamoDBProperty]
	public string OfferGiven;
	[DynamoDBProperty]
	public int OfferByModule;
	[DynamoDBProperty]
	public string UpdatedDate;
	[DynamoDBProperty]
	public string UpdatedDateTime;
}

//Define DynamoDB table name
[DynamoDBTable("gp_user_wise_last_level_details")]
public class UserLastLevelDetails
{
	//partition key/hash key (UniqueId)
	[DynamoDBHashKey]
	public string UniqueId;

	//Define other attributes in DynamoDB table Here.(All attributes in DynamoDB table should be same as query should be same as this class for proper serialization/deserialization)
	[DynamoDBProperty]
	public int LastLevelRetry;
	/// <summary>
	/// Keyed by UniqueId alone, this table holds one row per user, and every save targets that same
	/// item.
	/// </summary>
	[DynamoDBProperty]
	public int LastUnlockedLevel;
	[DynamoDBProperty]
	public int LastPurchaseOnLevel;
	[DynamoDBProperty]
	public int TotalInApp;
	[DynamoDBProperty]
	public int CurrentGems;
	[DynamoDBProperty]
	public int CurrentGolds;
	[DynamoDBProperty]
	public string LastPlayedDate;
	[DynamoDBProperty]
	public string FirstPlayingDate;
	[DynamoDBProperty]
	public string LastLevelStartDate;
	[DynamoDBProperty]
	public string LastPurchaseDate;
	[DynamoDBProperty]
	public int PlayingDay;
	[DynamoDBProperty]
	public int MaxRetryForAnyLevel;
	[DynamoDBProperty]
	public float TotalSpentAmount;
	[DynamoDBProperty]
	public string UpdatedDate;
	[DynamoDBProperty]
	public string UpdatedDateTime;
}

//Define DynamoDB table name
[DynamoDBTable("gp_user_wise_average_data")]
public class UserAverageData
{
	//partition key/hash key (UniqueId)
	[DynamoDBHashKey]
	public string UniqueId;

	//Define other attributes in DynamoDB table Here.(All attributes in DynamoDB table should be same as query should be same as this class for proper serialization/deserialization)
	[DynamoDBProperty]
	public int AvgSpendingCoins;
	[DynamoDBProperty]
	public int AvgSpendingGems;
	[DynamoDBProperty]
	public int AvgDailyCompletedLevels;
	[DynamoDBProperty]
	public int AvgDailySessions;
	[DynamoDBProperty]
	public string AvgTotalTimeSpent;
	[DynamoDBProperty]
	public int AvgTotalRetries;
	[DynamoDBProperty]
	public int AvgDailyPurchase;
	[DynamoDBProperty]
	public float AvgDiffNoOfLevelsBW2Purchase;
	[DynamoDBProperty]
	public int AvgRetryInHardLevels;
	[DynamoDBProperty]
	public int AvgRetryInMediumPlusLevels;
	/// <summary>
	/// UserType is a plain attribute here, not the range key it is in AllLevelsAverageData. So
	/// users cannot be fetched by UserType through a key lookup on this table.
	/// </summary>
	[DynamoDBProperty]
	public string UserType;
	[DynamoDBProperty]
	public int ActiveDaysAvgSpendingCoins;
	[DynamoDBProperty]
	public int ActiveDaysAvgSpendingGems;
	[DynamoDBProperty]
	public int ActiveDaysAvgDailyCompletedLevels;
	[DynamoDBProperty]
	public int ActiveDaysAvgDailySessions;
	[DynamoDBProperty]
	public string ActiveDaysAvgTotalTimeSpent;
	[DynamoDBProperty]
	public int ActiveDaysAvgTotalRetries;
	[DynamoDBProperty]
	public int ActiveDaysAvgDailyPurchase;
	[DynamoDBProperty]
	public float ActiveDaysAvgDiffNoOfLevelsBW2Purchase;
	[DynamoDBProperty]
	public int ActiveDaysAvgRetryInHardLevels;
	[DynamoDBProperty]
	public int ActiveDaysAvgRetryInMediumPlusLevels;
	[DynamoDBProperty]
	public string UpdatedDate;
	[DynamoDBProperty]
	public string UpdatedDateTime;
}

//Define DynamoDB table name
[DynamoDBTable("gp_assigned_levels_data")]
public class AssignLevelsData
{
	//partition key/hash key (UniqueId)
	[DynamoDBHashKey]
	public string UniqueId;
	//sort key/range key (LevelNo)
	[DynamoDBRangeKey]
	public int LevelNo;

	//Define other attributes in DynamoDB table Here.(All attributes in DynamoDB table should be same as query should be same as this class for proper serialization/deserialization)
	[DynamoDBProperty]
	public string AssignedDate;
	[DynamoDBProperty]
	public int LevelStatus;
	/// <summary>
	/// The attribute name is taken from the member name as written. Renaming this field renames the
	/// stored attribute, and existing items would no longer fill it.
	/// </summary>
	[DynamoDBProperty]
	public int AsignedDays;
	[DynamoDBProperty]
	public string LevelCompleteDate;
	[DynamoDBProperty]
	public string AssignedBy;
	[DynamoDBProperty]
	public string LevelType;
}

//Define DynamoDB table name
[DynamoDBTable("gp_daily_rewards_data")]
public class DailyRewardsData
{
	/// <summary>
	/// Day is the only key, so there is a single reward row per day number.
	/// </summary>
	[DynamoDBHashKey]
	public int Day;

	[DynamoDBProperty]
	public int Hammer;
	[DynamoDBProperty]
	public int Swap;
	[DynamoDBProperty]
	public int Vertical_Stripe;
	[DynamoDBProperty]
	public int Rainbow;
	[DynamoDBProperty]
	public int Horizontal_Stripe;
	[DynamoDBProperty]
	public int Bomb;
	[DynamoDBProperty]
	public int OnFire;
	[DynamoDBProperty]
	public int MovesPlus;
	[DynamoDBProperty]
	public int Coin;
	[DynamoDBProperty]
	public int Gems;
	[DynamoDBProperty]
	public int InfiniteLife;
}

/// <summary>
/// Items are keyed by Difficulty plus SequenceId. Within one difficulty, rows come back from a
/// query sorted by SequenceId, and saving an existing pair writes over that row.
/// </summary>
[DynamoDBTable("gp_fairy_mode_rewards")]
[System.Serializable]
public class FairyModeRewardsData
{
	/// <summary>
	/// The stored key comes from how the SDK converts the LevelDifficulty enum, so reordering or
	/// renaming its members can stop existing items from matching.
	/// </summary>
	[DynamoDBHashKey]
	public LevelDifficulty Difficulty;
	[DynamoDBRangeKey]
	public int SequenceId;

	[DynamoDBProperty]
	public int Hammer;
	[DynamoDBProperty]
	public int Swap;
	[DynamoDBProperty]
	public int Vertical_Stripe;
	[DynamoDBProperty]
	public int Rainbow;
	[DynamoDBProperty]
	public int Horizontal_Stripe;
	[DynamoDBProperty]
	public int Bomb;
	[DynamoDBProperty]
	public int OnFire;
	[DynamoDBProperty]
	public int MovesPlus;
	[DynamoDBProperty]
	public int Coin;
	[DynamoDBProperty]
	public int Gems;
	[DynamoDBProperty]
	public int InfiniteLife;
	[DynamoDBProperty]
	public int CoinVariation;
}

//Define DynamoDB table name
[DynamoDBTable("gp_cagemode_data")]
public class CageModeLevelData
{
	//partition key/hash key (Unique_Id)
	[DynamoDBHashKey]
	public string Unique_Id;

	//Define other attributes in DynamoDB table Here.(All attributes in DynamoDB table should be same as query should be same as this class for proper serialization/deserialization)
	[DynamoDBProperty]
	public string StartingDate;
	/// <summary>
	/// LevelNo is an ordinary attribute, and the only key is Unique_Id. So one item exists per
	/// user, and saving a later level replaces the earlier level's data.
	/// </summary>
	[DynamoDBProperty]
	public int LevelNo;
	[DynamoDBProperty]
	public int LevelScore;
	[DynamoDBProperty]
	public int RemainingMoves;
	[DynamoDBProperty]
	public string RemainingObjectives;
	[DynamoDBProperty]
	public int StartSession;
	[DynamoDBProperty]
	public int EndSession;
	[DynamoDBProperty]
	public int TotalSpentCoin;
	[DynamoDBProperty]
	public int TotalSpentGems;
	[DynamoDBProperty]
	public int BoostPowerUsed;
	[DynamoDBProperty]
	public int InGamePowerUsed;
	[DynamoDBProperty]
	public string HammerPower
	{ get; set; }
	[DynamoDBProperty]
	public string SwapPower
	{ get; set; }
	/// <summary>
	/// As with every untagged-name member here, the table attribute is "VerticleStripe" exactly.
	/// Changing the spelling on one side only leaves the value empty on load.
	/// </summary>
	[DynamoDBProperty]
	public string VerticleStripe
	{ get; set; }
	[DynamoDBProperty]
	public string HorizontalStripe
	{ get; set; }
	[DynamoDBProperty]
	public string RainbowPower
	{ get; set; }
	[DynamoDBProperty]
	public string BombPower
	{ get; set; }
	[DynamoDBProperty]
	public string OnFirePower
	{ get; set; }
	[DynamoDBProperty]
	public string MovesPlusPower
	{ get; set; }
	[DynamoDBProperty]
	public int TotalCoins
	{ get; set; }
	[DynamoDBProperty]
	public int TotalGems
	{ get; set; }
	[DynamoDBProperty]
	public string UpdatedDate
	{ get; set; }
	[DynamoDBProperty]
	public string UpdatedDateTime
	{ get; set; }
	[DynamoDBProperty]
	public int PayingUser;
	[DynamoDBProperty]
	public string StartTime;
	[DynamoDBProperty]
	public string CompTime;
	[DynamoDBProperty]
	public int TotalRescueCount;
	[DynamoDBProperty]
	public int TotalMultiRescueCount;
}

//Define DynamoDB table name
[DynamoDBTable("gp_episode_reward_data")]
public class EpisodeRewardData
{
	//partition key/hash key (Unique_Id)
	[DynamoDBHashKey]
	public string Unique_Id;
	/// <summary>
	/// EpisodeNo as range key gives one item per user per episode. Saving an existing
	/// UniqueId/EpisodeNo pair updates that item rather than adding another.
	/// </summary>
	[DynamoDBRangeKey]
	public int EpisodeNo;

	//Define other attributes in DynamoDB table Here.(All attributes in DynamoDB table should be same as query should be same as this class for proper serialization/deserialization)
	[DynamoDBProperty]
	public string TreasureBoxType;
	[DynamoDBProperty]
	public string StartTime;
	[DynamoDBProperty]
	public string CompletedTime;
	[DynamoDBProperty]
	public string TotalDuration;
	[DynamoDBProperty]
	public string UpdatedDate;
	[DynamoDBProperty]
	public string UpdatedDateTime;
}

//Define DynamoDB table name
[DynamoDBTable("gp_facebook_campaign_data")]
public class FacebookCampaignData
{
	//partition key/hash key (UniqueId)
	[DynamoDBHashKey]
	public string UniqueId;
	/// <summary>
	/// Keyed by UniqueId alone, so each user keeps a single campaign record.
	/// </summary>
	[DynamoDBProperty]
	public string Ref;
	[DynamoDBProperty]
	public string TargetUrl;
	[DynamoDBProperty]
	public string Url;

}

//Define DynamoDB table name
[DynamoDBTable("gp_anticheat_toolkit_data")]
public class AntiCheatToolKitData
{
	//partition key/hash key (UniqueId)
	[DynamoDBHashKey]
	public string UniqueId;
	/// <summary>
	/// The range key is the date string itself. Two reports for one user that produce the same
	/// CheatingDate text land on one item, with the later save replacing the earlier.
	/// </summary>
	[DynamoDBRangeKey]
	public string CheatingDate;
	[DynamoDBProperty]
	public string CheatingType;

}

//Define DynamoDB table name
[DynamoDBTable("gp_user_notification_data")]
public class UserNotificationData
{
	//partition key/hash key (UniqueId)
	[DynamoDBHashKey]
	public string UniqueId;
	/// <summary>
	/// One item per user per NotificationId. Repeated writes for the same notification land on the
	/// same item.
	/// </summary>
	[DynamoDBRangeKey]
	public string NotificationId;
	[DynamoDBProperty]
	public string RewardGiven;
	[DynamoDBProperty]
	public string ClickedTime;
	[DynamoDBProperty]
	public string UpdatedDate;
}

//Define DynamoDB table name
[DynamoDBTable("gp_quest_details")]
public class AWSQuestDetails
{
	//partition key/hash key (QuestId)
	[DynamoDBHashKey]
	public int QuestId;

	//sort key/range key (Count)
	[DynamoDBRangeKey]
	public int Count;
	//Define other attributes in AWSQuestDetails table Here.(All attributes in DynamoDB table should be same as query should be same as this class for proper serialization/deserialization)
	[DynamoDBProperty]
	public int Hammer;
	[DynamoDBProperty]
	public int Swap;
	[DynamoDBProperty]
	public int Vertical_Stripe;
	[DynamoDBProperty]
	public int Rainbow;
	[DynamoDBProperty]
	public int Horizontal_Stripe;
	[DynamoDBProperty]
	public int Bomb;
	[DynamoDBProperty]
	public int OnFire;
	[DynamoDBProperty]
	public int MovesPlus;
	[DynamoDBProperty]
	public int Coin;
}

//Define DynamoDB table name
[DynamoDBTable("gp_episode_level_event_details")]
public class EpisodeLevelEventDetails
{
	//partition key/hash key (Id)
	[DynamoDBHashKey]
	public int Id;

	//Define other attributes in DynamoDB table Here.(All attributes in DynamoDB table should be same as query should be same as this class for proper serialization/deserialization)
	[DynamoDBProperty]
	public int UserLimit;
	[DynamoDBProperty]
	public int TotalUsers;
	[DynamoDBProperty]
	public string StartDate;
	[DynamoDBProperty]
	public string EndDate;
	[DynamoDBProperty]
	public string Level_CapLimit_1;
	[DynamoDBProperty]
	public string Level_CapLimit_2;
	[DynamoDBProperty]
	public string Level_CapLimit_3;
	[DynamoDBProperty]
	public string Rewards;
}
