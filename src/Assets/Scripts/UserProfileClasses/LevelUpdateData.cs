/*
 * Carries update settings as public fields: an update version, an id, the xmlnames array, a
 * force-update flag and three platform-named version strings. The constructor assigns the caller's
 * xmlnames array reference, so the array is shared rather than copied.
 */
using UnityEngine;

public class LevelUpdateData
{
		public int levelupdateversion;
		public int id;
		public string[] xmlnames;
		public int forceupdate;
		public string googlegameversion;
		public string iosgameversion;
		public string amazongameversion;

		public LevelUpdateData ()
		{
		}

		public LevelUpdateData (int _levelupdateversion, int _id, string[] _xmlnames, string _gameversion, int _forceupdate, string 
								_googlegameversion, string _iosgameversion, string _amazongameversion)
		{
				levelupdateversion = _levelupdateversion;
				id = _id;
				xmlnames = _xmlnames;
				forceupdate = _forceupdate;
				googlegameversion = _googlegameversion;
				iosgameversion = _iosgameversion;
				amazongameversion = _amazongameversion;
		}
}
