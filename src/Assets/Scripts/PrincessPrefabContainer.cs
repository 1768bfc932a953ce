using UnityEngine;

/// <summary>
/// The princess pieces of the board ("princessN").
/// </summary>
[CreateAssetMenu(fileName = "PrincessPrefabContainer", menuName = "GPScriptables/PrincessPrefabContainer", order = 7)]
public class PrincessPrefabContainer : PrefabContainer
{
}
