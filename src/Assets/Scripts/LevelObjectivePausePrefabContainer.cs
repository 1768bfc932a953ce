using UnityEngine;

/// <summary>
/// The objective panels of the pause screen ("Level-Objective-Pause-NN").
/// </summary>
[CreateAssetMenu(fileName = "LevelObjectivePausePrefabContainer", menuName = "GPScriptables/LevelObjectivePausePrefabContainer", order = 6)]
public class LevelObjectivePausePrefabContainer : PrefabContainer
{
}
