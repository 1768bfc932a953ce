/*
 * Holds one friend's score on one level. The three-argument constructor leaves Unique_Id null, and
 * the four-argument one also sets it. All members are plain auto-properties with no validation.
 */
using System.Xml.Serialization;

public class FriendsLevelData
{
		public FriendsLevelData ()
		{
		}

		public FriendsLevelData (string facebook_id, int levelNo, int levelScore)
		{
				FB_Id = facebook_id;
				LevelNo = levelNo;
				LevelScore = levelScore;
		}

		public FriendsLevelData (string facebook_id, int levelNo, int levelScore, string unique_id)
		{
				FB_Id = facebook_id;
				LevelNo = levelNo;
				LevelScore = levelScore;
				Unique_Id = unique_id;
		}
		//value members,getters and setters
		public string FB_Id {
				get;
				set;
		}

		public int LevelNo {
				get;
				set;
		}

		public int LevelScore {
				get;
				set;
		}

		public string Unique_Id {
				get;
				set;
		}
}
