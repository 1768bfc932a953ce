/*
 * Holds one friend entry: an FB_Id plus either a display name or a last unlocked level, depending
 * on which constructor is used. Members that are not passed in stay null or zero.
 */
using System.Xml.Serialization;

public class FriendsAllData
{
		public FriendsAllData ()
		{
		}

		public FriendsAllData (string facebook_id, string name)
		{
				FB_Id = facebook_id;
				Name = name;
		}

		public FriendsAllData (string _FB_Id, int _LastUnlockedLevel)
		{
				FB_Id = _FB_Id;
				LastUnlockedLevel = _LastUnlockedLevel;
		}

		//value members,getters and setters
		public string FB_Id {
				get;
				set;
		}

		public int LastUnlockedLevel {
				get;
				set;
		}

		public string Name {
				get;
				set;
		}

		public string Unique_Id {
				get;
				set;
		}

		public int Gold {
				get;
				set;
		}

}
