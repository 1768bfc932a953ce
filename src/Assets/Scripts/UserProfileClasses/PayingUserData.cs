/*
 * Maps one item of a DynamoDB table keyed only by Unique_Id. Each user id therefore has a single
 * record, and a later save for that id writes to it rather than adding a row. Unlike LevelData,
 * the constructor sets nothing, so strings start null and numbers start at zero until the caller
 * fills them. The power columns are strings, like the matching columns of LevelData and
 * UsersProfileData.
 */
using System;
using System.Xml.Serialization;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable ("gp_payinguserdetails")]
public class PayingUserData
{
		public PayingUserData ()
		{
		}

		//Table Details
		[DynamoDBHashKey] //Partition key
		public string Unique_Id { get; set; }

		//Table Data Properties
		[DynamoDBProperty]
		public int LastUnlockedLevel{ get; set; }

		[DynamoDBProperty]
		public int LastLevelRetry{ get; set; }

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
		public int TotalRescueCount{ get; set; }

		[DynamoDBProperty]
		public int TotalMultiRescueCount{ get; set; }

		[DynamoDBProperty]
		public string UserType{ get; set; }

		/// <summary>
		/// FB_Id and the other non-key columns cannot be used to look up an item by key; only
		/// Unique_Id can.
		/// </summary>
		[DynamoDBProperty]
		public string FB_Id{ get; set; }

		[DynamoDBProperty]
		public int PlayingDay{ get; set; }

		[DynamoDBProperty]
		public int ShopOpenCount{ get; set; }

		[DynamoDBProperty]
		public string AdvertisingId{ get; set; }

		[DynamoDBProperty]
		public string Version{ get; set; }

		[DynamoDBProperty]
		public string OfferId{ get; set; }

		[DynamoDBProperty]
		public int Session{ get; set; }

		[DynamoDBProperty]
		public string DeviceInfo{ get; set; }

		[DynamoDBProperty]
		public string Platform{ get; set; }

		[DynamoDBProperty]
		public string LastLevelStartDate{ get; set; }

		/// <summary>
		/// MaxRetriesForAnyLevel and MaxSessionsForAnyLevel are stored as given, and nothing here
		/// derives them from LevelData records.
		/// </summary>
		[DynamoDBProperty]
		public int MaxRetriesForAnyLevel{ get; set; }

		[DynamoDBProperty]
		public int MaxSessionsForAnyLevel{ get; set; }

		[DynamoDBProperty]
		public int LevelShopCount{ get; set; }

		[DynamoDBProperty]
		public int LevelPurchaseCount{ get; set; }

		[DynamoDBProperty]
		public int TotalInAppCount{ get; set; }

		[DynamoDBProperty]
		public int LastLevelSession{ get; set; }

		[DynamoDBProperty]
		public string UpdatedDate{ get; set; }

		[DynamoDBProperty]
		public string UpdatedDateTime{ get; set; }
}
