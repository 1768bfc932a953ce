/*
 * Gameplay version of the settings panel. Opening it pauses the game through
 * GamePlayUI.isGamePaused, enables its collider, moves it in z and hides the power panel. Closing
 * reverses this and restarts the match hint. Inner buttons lock input, play a tap effect and act
 * after a delayed Invoke, opening settings or help or quitting through GamePlayUI.
 */
using UnityEngine;
using LannoLin.Controllers;

public class SettingsPanel_GamePlay : MonoBehaviour {

	public Transform SettingContent;
	[HideInInspector]
	public bool isPanelOpen = false;
	
	//For settings main button.
	public void OnSettingsMainButtonPressed(bool ignoreTouch = false) {
		
	
		if(InputController.canInput || ignoreTouch){
			
			Singleton<UIAudioController>.Instance.OnButtonTap (transform.Find ("btn-settings-main/Image"), ButtonTypes.Circlebutton_blue, true);
			

			// The input lock is scaled by GamePlay.TimeDecreaseFactor, so a factor of 0.5 gives
			// 0.3 s instead of 0.6 s.
			Singleton<InputController>.Instance.DisableInputForDelay(0.6f*GamePlay.TimeDecreaseFactor);
			
			// While help is on screen neither branch runs, so the press only plays the sound and
			// locks input.
			if(isPanelOpen == false && GamePlayUI.instance.isHelpOnScreen==false)
			{
				ActivateSettingsPanel ();
				GamePlayUI.instance.HidePowerPanel(false);
			}
			else if(GamePlayUI.instance.isHelpOnScreen==false){
				
				DeactivateSettingsPanel ();
				GamePlayUI.instance.ShowPowerPanel();

			}
		}
		
	}

	public void ToggleSettingsPanel(){
		
		//disable input for short time
		Singleton<InputController>.Instance.DisableInputForDelay(0.6f*GamePlay.TimeDecreaseFactor);
		
		if(isPanelOpen == false){
		
			ActivateSettingsPanel ();
					
		}
		else{
			
			DeactivateSettingsPanel ();
			
		}
	}
	
	
	public void OnSettingsButtonPressed(UnityEngine.UI.Button clickedButton){
		
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.Circlebutton_orange,true);
			Invoke("OnSetting",0.5f);
		}
	}
	private void  OnSetting(){
		// The panel closes, unpausing the game, before the Settings screen is spawned.
		DeactivateSettingsPanel ();
		Singleton<StackManager>.Instance.SpawnUIScreen("Settings",true,0.7f);
	}
	
	public void OnHelpButtonPressed(UnityEngine.UI.Button clickedButton){
		
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.Circlebutton_orange,true);
			Invoke("OnHelp",0.5f);
		}
	}
	private void OnHelp(){
		Singleton<StackManager>.Instance.SpawnUIScreen("Help",true,0.7f);
	}
	
	public void OnReplayButtonPressed(){
		
	}
	
	public void OnExitButtonPressed(UnityEngine.UI.Button clickedButton){

		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.Circlebutton_orange,true);
			Invoke("OnExit",0.5f);
			
		}
	}
	private void OnExit (){
		GamePlayUI.instance.OnQuitButtonPressed ();
		
		
	}
	
	
	public void ActivateSettingsPanel(){
		GamePlayUI.instance.isGamePaused = true;
		SettingContent.gameObject.SetActive (true);
		isPanelOpen = true;
		GetComponent<UnityEngine.UI.Image> ().enabled = true;
		
		// The BoxCollider2D is on only while the panel is open; DeactivateSettingsPanel switches
		// it off again.
		GetComponent<UnityEngine.BoxCollider2D>().enabled = true;

		//step1: Move it down
		GetComponent<RectTransform>().anchoredPosition3D = new Vector3(GetComponent<RectTransform>().anchoredPosition3D.x,GetComponent<RectTransform>().anchoredPosition3D.y,-481);
		
	}
	
	public void DeactivateSettingsPanel(){
		
		GamePlayUI.instance.isGamePaused = false;
		isPanelOpen = false;
		
		// The Image stays on until DisableSettingsContent hides it with the content 0.35 s later.
		GetComponent<UnityEngine.UI.Image> ().enabled = true;
		
		GetComponent<UnityEngine.BoxCollider2D>().enabled = false;
		
		Invoke ("DisableSettingsContent", 0.35f);

		
		// The match hint restarts on every close, including the close done by OnSetting.
		MatchIndicator.instance.StartHint ();
	}
	private void DisableSettingsContent(){
		GetComponent<UnityEngine.UI.Image> ().enabled = false;
		SettingContent.gameObject.SetActive (false);
	}
}
