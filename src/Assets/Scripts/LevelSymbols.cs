/*
 * Defines the asset type that maps level lists to a LevelSymbol, with an optional comma-separated
 * list of hard levels. LevelSymbolGetter parses both strings.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelSymbols", menuName = "GPScriptables/LevelSymbols", order = 2)]
public class LevelSymbols : ScriptableObject
{
    public List<LevelSymbolData> levelSymbolsData;
}

[System.Serializable]
public class LevelSymbolData
{
    /// <summary>
    /// Comma-separated integers with no empty pieces, since the getter parses each piece with
    /// int.Parse.
    /// </summary>
    public string LevelNos;
    public LevelSymbol levelSymbol;
    /// <summary>
    /// Defaults to "0", which falls in no episode range and so marks no level as hard.
    /// </summary>
    public string hardLevel = "0";
    public LevelSymbolData(string _levelNos, LevelSymbol _levelSymbol,string _hardLevel="0")
    {
        LevelNos = _levelNos;
        levelSymbol = _levelSymbol;
        hardLevel = _hardLevel;
    }

}
