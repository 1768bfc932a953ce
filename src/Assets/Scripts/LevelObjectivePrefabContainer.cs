/*
 * Spawns a named objective prefab as a UI screen, optionally blocking input for the given delay
 * first. A spawned screen is parented to the stack manager's UI canvas and pushed on its stack; if
 * the spawn fails or there is no canvas, the object is returned as is.
 */
using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The level objective screens ("Level-Objective-NN"), shown over the game under the UI canvas.
/// </summary>
[CreateAssetMenu(fileName = "LevelObjectivePrefabContainer", menuName = "GPScriptables/LevelObjectivePrefabContainer", order = 8)]
public class LevelObjectivePrefabContainer : PrefabContainer
{
    public GameObject SpawnUIScreen(string screenName, bool isRemoveOldPopup, float delay, bool isInteractionDisabled)
    {
        if (isInteractionDisabled)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(delay);
        }
        GameObject screen = SpawnPrefab(screenName);
        if (screen != null && Singleton<StackManager>.Instance.UICanvas != null)
        {
            screen.transform.SetParent(Singleton<StackManager>.Instance.UICanvas.transform);
            // SetParent keeps world scale by default, so this resets the local scale under the
            // canvas.
            screen.transform.localScale = Vector3.one;
            Singleton<StackManager>.Instance.PushScreen(screen);
        }
        return screen;
    }
}
