/*
 * Maps the per-user profile item of a DynamoDB table keyed by Unique_Id, so each user id has one
 * record that later saves write to. The parameterless constructor leaves every column at null or
 * zero. The parameterized one fills the identity, gold, SellType, UserType, first playing day and
 * shop count columns, and leaves the rest, including all gem counts, to be set afterwards. The
 * remaining properties are independent columns, and nothing here keeps related ones, such as Gold
 * and its FreeGold, PurchasedGold and SpentGold parts, consistent with each other.
 */
using System;
using System.Xml.Serialization;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable ("gp_userprofile")]
public class UsersProfileData
{
		/// <summary>
		/// Lets the DynamoDB context create an instance when it loads an item; every property
		/// starts at its type's default.
		/// </summary>
		public UsersProfileData ()
		{
		}

		//single assignment
		public UsersProfileData (string uniqueId, int lastUnlockedLevel, int gold, string fbId, string 
								firstplayingtime, int shopOpenCount, int freeGold = 0, int purchaseGold = 0, int 
								spentGold = 0, string sellType = "0", string userType = "N")
		{
				// The last five parameters are optional, so new UsersProfileData("u1", 5, 100, fb,
				// t, 2) yields 0 for FreeGold, PurchasedGold and SpentGold, "0" for SellType and
				// "N" for UserType. Parameter names differ from the properties: firstplayingtime
				// lands in FirstPlayingDay and purchaseGold in PurchasedGold.
				Unique_Id = uniqueId;
				LastUnlockedLevel = lastUnlockedLevel;
				Gold = gold;
				FreeGold = freeGold;
				PurchasedGold = purchaseGold;
				SpentGold = spentGold;
				SellType = sellType;
				UserType = userType;
				FB_Id = fbId;
				FirstPlayingDay = firstplayingtime;
				ShopOpenCount = shopOpenCount;
		}

		//value members,getters and setters

		//Table Details
		[DynamoDBHashKey] //Partition key
		public string Unique_Id { get; set; }

		//Table Data Properties
		[DynamoDBProperty]
		public int LastUnlockedLevel{ get; set; }

		/// <summary>
		/// Gold is taken directly from the gold argument and is not computed from FreeGold,
		/// PurchasedGold or SpentGold.
		/// </summary>
		[DynamoDBProperty]
		public int Gold{ get; set; }

		[DynamoDBProperty]
		public int FreeGold{ get; set; }

		[DynamoDBProperty]
		public int PurchasedGold{ get; set; }

		[DynamoDBProperty]
		public int SpentGold{ get; set; }

		/// <summary>
		/// Neither constructor sets Gems or its three companion columns, so a profile built with
		/// the parameterized constructor saves them as 0 unless they are assigned later.
		/// </summary>
		[DynamoDBProperty]
		public int Gems{ get; set; }

		[DynamoDBProperty]
		public int FreeGems{ get; set; }

		[DynamoDBProperty]
		public int PurchasedGems{ get; set; }

		[DynamoDBProperty]
		public int SpentGems{ get; set; }

		[DynamoDBProperty]
		public string SellType{ get; set; }

		[DynamoDBProperty]
		public string UserType{ get; set; }

		[DynamoDBProperty]
		public string FB_Id{ get; set; }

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
		public string FirstPlayingDay{ get; set; }

		[DynamoDBProperty]
		public int ShopOpenCount{ get; set; }

		[DynamoDBProperty]
		public string UserName{ get; set; }

		[DynamoDBProperty]
		public string AdvertisingId{ get; set; }

		[DynamoDBProperty]
		public string PushWooshId{ get; set; }

		[DynamoDBProperty]
		public int TotalInAppCount{ get; set; }

		[DynamoDBProperty]
		public string Version{ get; set; }

		[DynamoDBProperty]
		public string PlatForm{ get; set; }

		[DynamoDBProperty]
		public string EmailId{ get; set; }

		[DynamoDBProperty]
		public int LastLevelRetry{ get; set; }

		[DynamoDBProperty]
		public string LastPlayedDate{ get; set; }

		[DynamoDBProperty]
		public string DeviceInfo{ get; set; }

