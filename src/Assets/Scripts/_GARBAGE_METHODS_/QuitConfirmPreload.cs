/*
 * Confirmation dialog that logs a "Quit_Game" screen each time it is enabled, and hides its own
 * GameObject when closed by a button or by Escape.
 */
using UnityEngine;
using LannoLin.Controllers;

public class QuitConfirmPreload : MonoBehaviour {

    private void OnEnable()
    {
        Singleton<FlurryController>.Instance.LogFlurryScreen("Quit_Game");
    }
    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            OnClose();
        }
    }
    public void OnKeepPlayingButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // Hides 0.5 s later, matching the input lock set just above, while the close button
            // hides at once.
            Invoke("OnClose", 0.5f);
        }
    }
    void OnClose()
    {
        gameObject.SetActive(false);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClose();
        }
    }
}
