/*
 * Drives a slide-out settings panel. The main button opens or closes it, and its inner buttons
 * play a tap effect, lock input briefly and then, through delayed Invoke calls, open the settings
 * or help screen or leave the episode. isPanelOpen is the state every toggle reads. Closing
 * restores episode-scene objects and hides the content 0.35 s later.
 */
using UnityEngine;
using LannoLin.Controllers;

public class SettingsPanel : MonoBehaviour {

	public Transform SettingContent;
	[HideInInspector]
	public bool isPanelOpen = false;
	
	//For settings main button.
	public void OnSettingsMainButtonPressed(bool ignoreTouch = false) {

		// ignoreTouch lets a caller force the toggle even while InputController.canInput is false.
		if(InputController.canInput || ignoreTouch){
			
			//disable input for short time
				Singleton<InputController>.Instance.DisableInputForDelay(0.6f);
			Singleton<UIAudioController>.Instance.OnButtonTap (transform.Find ("btn-settings-main/Image"), ButtonTypes.Circlebutton_blue,true);
			
			// Opening is skipped while the gameplay help overlay is showing, and with no
			// GamePlayUI instance the panel opens unconditionally; closing happens whatever the
			// help state.
			if(isPanelOpen == false){
				if(GamePlayUI.instance!=null ){
					if(GamePlayUI.instance.isHelpOnScreen==false)
						{
							ActivateSettingsPanel();
						}
					
				}
				else
				{
							ActivateSettingsPanel();
				}
			}
			else{
				DeactivateSettingsPanel();
			}
		}
	}

	/// <summary>
	/// Toggles without the canInput check, tap sound or help-overlay test that
	/// OnSettingsMainButtonPressed applies.
	/// </summary>
	public void ToggleSettingsPanel(){
		
		//disable input for short time
		Singleton<InputController>.Instance.DisableInputForDelay(0.6f);
		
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
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.orange_button,true);
			// Invoke finds the method by its name string, so renaming OnSettignTap breaks this
			// call without a compile error; the 0.5 s delay lets the tap effect play before the
			// screen spawns.
			Invoke("OnSettignTap",0.5f);
		}
	}
	private void  OnSettignTap(){
		GameObject settingsScreen = Singleton<StackManager>.Instance.SpawnUIScreen("Settings_google",true,0.7f);
		if(settingsScreen != null){
			// The spawned instance is named Settings instead of the Settings_google key it was
			// spawned from.
			settingsScreen.name = "Settings";
		}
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
	
	public void OnExitButtonPressed(Transform clickedButton){
		
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button,true);
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			
			Invoke("ExitEpisode",0.7f);
		}
	}


	
	/// <summary>
	/// Closes the panel first, then asks StackManager to go back only if input is still allowed at
	/// the moment this delayed call runs.
	/// </summary>
	public void ExitEpisode(){
		
		DeactivateSettingsPanel ();
		
		if(InputController.canInput){
		
			Singleton<StackManager>.Instance.OnBackButtonPressed(false);			
			
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		
		}
	}
	
	public void ActivateSettingsPanel(){

		SettingContent.gameObject.SetActive (true);

		isPanelOpen = true;
		GetComponent<UnityEngine.UI.Image> ().enabled = true;
		
	}
	
	public void DeactivateSettingsPanel(){
		
		isPanelOpen = false;
		
		// The backing Image stays enabled here and is turned off together with the content in
		// DisableSettingsContent 0.35 s later, so the panel stays drawn for that interval.
		GetComponent<UnityEngine.UI.Image> ().enabled = true;
		
		// Re-enables the episode particle container, the environment particles and, when its
		// parent's name contains enable, the current level object.
		EpisodeScreenManager.instance._container_episodeContent.Find("ParticleContainer").gameObject.SetActive(true);
		
		if(EpisodeScreenManager.instance.p_currentLevel.parent.name.Contains("enable"))
			EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
		
		EpisodeScreenManager.instance.transform.Find("EnvironmentParticle").gameObject.SetActive(true);
		Invoke ("DisableSettingsContent", 0.35f);
			
	}
	private void  DisableSettingsContent(){
		GetComponent<UnityEngine.UI.Image> ().enabled = false;
		SettingContent.gameObject.SetActive (false);
	}
}
