/*
 * Maps one purchase item per Order_Id, the partition key, so reusing an order id targets the
 * existing record. Unique_Id is a plain attribute, so a user's purchases cannot be reached through
 * the table key. The constructor sets nothing, so every column starts null or zero.
 */
using System.Xml.Serialization;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable ("gp_purchasedetails")]
public class UserPurchaseDetails
{
		public UserPurchaseDetails ()
		{
		}

		//Table Details
		[DynamoDBHashKey] //Partition key
		public string Order_Id { get; set; }

		//Table Data Properties
		[DynamoDBProperty]
		public string Unique_Id { get; set; }

		/// <summary>
		/// price and Baseprice are strings, so any numeric comparison or sum needs the caller to
		/// parse them first.
		/// </summary>
		[DynamoDBProperty]
		public string price{ get; set; }

		[DynamoDBProperty]
		public string CurrancyCode{ get; set; }

		[DynamoDBProperty]
		public string PurchaseDate{ get; set; }

		[DynamoDBProperty]
		public int PurchasedGems{ get; set; }

		[DynamoDBProperty]
		public string InAppType{ get; set; }

		[DynamoDBProperty]
		public string Plateform{ get; set; }

		[DynamoDBProperty]
		public int PlayingDay{ get; set; }

		/// <summary>
		/// ProcessComplete and Verified are plain ints, and no range is enforced on them here.
		/// </summary>
		[DynamoDBProperty]
		public int ProcessComplete{ get; set; }

		[DynamoDBProperty]
		public string ProcessType{ get; set; }

		[DynamoDBProperty]
		public int SessionCount{ get; set; }

		[DynamoDBProperty]
		public int ShopOpenCount{ get; set; }

		[DynamoDBProperty]
		public int Verified{ get; set; }

		[DynamoDBProperty]
		public int LastUnlockedLevel{ get; set; }

		[DynamoDBProperty]
		public int FBLogin{ get; set; }

		[DynamoDBProperty]
		public int LevelRetry{ get; set; }

		[DynamoDBProperty]
		public string Baseprice{ get; set; }

		[DynamoDBProperty]
		public string UpdatedDate{ get; set; }

		[DynamoDBProperty]
		public string UpdatedDateTime{ get; set; }

		[DynamoDBProperty]
		public string sku{ get; set; }
}
