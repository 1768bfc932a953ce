using UnityEngine;

/// <summary>
/// The loading tips ("hint_N").
/// </summary>
[CreateAssetMenu(fileName = "LoadHintPrefabContainer", menuName = "GPScriptables/LoadHintPrefabContainer", order = 5)]
public class LoadHintPrefabContainer : PrefabContainer
{
}
