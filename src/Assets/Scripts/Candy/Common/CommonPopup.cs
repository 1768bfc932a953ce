/*
 * A modal popup with title, content and three buttons that pauses gameplay while enabled and
 * closes by popping the StackManager screen stack. Each button handler runs only while
 * InputController.canInput is true, locks input for half a second and plays a tap sound before
 * closing. On disable, gameplay resumes only when the screen left on top of the stack is not a
 * shop, rescue or purchase screen, or when the stack is empty.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LannoLin.Controllers;

public class CommonPopup : MonoBehaviour {
	public Text txtTitle, txtContent;
	public Button btnPositive, btnNegative, btnClose;

	IEnumerator Start()
	{
        // The wait scales with GamePlay.TimeDecreaseFactor, so a factor of 0.5 moves the popup to
        // depth -600 after half a second.
        yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 1.0f);
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -600);
	}

    public void OnClosePressed( Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
    }

    public void OnPositionPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
            // Closing is delayed by the same 0.5 seconds as the input lock, so the tap sound
            // starts before the stack pops.
            Invoke("OnClose", 0.5f);
        }
    }
    public void OnNegativePressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.orange_button, true);            
            Invoke("OnClose", 0.5f);
        }
    }

    void OnEnable()
    {
        if(GamePlayUI.instance){
            // The null check lets the popup open outside gameplay, where no GamePlayUI instance
            // exists.
            GamePlayUI.instance.isGamePaused = true;
        }
    }

    void OnDisable()
    {
        GameObject prevObj = StackManager.Instance.PeekScreen();
        // These screens keep the game paused after the popup closes; any other screen on top
        // resumes play.
        if (prevObj != null && prevObj.name != "ShopScreen" && !prevObj.name.Contains("Rescue") && !prevObj.name.Contains("PowerPurchase") && prevObj.name != "SuperSaleShopScreen")
        {
            if(GamePlayUI.instance){
                GamePlayUI.instance.isGamePaused = false;
            }
        }
        else if (prevObj == null && GamePlayUI.instance) {
                GamePlayUI.instance.isGamePaused = false;
        }
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }
}