		[DynamoDBProperty]
		public int TotalRescueCount{ get; set; }

		[DynamoDBProperty]
		public int TotalMultiRescueCount{ get; set; }

		[DynamoDBProperty]
		public string XmlName{ get; set; }

		/// <summary>
		/// GemsToAdd is a separate stored count, and this class does not add it into Gems.
		/// </summary>
		[DynamoDBProperty]
		public int GemsToAdd{ get; set; }

		[DynamoDBProperty]
		public string LanguageCode{ get; set; }

		[DynamoDBProperty]
		public string InstalledGames{ get; set; }

		[DynamoDBProperty]
		public int ShowAds{ get; set; }

		[DynamoDBProperty]
		public int IsAdEnabledFromServer{ get; set; }

		[DynamoDBProperty]
		public int UserOfferId{ get; set; }

		[DynamoDBProperty]
		public string UserOfferStartDate{ get; set; }

		[DynamoDBProperty]
		public int GeneratePower{ get; set; }

		[DynamoDBProperty]
		public int PowerComb{ get; set; }

		[DynamoDBProperty]
		public int TwoRainbow{ get; set; }

		[DynamoDBProperty]
		public int RainbowTapCounts{ get; set; }

		[DynamoDBProperty]
		public int HelpGeneratePower{ get; set; }

		[DynamoDBProperty]
		public int HelpPowerComb{ get; set; }

		[DynamoDBProperty]
		public int HelpTwoRainbow{ get; set; }

		[DynamoDBProperty]
		public int HelpRainbowTapCounts{ get; set; }

		/// <summary>
		/// TotalPlayingTime is a string, unlike the float and int totals below it.
		/// </summary>
		[DynamoDBProperty]
		public string TotalPlayingTime{ get; set; }

		/// <summary>
		/// TotalSpentAmount, TotalPlayingDays, MaxSessionPerDay, GameLoadingTime and
		/// AvgAdsPerSession are floats, while the day, session and ad counts beside them are ints.
		/// </summary>
		[DynamoDBProperty]
		public float TotalSpentAmount{ get; set; }

		[DynamoDBProperty]
		public float TotalPlayingDays{ get; set; }

		[DynamoDBProperty]
		public int ActivePlayingDays{ get; set; }

		[DynamoDBProperty]
		public float MaxSessionPerDay{ get; set; }

		[DynamoDBProperty]
		public string EpisodeStartTime{ get; set; }

		[DynamoDBProperty]
		public int DeviceRam{ get; set; }

		[DynamoDBProperty]
		public string EpisodeRewardStatus{ get; set; }

		[DynamoDBProperty]
		public string DeviceModel{ get; set; }

		[DynamoDBProperty]
		public string DeviceOS{ get; set; }

		[DynamoDBProperty]
		public string OneSignalUserId{ get; set; }

		[DynamoDBProperty]
		public string UpdatedDate{ get; set; }

		[DynamoDBProperty]
		public string UpdatedDateTime{ get; set; }

		[DynamoDBProperty]
		public string NextLevelWithDifficulty{ get; set; }

		[DynamoDBProperty]
		public float GameLoadingTime{ get; set; }

		[DynamoDBProperty]
		public string FBGender{ get; set; }

		[DynamoDBProperty]
		public string FBAge_Range{ get; set; }

		[DynamoDBProperty]
		public string IpAddress{ get; set; }

		[DynamoDBProperty]
		public string CountryCode{ get; set; }

		[DynamoDBProperty]
		public string FBEmailId{ get; set; }

		[DynamoDBProperty]
		public string InstalledVersion{ get; set; }

		[DynamoDBProperty]
		public int NewUser{ get; set; }

		[DynamoDBProperty]
		public int TotalAdsShown{ get; set; }

		/// <summary>
		/// AvgAdsPerSession is stored as given and is not computed here from TotalAdsShown and
		/// TotalSessions.
		/// </summary>
		[DynamoDBProperty]
		public float AvgAdsPerSession{ get; set; }

		[DynamoDBProperty]
		public int TotalSessions{ get; set; }
}
