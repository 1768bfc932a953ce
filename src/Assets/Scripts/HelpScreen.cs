/*
 * Closes the help screen through the StackManager back action, and only while input is enabled.
 */
using LannoLin.Controllers;
using UnityEngine;
using DG.Tweening;

public class HelpScreen : MonoBehaviour
{
    public void OnCloseButtonPressed()
    {
        if (InputController.canInput)
        {
            // Blocks input for half a second so that repeated taps cannot pop the stack more than
            // once.
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
    }
}
