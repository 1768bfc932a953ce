/*
 * Tournament introduction popup. On Start it clears the controller's doShowStartScreen flag and
 * blocks input for a second. Its close button works only when InputController.canInput allows it,
 * and it then blocks input briefly, plays the close sound and pops the screen from the stack.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;


public class TournamentStartScreen : MonoBehaviour
{

    void Start()
    {
        Singleton<TournamentController>.Instance.doShowStartScreen = false;
        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(1f);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
    }
    private void OnClose()
    {
        Singleton<LannoLin.Controllers.StackManager>.Instance.OnBackButtonPressed(true);

    }
}
