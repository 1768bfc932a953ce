/*
 * Rate-us prompt whose buttons play a tap sound and block input briefly, then open the app's
 * review page, close the prompt, or, for No, close it and open the feedback screen for users above
 * 13.
 */
using UnityEngine;
using System.Collections;
using LannoLin;
using UnityEngine.UI;
using LannoLin.Controllers;

public class ReviewScreen : MonoBehaviour {
	

	public void OnYesClick(Button clickedButton)
	{
		if(InputController.canInput)
		{			
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.Green_button_type_1);
			
			Invoke("onyes",0.4f);
		}
	}

	IEnumerator Start(){
		yield return new WaitForSeconds (1.0f);

		// After a one second wait the screen is pushed to z -700, input is re-enabled and the
		// screen view is logged.
		GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 0, -700);

		Singleton<InputController>.Instance.EnableInput ();
		Singleton<FlurryController>.Instance.LogFlurryScreen ("Rate_Us_Screen", false, true);
	}

	void onyes(){


		UserProfile.instance.OpenApplicationReviewPage ();
		
		Singleton<StackManager>.Instance.OnBackButtonPressed (true);

	}

	public void OnNoClick(Button clickedButton)
	{
		if(InputController.canInput)
		{			
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.orange_button);

			Invoke("onNo",0.4f);
		}
	}

	public void OnCloseClick(Button clickedButton)
	{
		if(InputController.canInput)
		{			
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.close_button);

			OnClose();
		}
	}
	 
	void OnClose(){
		Singleton<StackManager>.Instance.OnBackButtonPressed (true);
	}

	void onNo(){

		// The prompt is popped before the feedback screen is spawned; users at 13 or below just
		// return to the previous screen.
		Singleton<StackManager>.Instance.OnBackButtonPressed (true);

		if (Constants.isAgeAbove13) {
			Singleton<FlurryController>.Instance.LogFlurryScreen ("Feedback_Screen", false, true);
			Singleton<StackManager>.Instance.SpawnUIScreen ("ReviewFeedback");
		}
	}
}
