/*
 * Describes a per-level record in a DynamoDB table, keyed by user and level number. Each user
 * therefore has at most one item per level, and saving the same pair again writes to that item.
 * The constructor gives almost every column a starting value, so a fresh record carries zeros and
 * placeholder strings instead of nulls. The identity fields Unique_Id, LevelNo and FB_Id are left
 * for the caller to set before the object is saved.
 */
using System.Xml.Serialization;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable ("gp_leveldata")]
public class LevelData
{
		/// <summary>
		/// Numeric counters start at zero, and several text columns start at "0" or "0_0" rather
		/// than null. MovesLessThanIdeal and TotalLevelRetry are not set here and stay at the int
		/// default of 0.
		/// </summary>
		public LevelData ()
		{
				// status starts at 1, the only member that the constructor sets to that value.
				status = 1;
				LevelStar = 0;
				LevelScore = 0;
				LevelType = "M";
				RemainingMoves = 0;
				RemainingObjectives = "0";
				E_AverageRemainingObj = 0;
				EM_AverageRemainingObj = 0;
				M_AverageRemainingObj = 0;
				MP_AverageRemainingObj = 0;
				H_AverageRemainingObj = 0;
				DiagonalStripesCreated = 0;
				PowersCreated = 0;
				TapBlasts = 0;
				RainbowTapCounts = 0;
				PowerCombinationsWithRainbow = 0;
				PowerCombinationsWithoutRainbow = 0;
				TwoRainbowCombined = 0;
				ObjectiveType = "Regular";
				TotalCoins = 0;
				TotalGems = 0;
				// LevelSequence starts at -1, the only negative default, so a record whose
				// sequence was never assigned can be told apart from one with sequence 0.
				LevelSequence = -1;
				LifeRefillCoins = 0;
				// Every power column starts as the same "0_0" string, which is kept as text and is
				// not parsed anywhere in this class.
				HammerPower = "0_0";
				SwapPower = "0_0";
				VerticleStripe = "0_0";
				HorizontalStripe = "0_0";
				RainbowPower = "0_0";
				BombPower = "0_0";
				OnFirePower = "0_0";
				MovesPlusPower = "0_0";
				CoinRewards = 0;
				EasyLevelRetry = 0;
				EasyMediumLevelRetry = 0;
				MediumLevelRetry = 0;
				MediumPlusLevelRetry = 0;
				HardLevelRetry = 0;
				SpecialLevelRetry = 0;
				TotalSpentCoin = 0;
				TotalSpentGems = 0;
				BoostPowerUsed = 0;
				InGamePowerUsed = 0;
				TotalRescueCount = 0;
				TotalMultiRescueCount = 0;
				MaxRescueCount = 0;
				StartSession = 0;
				EndSession = 0;
				StartTime = "0";
				CompTime = "0";
				UpdatedDate = "0";
				UpdatedDateTime = "0";
				UserType = "NA";
				PurchaseCount = 0;
				ShopOpenCount = 0;
				DifficultyBy = 0;
		}

		//Table Details
		[DynamoDBHashKey] //Partition key
		public string Unique_Id { get; set; }

		/// <summary>
		/// Unique_Id (above) is the partition key and LevelNo is the sort key. Two LevelData
		/// objects with the same pair map to the same stored item, and Unique_Id must hold a value
		/// before saving because DynamoDB requires key values.
		/// </summary>
		[DynamoDBRangeKey] //Sort key
		public int LevelNo { get; set; }

		//Table Data Properties
		[DynamoDBProperty]
		public int LevelStar{ get; set; }

		[DynamoDBProperty]
		public int LevelScore{ get; set; }

		[DynamoDBProperty]
		public int EasyLevelRetry{ get; set; }

		[DynamoDBProperty]
		public string LevelType{ get; set; }

		[DynamoDBProperty]
		public int RemainingMoves{ get; set; }

		[DynamoDBProperty]
		public string StartTime{ get; set; }

		[DynamoDBProperty]
		public string CompTime{ get; set; }

		/// <summary>
		/// FB_Id is an ordinary attribute here, not part of the key, so items cannot be fetched by
		/// it through the table's key.
		/// </summary>
		[DynamoDBProperty]
		public string FB_Id{ get; set; }

