/*
 * Feedback form that enables its OK button only for non-blank text. On OK it sends the text to
 * DataBaseManager when online and closes itself on success; otherwise it shows an internet error.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using LannoLin;
using LannoLin.Controllers;

public class ReviewFeedbackScreen : MonoBehaviour {

	public InputField SubmissionText;
	public Button OkButton;

	void OnEnable () {
		SubmissionText.ActivateInputField ();
	
	}

	IEnumerator Start(){
		yield return new WaitForSeconds (1.0f);

		// One second after Start the screen is moved to a z of -700 in its anchored position.
		GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, -700);
	}

	void disableEditing() {

	}

	public void OnEndEditTextField(string Text) {
		CancelInvoke ("disableEditing");
		Invoke ("disableEditing", 0.5f);
	}

	public void OnValueChange(string Text) {

		// Reads the field itself rather than the argument; text of only spaces counts as empty,
		// leaving OK disabled and drawn at 60% opacity.
		if(SubmissionText.text.Trim().Length>0) {
			OkButton.interactable = true;
			OkButton.GetComponent<Image>().color = new Color(1,1,1,1);
		} else {
			OkButton.interactable = false;
			OkButton.GetComponent<Image>().color = new Color(1,1,1,0.6f);
		}
	}

	public void OnYesClick(Button clickedButton)
	{		
		if(InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.Green_button_type_1);

			// onyes runs 0.4 s after the tap, while the 0.5 s input block set above is still in
			// effect.
			Invoke("onyes",0.4f);
		}
	}

	void onyes() {

		if (UserProfile.instance.isInternetAvailable ()) {
			// Common sync is enabled for the request and disabled again in the callback whatever
			// the result.
			Singleton<DataBaseManager>.Instance.EnableCommonSync(false,UserProfile.DefaultThresoldTime);
			Singleton<InputController>.Instance.DisableInputForDelay (1.0f);
			Singleton<DataBaseManager>.Instance.InsertFeedbackData (SubmissionText.text, (obj) => {
				Singleton<InputController>.Instance.DisableInputForDelay (1.0f);
				Singleton<DataBaseManager>.Instance.DisableCommonSync (false);
				if (obj == DataBaseManager.RequestStatus.Success) {
					onCLose();
				} else {
					Singleton<StackManager>.Instance.ShowMessage ("txt_error", "msg_internet",false);
				}
			});
		} else {
			Singleton<StackManager>.Instance.ShowMessage ("txt_error", "msg_internet",false);
		}
	}

	public void OnCloseClick(Transform clickedButton)
	{
		if(InputController.canInput)
		{			
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.close_button);

			onCLose();
		}
	}

	void onCLose() {
		Singleton<StackManager>.Instance.OnBackButtonPressed (true);
	}
}
