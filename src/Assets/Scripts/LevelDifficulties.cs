/*
 * Editor-created asset, made from the GPScriptables/LevelDifficulties menu entry, holding entries
 * that each pair a Levels string with a LevelDifficulty value.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "LevelDifficulties", menuName = "GPScriptables/LevelDifficulties", order = 2)]
public class LevelDifficulties : ScriptableObject {

	public List<LevelDifficultiesData> levelDifficultiesData;

}
[System.Serializable]
public class LevelDifficultiesData{
	public string Levels;
	public LevelDifficulty levelDifficulty;

	public LevelDifficultiesData(string _levelNos, LevelDifficulty _levelDifficulty){
		this.Levels = _levelNos;
		this.levelDifficulty = _levelDifficulty;
	}
}