		[DynamoDBProperty]
		public string RemainingObjectives{ get; set; }

		[DynamoDBProperty]
		public int E_AverageRemainingObj{ get; set; }

		[DynamoDBProperty]
		public int EM_AverageRemainingObj{ get; set; }

		[DynamoDBProperty]
		public int M_AverageRemainingObj{ get; set; }

		[DynamoDBProperty]
		public int MP_AverageRemainingObj{ get; set; }

		[DynamoDBProperty]
		public int H_AverageRemainingObj{ get; set; }

		[DynamoDBProperty]
		public int StartSession{ get; set; }

		[DynamoDBProperty]
		public int EndSession{ get; set; }

		[DynamoDBProperty]
		public int PowersCreated{ get; set; }

		[DynamoDBProperty]
		public int TapBlasts{ get; set; }

		[DynamoDBProperty]
		public int DiagonalStripesCreated{ get; set; }

		[DynamoDBProperty]
		public int PowerCombinationsWithRainbow{ get; set; }

		[DynamoDBProperty]
		public int PowerCombinationsWithoutRainbow{ get; set; }

		[DynamoDBProperty]
		public int RainbowTapCounts{ get; set; }

		[DynamoDBProperty]
		public int MovesLessThanIdeal{ get; set; }

		[DynamoDBProperty]
		public int TotalSpentCoin{ get; set; }

		[DynamoDBProperty]
		public int TotalSpentGems{ get; set; }

		[DynamoDBProperty]
		public int BoostPowerUsed{ get; set; }

		[DynamoDBProperty]
		public int InGamePowerUsed{ get; set; }

		[DynamoDBProperty]
		public int TotalRescueCount{ get; set; }

		[DynamoDBProperty]
		public int TotalMultiRescueCount{ get; set; }

		[DynamoDBProperty]
		public int MaxRescueCount{ get; set; }

		[DynamoDBProperty]
		public int HardLevelRetry{ get; set; }

		[DynamoDBProperty]
		public int MediumLevelRetry{ get; set; }

		[DynamoDBProperty]
		public int MediumPlusLevelRetry{ get; set; }

		[DynamoDBProperty]
		public int EasyMediumLevelRetry{ get; set; }

		[DynamoDBProperty]
		public int SpecialLevelRetry{ get; set; }

		/// <summary>
		/// TotalLevelRetry is separate from the per-difficulty retry columns, and nothing in this
		/// class keeps it equal to their sum.
		/// </summary>
		[DynamoDBProperty]
		public int TotalLevelRetry{ get; set; }

		[DynamoDBProperty]
		public int TwoRainbowCombined{ get; set; }

		[DynamoDBProperty]
		public string ObjectiveType{ get; set; }

		[DynamoDBProperty]
		public int CoinRewards{ get; set; }

		[DynamoDBProperty]
		public string HammerPower{ get; set; }

		[DynamoDBProperty]
		public string SwapPower{ get; set; }

		[DynamoDBProperty]
		public string VerticleStripe{ get; set; }

		[DynamoDBProperty]
		public string HorizontalStripe{ get; set; }

		[DynamoDBProperty]
		public string RainbowPower{ get; set; }

		[DynamoDBProperty]
		public string BombPower{ get; set; }

		[DynamoDBProperty]
		public string OnFirePower{ get; set; }

		[DynamoDBProperty]
		public string MovesPlusPower{ get; set; }

		[DynamoDBProperty]
		public int LifeRefillCoins{ get; set; }

		[DynamoDBProperty]
		public int LevelSequence{ get; set; }

		[DynamoDBProperty]
		public int TotalCoins{ get; set; }

		[DynamoDBProperty]
		public int TotalGems{ get; set; }

		[DynamoDBProperty]
		public string UpdatedDate{ get; set; }

		[DynamoDBProperty]
		public string UpdatedDateTime{ get; set; }

		[DynamoDBProperty]
		public string UserType{ get; set; }

		[DynamoDBProperty]
		public int PurchaseCount{ get; set; }

		[DynamoDBProperty]
		public int ShopOpenCount{ get; set; }

		[DynamoDBProperty]
		public int DifficultyBy{ get; set; }
		
		//value members,getters and setters
		public int EpisodeNumber {
				get;
				set;
		}

		public int status {
				get;
				set;
		}
}
