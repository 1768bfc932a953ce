/*
 * Keeps the list of hard-level numbers in UserProfile.instance.HardLevelDataFromList and persists
 * it in PlayerPrefs under "GetHardLevelList". Start loads the saved list, or seeds a default one,
 * unless GamePlayUI.withCreator is set. GetHardLevelData adds hard levels for one episode from
 * LevelDifficultiesGetter data when that episode has none yet, then re-sorts the list and saves it
 * if anything was added.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using LannoLin.Controllers;

public class SetHardLevelData : MonoBehaviour {

	public static SetHardLevelData instance;

	
	void Awake()
	{
		// The first instance wins; later copies do not replace it.
		if(instance==null)
			instance = this;
	}
	void Start () {
		if(!GamePlayUI.withCreator){
		if(PlayerPrefs.GetString("GetHardLevelList",string.Empty) != string.Empty){
			string GetData = PlayerPrefs.GetString("GetHardLevelList",string.Empty);
			// A stored list that contains this exact sequence is replaced with the default list
			// before parsing.
			if(GetData.Contains("30;40")){
				PlayerPrefs.DeleteKey("GetHardLevelList");
				PlayerPrefs.SetString("GetHardLevelList","22,30,37,44,50,54,60,66,71,77,83,90,95,100,108,112,117,124,129,136,142,149,155,160,164,168,173,177,184,188,192,196,200");
			}
			// Split accepts both ',' and ';' because the default list uses commas while
			// GetHardLevelData saves with semicolons; any entry that is not a number makes
			// int.Parse throw.
			UserProfile.instance.HardLevelDataFromList = PlayerPrefs.GetString("GetHardLevelList",string.Empty).Split (new char[]{',',';'}).Select (int.Parse).ToList();
		}else{
			// On first run the default is only written to PlayerPrefs; HardLevelDataFromList is
			// not assigned in this branch.
			PlayerPrefs.SetString("GetHardLevelList","22,30,37,44,50,54,60,66,71,77,83,90,95,100,108,112,117,124,129,136,142,149,155,160,164,168,173,177,184,188,192,196,200");
		}
		}
	}
	public void GetLevelDetails()
	{
		if(!GamePlayUI.withCreator){
		}
	}
	void GetHardLevelData(int Current_EpidoseNo){
		bool HardListSaved = false;
		// Episode n covers (n-1)*EpisodeTotalLevels+1 to n*EpisodeTotalLevels; for example, with
		// 40 levels per episode, episode 3 is levels 81 to 120.
		int StartLevel = ((Current_EpidoseNo-1)*UserProfile.EpisodeTotalLevels)+1;
		int EndLevel = Current_EpidoseNo * UserProfile.EpisodeTotalLevels;

		List<int> filteredList = UserProfile.instance.HardLevelDataFromList.FindAll(delegate(int f) {
			return (f >= StartLevel &&  f <= EndLevel);
		});

		// Only an episode with no hard level in the list yet gets computed, so a repeat call for
		// the same episode only re-sorts.
		if(filteredList.Count<1){
			
			List< LevelDifficultiesData> levelDifficultiesData = LevelDifficultiesGetter.instance.GetEpisodeDifficulty(Current_EpidoseNo);
			levelDifficultiesData = levelDifficultiesData.OrderBy(d=>int.Parse(d.Levels)).ToList();
			// Spacing is measured from lastAddedLevel: the last entry of the list, or 40 when the
			// list is empty or its last entry lies above this episode's first level.
			int lastAddedLevel = 40;
			
			if(UserProfile.instance.HardLevelDataFromList.Count>0)
			{
				lastAddedLevel = UserProfile.instance.HardLevelDataFromList[UserProfile.instance.HardLevelDataFromList.Count-1];
			}
			if(lastAddedLevel>StartLevel){
				lastAddedLevel = 40;
				
			}
			// HardRange is 10 for episodes below 3 and 7 otherwise; it is the window in which a
			// nearby level marked Hard is preferred over the candidate.
			int HardRange = 7;

			if(Current_EpidoseNo<3)
			{
				HardRange = 10;
			}


			if(	levelDifficultiesData.Count>0){

				for (int i = 0; i < levelDifficultiesData.Count; i++) 
				{
					// For a candidate more than 3 levels past lastAddedLevel: if it is within
					// HardRange and not Hard, the next one or two entries are checked and the
					// first Hard one still in range is added instead; otherwise the candidate
					// itself is added. E.g. last 44, range 7, data 49 (normal) then 50 (Hard):
					// 49-44=5, 50-44=6<7, so 50 is added and becomes lastAddedLevel.
					if(Current_EpidoseNo!=1)
					{

						int currentdifficultyLevel = int.Parse(levelDifficultiesData[i].Levels);
						int difference = currentdifficultyLevel-lastAddedLevel;
						if(difference>3)
						{
							
							bool hardLevelAdded = false;
							if(difference<HardRange && levelDifficultiesData[i].levelDifficulty!=LevelDifficulty.Hard)
							{
								if(levelDifficultiesData.Count>(i+1))
								{
									int nextLevelWithDIfferenceValue = int.Parse(levelDifficultiesData[i+1].Levels)-lastAddedLevel;
									if(nextLevelWithDIfferenceValue<HardRange)
									{
										if(levelDifficultiesData[i+1].levelDifficulty==LevelDifficulty.Hard)
										{
											hardLevelAdded = true;
											lastAddedLevel = int.Parse(levelDifficultiesData[i+1].Levels);
											HardListSaved = true;
											UserProfile.instance.HardLevelDataFromList.Add(int.Parse(levelDifficultiesData[i+1].Levels));
										}
										else if(levelDifficultiesData.Count>(i+2)){
											nextLevelWithDIfferenceValue = int.Parse(levelDifficultiesData[i+2].Levels)-lastAddedLevel;
											if(nextLevelWithDIfferenceValue<HardRange)
											{
												if(levelDifficultiesData[i+2].levelDifficulty==LevelDifficulty.Hard)
												{
													hardLevelAdded = true;
													lastAddedLevel = int.Parse(levelDifficultiesData[i+2].Levels);
													HardListSaved = true;
													UserProfile.instance.HardLevelDataFromList.Add(int.Parse(levelDifficultiesData[i+2].Levels));
												}
											}
										}
									}
								}
							}
							
							if(!hardLevelAdded)
							{
								lastAddedLevel = int.Parse(levelDifficultiesData[i].Levels);
								HardListSaved = true;
								UserProfile.instance.HardLevelDataFromList.Add(int.Parse(levelDifficultiesData[i].Levels));
							}
						}
					}
					else
					{
						// Episode 1 takes every level marked Hard, with no spacing rule.
						if(levelDifficultiesData[i].levelDifficulty==LevelDifficulty.Hard)
						{
							lastAddedLevel = int.Parse(levelDifficultiesData[i].Levels);
							HardListSaved = true;
							UserProfile.instance.HardLevelDataFromList.Add(int.Parse(levelDifficultiesData[i].Levels));
						}
					}
				}
			}
		}
			
		// The list is re-sorted on every call but written back as a ';'-joined string only when
		// something was added.
		UserProfile.instance.HardLevelDataFromList = UserProfile.instance.HardLevelDataFromList.OrderBy(f=>f).ToList();
		if(HardListSaved){
			string HardList = string.Join(";", UserProfile.instance.HardLevelDataFromList.Select(x=>x.ToString()).ToArray());
			PlayerPrefs.SetString("GetHardLevelList",HardList);
		}
	}
	public void GetEpisodeDetails()
	{
	}
}
