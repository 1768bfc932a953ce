/*
 * Maps one item per email address, with Email_Id as the partition key. Unlike the other table
 * classes, it uses public fields, and its four-argument constructor sets all four of them.
 */
using System.Xml.Serialization;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable ("gp_useremaildata")]
public class UserEmailData
{
		[DynamoDBHashKey] //Partition key
		public string Email_Id;

		[DynamoDBProperty]
		public string Password;

		[DynamoDBProperty]
		public string Unique_Id;

		[DynamoDBProperty]
		public int Verified;

		public UserEmailData ()
		{
		}

		public UserEmailData (string _emailId, string _password, string _uniqueId, int _verified)
		{
				Email_Id = _emailId;
				Password = _password;
				Unique_Id = _uniqueId;
				Verified = _verified;
		}
}
