/*
 * Picks and loads the XML layout for the current level, choosing a difficulty variant from player
 * progress, retry records and a saved one-shot preference. GetLevelXdoc works out the target
 * difficulty and writes defaultDifficulty and userTraverse. CheckAndLoadLevel_New reads both
 * fields, so GetLevelXdoc must run first, and then walks a fallback chain of file-name suffixes.
 * Each lookup goes through CheckAndLoadLevelFromLevelType_New, which searches persistent storage,
 * runtime episode folders and bundled Resources. Each lookup then calls SetLevelTypeFromSuffix to
 * record the level type string, short prefix and difficulty on GamePlayUI. Helpers also turn pairs
 * of goal-path entries into a direction and log level-start analytics events.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

//Get Levels Data from Xml
public partial class LevelReader : MonoBehaviour {
	private List<int> candy1 = new List<int> (); 
	private List<int> candy2 = new List<int> ();
	private List<int> candy3 = new List<int> ();
	private List<int> candy4 = new List<int> ();
	private List<int> candy5 = new List<int> ();
	private List<int> candy6 = new List<int> ();
	private List<int> candy7 = new List<int> ();
	private List<int> sameCandy1 = new List<int>();
	private List<int> sameCandy2 = new List<int>();
	private List<int> sameCandy3 = new List<int>();
	private int[] RandomCandySeed;
	private int index = -1;
	List<Transform>goalpathSprites = new List<Transform>();
	[HideInInspector]public bool CheckQuestMode = false;
	
	int lastBoardValue=1;
	public int CurrentAddedSpaceRowForCage=0;
	int CurrentBoard=1;
	/// <summary>
	/// Difficulty the level would have by default, set in GetLevelXdoc. CheckAndLoadLevel_New
	/// compares the requested difficulty with it to decide whether the suffix-less file is the
	/// right one, and SetLevelTypeFromSuffix uses it to label a suffix-less file.
	/// </summary>
	LevelDifficulty defaultDifficulty =LevelDifficulty.NotDefined;
	/// <summary>
	/// Search mode for CheckAndLoadLevel_New: a value above zero tries only the exact suffix and
	/// then the base file for Hard, MediumPlus and Medium. Zero or below walks down through every
	/// lower suffix. GetLevelXdoc sets it to -1 and GetHigherLeveltype sets it to 1; otherwise it
	/// keeps its last value.
	/// </summary>
	int userTraverse;
	UnityEngine.UI.Text LevelNoText;	
	
	[HideInInspector]private List <string> mold3CandyId = new List<string>();
	[HideInInspector]private List <string> mold4CandyId = new List<string>();
	[HideInInspector]private List <string> mold5CandyId = new List<string>();
	[HideInInspector]private List <string> mold6CandyId = new List<string>();

	public static LevelReader instance;
	/// <summary>
	/// Keeps the first LevelReader as the shared instance; any later one destroys its whole
	/// GameObject and returns before doing anything else.
	/// </summary>
	public void Awake ()
	{
		if (instance == null) 
		{
			instance = this;
		} else {
			Destroy (this.gameObject);
			return;
		}
	}

    /// <summary>
    /// Keeps the second block on the first block's axis. If one direction is horizontal and the
    /// other vertical, the first direction replaces the second; otherwise the second is returned as
    /// it was. Example: Horizontal_forward then Verticle_backward gives Horizontal_forward.
    /// </summary>
    private GoalPathDirectionDetais getGoalPathDirectionAccordingToFirstDirection(GoalPathDirectionDetais firstBlockDirections, GoalPathDirectionDetais SecondBlockDirections, BlockManager block1, BlockManager block2)
    {
        if (firstBlockDirections == GoalPathDirectionDetais.Horizontal_forward || firstBlockDirections == GoalPathDirectionDetais.Horizontal_backward)
        {
            if (SecondBlockDirections == GoalPathDirectionDetais.Verticle_forward || SecondBlockDirections == GoalPathDirectionDetais.Verticle_backward)
            {
                SecondBlockDirections = firstBlockDirections;
            }
        }
        else if (firstBlockDirections == GoalPathDirectionDetais.Verticle_forward || firstBlockDirections == GoalPathDirectionDetais.Verticle_backward)
        {
            if (SecondBlockDirections == GoalPathDirectionDetais.Horizontal_forward || SecondBlockDirections == GoalPathDirectionDetais.Horizontal_backward)
            {
                SecondBlockDirections = firstBlockDirections;
            }
        }
        return SecondBlockDirections;

    }
	/// <summary>
	/// Compares two entries of the goal path for a board; each entry holds integers separated by
	/// '_'. Equal first numbers give a horizontal direction decided by the second numbers,
	/// otherwise a vertical one decided by the first numbers. int.Parse throws if a part is not
	/// numeric.
	/// </summary>
	private GoalPathDirectionDetais GetGoalPathDirection(int BoardNumber,int index1 , int index2)
	{

		// A board number past the end of NewGoalPathList falls back to Horizontal_forward without
		// reading any entry.
		if(GamePlay.instance.NewGoalPathList.Count>BoardNumber){
			string goalDetails1 = GamePlay.instance.NewGoalPathList[BoardNumber][index1];
			string goalDetails2 = GamePlay.instance.NewGoalPathList[BoardNumber][index2];


			if(int.Parse (goalDetails1.Split('_')[0]) == int.Parse (goalDetails2.Split('_')[0])){
				// Example: "3_5" then "3_2" gives Horizontal_forward; "3_2" then "3_5", or equal
				// second numbers, gives Horizontal_backward.
				if(int.Parse (goalDetails1.Split('_')[1]) > int.Parse (goalDetails2.Split('_')[1]))
				{

					return GoalPathDirectionDetais.Horizontal_forward;
				}
				else
				{
					return GoalPathDirectionDetais.Horizontal_backward;
				}
			}
			else
			{
				// Example: "4_1" then "2_1" gives Verticle_forward; "2_1" then "4_1" gives
				// Verticle_backward.
				if(int.Parse (goalDetails1.Split('_')[0]) > int.Parse (goalDetails2.Split('_')[0]))
				{
					return GoalPathDirectionDetais.Verticle_forward;
					
				}
				else
				{
					return GoalPathDirectionDetais.Verticle_backward;
				}
			}
		}
		else{
			return GoalPathDirectionDetais.Horizontal_forward;
		}
	}
	List <Vector3> PathDrawPoints = new List<Vector3>();
	int GarbaseRootNoflag=1;
	/// <summary>
	/// Decides which difficulty to load for the level and returns the parsed document, possibly
	/// updating and saving the level's DifficultyBy along the way. The path chosen also sets
	/// whether CheckAndLoadLevel_New may fall back to a special layout.
	/// </summary>
	private XDocument GetLevelXdoc (int levelNo, LevelData data)
	{
		bool condition = false;
		// Cage mode skips all difficulty selection and reads the "_FM" layout straight from
		// Resources, keyed by UserProfile.CurrentLevel rather than levelNo.
		if(UserProfile.instance.levelmode == UserProfile.LevelMode.Cage)
		{
			string levelType = "_FM";
			return XDocument.Parse (((TextAsset)Resources.Load ("Xmls/Levels/Level-" + UserProfile.CurrentLevel.ToString ()+levelType)).ToString ());
		}
			
				
				// The first level is always Easy. Since defaultDifficulty then equals the request,
				// CheckAndLoadLevel_New loads the suffix-less file.
				if(levelNo < 2)
				{
					defaultDifficulty =LevelDifficulty.Easy;
					return CheckAndLoadLevel_New (defaultDifficulty, false);
				}
				defaultDifficulty = LevelDifficultiesGetter.instance.GetLevelDifficulty(UserProfile.CurrentLevel);
				// Levels of type "M" start at their default difficulty. Those numbered 2 to 25
				// that are not help levels escalate at fixed checkpoints instead of using retry
				// data.
				if(data.LevelType == "M")
				{
					
                    GamePlayUI.instance.currentLevelDifficulty = defaultDifficulty;

                    
                    if (data.LevelNo > 1 && data.LevelNo <= 25 && !GamePlayUI.instance.HelpLevelNoList.Contains(levelNo))
					{
						// Level 8 is always MediumPlus. Levels 11, 14 and 19 escalate only if the
						// previous checkpoint (8, 11 or 14) has a saved record with
						// MediumPlusLevelRetry of 0. In that case DifficultyBy becomes 3 and is
						// saved, and level 19 goes to Hard instead of MediumPlus.
						if(data.LevelNo == 8)
						{
							GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.MediumPlus;
						}
						else if(data.LevelNo == 11)
						{
							LevelData prevData =UserProfile.instance.GetLevelData(8, false);
							if(prevData!=null && prevData.MediumPlusLevelRetry == 0)
							{
								data.DifficultyBy = 3;
								UserProfile.instance.UpdateLevelData(data, true, false);
								GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.MediumPlus;

							}
						}
						else if(data.LevelNo == 14)
						{
							LevelData prevData = UserProfile.instance.GetLevelData(11, false);
							if(prevData!=null && prevData.MediumPlusLevelRetry == 0)
							{
								data.DifficultyBy = 3;
								UserProfile.instance.UpdateLevelData(data, true, false);
								GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.MediumPlus;
								
							}
						}
						else if(data.LevelNo == 19)
						{
							LevelData prevData = UserProfile.instance.GetLevelData(14, false);
							if(prevData!=null && prevData.MediumPlusLevelRetry == 0)
							{
								data.DifficultyBy = 3;
								UserProfile.instance.UpdateLevelData(data, true, false);
								GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Hard;
								
							}
						}
					}
					else
					{
						// Outside the checkpoints, a saved "NextLevelDifficulty" value such as
						// "30_Hard" can force a variant for level 30. The preference is cleared as
						// soon as its level number is read, match or not, so it applies at most
						// once. The check runs only while "Check_Level_Difficulty" is 1, which is
						// also its default.
						if(PlayerPrefs.GetInt("Check_Level_Difficulty", 1) == 1)
						{
							if(PlayerPrefs.GetString("NextLevelDifficulty", string.Empty) != string.Empty)
							{
								string[] temp = PlayerPrefs.GetString("NextLevelDifficulty").Split('_');
								if(temp[0].TryParseInt(0) == data.LevelNo)
								{
									
									PlayerPrefs.SetString("NextLevelDifficulty", string.Empty);
									if(Enum.IsDefined(typeof(LevelDifficulty), temp[1]))
									{
										LevelDifficulty lDiff = (LevelDifficulty)Enum.Parse(typeof(LevelDifficulty), temp[1]);
										if(lDiff == LevelDifficulty.Hard)
										{
											// Only Hard and MediumPlus are honoured, and only when
											// the matching "_H" or "_MP" asset exists in
											// Resources. Otherwise control falls through to the
											// normal fallback chain at the default difficulty.
											if(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel + "_H") != null)
											{
												data.DifficultyBy = 2;
												UserProfile.instance.UpdateLevelData(data, true, false);
												SetLevelTypeFromSuffix(LevelLoadFom.Resource, "_H");
												return XDocument.Parse (((TextAsset)Resources.Load ("Xmls/Levels/Level-" + UserProfile.CurrentLevel + "_H")).ToString ());
											}
										}
										else if(lDiff == LevelDifficulty.MediumPlus)
										{
											if(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel + "_MP") != null)
											{
												data.DifficultyBy = 2;
												UserProfile.instance.UpdateLevelData(data, true, false);
												SetLevelTypeFromSuffix(LevelLoadFom.Resource, "_MP");
												return XDocument.Parse (((TextAsset)Resources.Load ("Xmls/Levels/Level-" + UserProfile.CurrentLevel + "_MP")).ToString ());
											}
										}
									}
								}
								else
								{
									PlayerPrefs.SetString("NextLevelDifficulty", string.Empty);
								}
							}
						}
					}
				}
				else if(GamePlayUI.instance.HelpLevelNoList.Contains(levelNo) && data.TotalLevelRetry > 0)
				{
					GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Special;
				}
				else
				{
					// Any other level type is used as the difficulty if it names a LevelDifficulty
					// value; otherwise the configured difficulty for the level is used.
					if(Enum.IsDefined(typeof(LevelDifficulty), data.LevelType))
					{
						GamePlayUI.instance.currentLevelDifficulty =  (LevelDifficulty) Enum.Parse(typeof(LevelDifficulty), data.LevelType);
					}
					else
					{
						GamePlayUI.instance.currentLevelDifficulty = LevelDifficultiesGetter.instance.GetLevelDifficulty(UserProfile.CurrentLevel);
					}
					if(GamePlayUI.instance.currentLevelDifficulty != LevelDifficulty.Special)
					{
						// DifficultyBy of 3 forces Special. Otherwise the retry controller may
						// swap the difficulty, and condition is set to true so the fallback chain
						// may also try "_SPL".
						if(data.DifficultyBy == 3)
						{
							GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Special;
						}
						else
						{
							if(Singleton<LevelAverageRetryController>.Instance.currentObjectiveMode.ToString().Contains("Boss"))
							{
								// Boss levels switch to Special only when the difficulty still
								// equals the default, the level has 4 or more retries and the boss
								// check agrees. In every other case the usual alternate-level
								// check decides.
								if(defaultDifficulty == GamePlayUI.instance.currentLevelDifficulty && 
								   data.TotalLevelRetry >= 4 && 
								   Singleton<LevelAverageRetryController>.Instance.CheckAlternateForBossLevels(data, GamePlayUI.instance.currentLevelDifficulty))
								{
									GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Special;
								}
								else
								{
									userTraverse = -1;
									condition = true;
									GamePlayUI.instance.currentLevelDifficulty = Singleton<LevelAverageRetryController>.Instance.CheckForAlternateLevel(data, GamePlayUI.instance.currentLevelDifficulty);
								}
							}
							else
							{
								userTraverse = -1;
								condition = true;
								GamePlayUI.instance.currentLevelDifficulty = Singleton<LevelAverageRetryController>.Instance.CheckForAlternateLevel(data, GamePlayUI.instance.currentLevelDifficulty);
							}
						}
					}
				}
		return CheckAndLoadLevel_New (GamePlayUI.instance.currentLevelDifficulty, condition);
		
	}

	/// <summary>
	/// Steps one difficulty up: Easy to EasyMedium, EasyMedium to Medium, Medium to MediumPlus,
	/// MediumPlus to Hard. Hard, Special and any other value come back unchanged. It also sets
	/// userTraverse to 1, so the next fallback chain stays on the exact suffix or the base file.
	/// </summary>
	private LevelDifficulty GetHigherLeveltype(LevelDifficulty levelDifficulty)
	{
		if(levelDifficulty == LevelDifficulty.Easy)
		{
			levelDifficulty = LevelDifficulty.EasyMedium;
		}
		else if(levelDifficulty == LevelDifficulty.EasyMedium)
		{
			levelDifficulty = LevelDifficulty.Medium;
		}
		else if(levelDifficulty == LevelDifficulty.Medium)
		{
			levelDifficulty = LevelDifficulty.MediumPlus;
		}
		else if(levelDifficulty == LevelDifficulty.MediumPlus)
		{
			levelDifficulty = LevelDifficulty.Hard;
		}
		userTraverse = 1;
		return levelDifficulty;
	}
	
	/// <summary>
	/// Records on GamePlayUI where the level came from and which variant it is. Server and Runtime
	/// add a source prefix; any other source leaves it empty. Example: Runtime with "_MP" gives
	/// levelType "Runtime_MediumPlus", prefix "MP" and difficulty MediumPlus.
	/// </summary>
	void SetLevelTypeFromSuffix(LevelLoadFom loadfrom, string loadedLevelType)
	{
		if(loadfrom == LevelLoadFom.Server)
		{
			GamePlayUI.instance.levelType = "Server_";
		}
		else if(loadfrom == LevelLoadFom.Runtime)
		{
			GamePlayUI.instance.levelType = "Runtime_";
		}
		else
		{
			GamePlayUI.instance.levelType = string.Empty;
		}
		switch(loadedLevelType)
		{
		case "_SPL":
			GamePlayUI.instance.levelType += "Special";
			GamePlayUI.instance.levelTypePrefix = "SPL";
			GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Special;
			break;
		case "_EM":
			GamePlayUI.instance.levelType += "EasyMedium";
			GamePlayUI.instance.levelTypePrefix = "EM";
			GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.EasyMedium;
			break;
		// A suffix-less file is labelled with defaultDifficulty. For NotDefined or Special no case
		// matches, so levelTypePrefix keeps whatever value it had before.
		case "" : 
			GamePlayUI.instance.levelType += defaultDifficulty.ToString();
			GamePlayUI.instance.currentLevelDifficulty = defaultDifficulty;
			switch(defaultDifficulty)
			{
			case LevelDifficulty.Easy:
				GamePlayUI.instance.levelTypePrefix = "E";
				break;
			case LevelDifficulty.EasyMedium:
				GamePlayUI.instance.levelTypePrefix = "EM";
				break;
			case LevelDifficulty.Medium:
				GamePlayUI.instance.levelTypePrefix = "M";
				break;
			case LevelDifficulty.MediumPlus:
				GamePlayUI.instance.levelTypePrefix = "MP";
				break;
			case LevelDifficulty.Hard:
				GamePlayUI.instance.levelTypePrefix = "H";
				break;
			}
			break;
		case "_M":
			GamePlayUI.instance.levelType+="Medium";
			GamePlayUI.instance.levelTypePrefix = "M";
			GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Medium;
			break;
		case "_MP":
			GamePlayUI.instance.levelType+="MediumPlus";
			GamePlayUI.instance.levelTypePrefix = "MP";
			GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.MediumPlus;
			break;
		case "_H":
			GamePlayUI.instance.levelType+="Hard";
			GamePlayUI.instance.levelTypePrefix = "H";
			GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Hard;
			break;
		// An unknown suffix sets only the source prefix in levelType and leaves levelTypePrefix
		// and currentLevelDifficulty unchanged.
		default:
			break;
		}
	}
	
	/// <summary>
	/// Returns the layout for the requested difficulty, trying suffixes in a fixed order and
	/// stopping at the first file found. The last attempt is the suffix-less file, and null comes
	/// back only if that is missing too.
	/// </summary>
	XDocument CheckAndLoadLevel_New(LevelDifficulty levelDifficulty, bool doLoadSpecial)
	{
		XDocument xDoc = null;
			// A special layout in the SpecialLevels directory wins over every other choice. It
			// marks the level Special with type "Server_Special", and sets and saves DifficultyBy
			// to 4.
			xDoc = UserProfile.instance.CheckIfLevelExists("Level-"+ UserProfile.CurrentLevel.ToString() + "_SPL", XMLParser.PersistantDirectory.SpecialLevels.ToString());
			if(xDoc != null)
			{
				GamePlayUI.instance.currentLevelDifficulty = LevelDifficulty.Special;
				GamePlayUI.instance.levelType = "Server_Special";
				LevelData data = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel, false);
				data.DifficultyBy = 4;
				UserProfile.instance.UpdateLevelData(data, true, false);
				return xDoc;
			}
			else
			{
				// When the request matches the default, the suffix-less file is the intended
				// layout and no variant is tried.
				if(defaultDifficulty == levelDifficulty)
				{
					xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
					if(xDoc!=null)
					{
						return xDoc;
					}
				}
				else if(levelDifficulty == LevelDifficulty.Hard)
				{
					if(userTraverse > 0)
					{
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_H");
						if(xDoc!=null)
						{
							return xDoc;
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
						if(xDoc!=null)
						{
							return xDoc;
						}
					}
					else
					{
						
						// Walks down from the requested difficulty. Example: Hard is requested and
						// only "_MP" and the base file exist, so "_MP" is returned and labelled
						// MediumPlus. "_SPL" is tried only when doLoadSpecial is set.
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_H");
						if(xDoc!=null)
						{
							return xDoc;
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_MP");
						if(xDoc!=null)
						{
							return xDoc;
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_M");
						if(xDoc!=null)
						{
							return xDoc;
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_EM");
						if(xDoc!=null)
						{
							return xDoc;
						}
						if(doLoadSpecial)
						{
							xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_SPL");
							if(xDoc!=null)
							{
								return xDoc;
							}
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
						if(xDoc!=null)
						{
							return xDoc;
						}
					}
				}
				else if(levelDifficulty == LevelDifficulty.MediumPlus)
				{
					if(userTraverse > 0)
					{
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_MP");
						if(xDoc!=null)
						{
							return xDoc;
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
						if(xDoc!=null)
						{
							return xDoc;
						}
					}
					else
					{
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_MP");
						if(xDoc!=null)
						{
							return xDoc;
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_M");
						if(xDoc!=null)
						{
							return xDoc;
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_EM");
						if(xDoc!=null)
						{
							return xDoc;
						}
						if(doLoadSpecial)
						{
							xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_SPL");
							if(xDoc!=null)
							{
								return xDoc;
							}
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
						if(xDoc!=null)
						{
							return xDoc;
						}
					}
				}
				else if(levelDifficulty == LevelDifficulty.Medium)
				{
					if(userTraverse > 0)
					{
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_M");
						if(xDoc!=null)
						{
							return xDoc;
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
						if(xDoc!=null)
						{
							return xDoc;
						}
					}
					else
					{
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_M");
						if(xDoc!=null)
						{
							return xDoc;
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_EM");
						if(xDoc!=null)
						{
							return xDoc;
						}
						if(doLoadSpecial)
						{
							xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_SPL");
							if(xDoc!=null)
							{
								return xDoc;
							}
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
						if(xDoc!=null)
						{
							return xDoc;
						}
					}
				}
				else if(levelDifficulty == LevelDifficulty.EasyMedium)
				{
					// EasyMedium ignores userTraverse: it tries "_EM", then "_SPL" if allowed,
					// then the base file.
					xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_EM");
						if(xDoc!=null)
						{
							return xDoc;
						}
						if(doLoadSpecial)
						{
							xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_SPL");
							if(xDoc!=null)
							{
								return xDoc;
							}
						}
						xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
						if(xDoc!=null)
						{
							return xDoc;
						}
				}
				else if(levelDifficulty == LevelDifficulty.Special)
				{
					// Special tries "_SPL" whatever doLoadSpecial says, then the base file.
					xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, "_SPL");
					if(xDoc!=null)
					{
						return xDoc;
					}
					xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
					if(xDoc!=null)
					{
						return xDoc;
					}
				}
				// Reached by Easy when it is not the default, by any other value, or when every
				// branch attempt failed.
				xDoc = CheckAndLoadLevelFromLevelType_New (xDoc, string.Empty);
				if(xDoc!=null)
				{
					return xDoc;
				}
			}
			return xDoc;
	}
	
	/// <summary>
	/// Looks up one suffix for the current level. The incoming xDoc is replaced, never read.
	/// Persistent CommonLevels is tried first. After that, runtime episodes look only in
	/// Episodelevels, while other levels fall back to bundled Resources.
	/// </summary>
	XDocument CheckAndLoadLevelFromLevelType_New(XDocument xDoc, string leveltype)
	{
		xDoc = UserProfile.instance.CheckIfLevelExists("Level-"+ UserProfile.CurrentLevel.ToString() + leveltype, XMLParser.PersistantDirectory.CommonLevels.ToString());
		if(xDoc != null)
		{
			// A file from persistent storage is labelled with the Persistent source, so levelType
			// gets no prefix.
			SetLevelTypeFromSuffix(LevelLoadFom.Persistent, leveltype);
		}
		else
		{
			if(UserProfile.isRuntimeEpisode)
			{
				xDoc = UserProfile.instance.CheckIfLevelExists("Level-"+ UserProfile.CurrentLevel.ToString() + leveltype, XMLParser.PersistantDirectory.Episodelevels.ToString());
				// GamePlayUI is relabelled as Runtime even when this lookup returns null; the next
				// successful lookup in the chain overwrites the label.
				SetLevelTypeFromSuffix(LevelLoadFom.Runtime, leveltype);
			}
			else if(Resources.Load ("Xmls/Levels/Level-" + UserProfile.CurrentLevel.ToString () + leveltype) != null)
			{
				SetLevelTypeFromSuffix(LevelLoadFom.Resource, leveltype);
				
				xDoc = XDocument.Parse (((TextAsset)Resources.Load ("Xmls/Levels/Level-" + UserProfile.CurrentLevel + leveltype)).ToString ());
				
			}
		}
		return xDoc; 
	}

	/// <summary>
	/// Sends the level-start screen event to all three listed analytics services. Levels 1, 4 and 7
	/// first log their tutorial start. Example: level 4 logs "Start_Tutorial_2" and then
	/// "Level_4_Start".
	/// </summary>
	private void FlurryEntry (int currentLevel)
	{
		if (currentLevel == 1)
		{
			Singleton<FlurryController>.Instance.LogFlurryScreen ("Start_Tutorial_1", false, true, "Flurry;GoogleAnalytics;Firebase");
		}
		else if (currentLevel == 4)
		{
			Singleton<FlurryController>.Instance.LogFlurryScreen ("Start_Tutorial_2", false, true, "Flurry;GoogleAnalytics;Firebase");
		}
		else if (currentLevel == 7)
		{
			Singleton<FlurryController>.Instance.LogFlurryScreen ("Start_Tutorial_3", false, true, "Flurry;GoogleAnalytics;Firebase");
		}
		Singleton<FlurryController>.Instance.LogFlurryScreen ("Level_" + currentLevel + "_Start", true, true, "Flurry;GoogleAnalytics;Firebase");

	}
}
