/*
 * Age keypad popup that takes up to three digits and rejects a leading zero. It enables the OK
 * look once a digit is entered and saves the age to UserProfile and prefs. It then routes users
 * above 13 and those aged 13 or under differently before closing through StackManager.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin;
using LannoLin.Controllers;

public class EnterAge : MonoBehaviour {

	public Text inputField;
	public Image btnOk;
	public GameObject imgBlink;
	
	public string userAge = string.Empty;

	void Start()
	{
		Invoke("LogAgePopupOpened",1.0f);
	}

	void LogAgePopupOpened()
	{
		GoogleFlurryInitializer.Instance.LogFlurryEventForAgePopupOpen ();
	}

	/// <summary>
	/// Marks the side panel as open while the popup is active, and OnDisable clears the flag.
	/// </summary>
	void OnEnable ()
	{
		GameUIController.Instance.isSidePanelOpen = true;
	}
	
	void OnDisable()
	{
		GameUIController.Instance.isSidePanelOpen = false;
	}

	/// <summary>
	/// Each key's GameObject name is its digit and is parsed as the digit to append.
	/// </summary>
	public void NumberPressed(Transform btnName)
	{
		if (imgBlink != null) {
			if (imgBlink.activeSelf) {
				imgBlink.SetActive (false);
			}
		}
		UIAudioController.Instance.PlayButtonTapSound();
		if (userAge.Length < 3)
		{
			//0 cannot be directly pressed
			if(int.Parse(btnName.name) == 0)
			{
				if(userAge.Length > 0)
				{
					inputField.text += btnName.name;
					userAge = inputField.text;
				}
			}else{
				inputField.text += btnName.name;
				userAge = inputField.text;
			}
			if(userAge.Length > 0)
			{
				// A full alpha shows OK as enabled, while the 102/255 alpha used in CancelPressed
				// shows it dimmed.
				btnOk.color = new Color(255/255f,255/255f,255/255f, 255/255f);
				btnOk.transform.Find("txt_ok").GetComponent<Text>().color = btnOk.color;
			}
		}
	}
	
	public void CancelPressed (Transform button)
	{
		if (imgBlink != null) {
			if (imgBlink.activeSelf == false) {
				imgBlink.SetActive (true);
			}
		}
		inputField.text = string.Empty;
		userAge = inputField.text;
		btnOk.color = new Color(255/255f,255/255f,255/255f, 102/255f);
		btnOk.transform.Find("txt_ok").GetComponent<Text>().color = btnOk.color;
		UIAudioController.Instance.PlayButtonTapSound ();
	}

	public void OKPressed (Transform button)
	{
		if (userAge.Length > 0)
		{
			UIAudioController.Instance.PlayButtonTapSound ();
			UIAudioController.Instance.OnButtonTap(button, ButtonTypes.green_button_type_2);
			UserProfile.Me_Age = int.Parse (userAge);
			PlayerPrefs.SetInt("userage", int.Parse (userAge));
			GoogleFlurryInitializer.Instance.LogFlurryEventForAgeEntered ();
			// An age of exactly 13 counts as not above 13, which also turns off AWS sync.
			if(int.Parse(userAge) > 13)
			{
				Constants.isAgeAbove13 = true;
				GameObject.Find ("Cameras").GetComponent<MainMenuDataLoadAsync>().UserAgeFetched(true);
				GoogleFlurryInitializer.Instance.LogFlurryEventForAgeEnteredAbove13 ();
			}else{
				Constants.AWSSync = false;
				Constants.isAgeAbove13 = false;
				GameObject.Find ("Cameras").GetComponent<MainMenuDataLoadAsync>().UserAgeFetched(false);
			}
			// Closing waits 0.1 s after the button feedback starts.
			Invoke ("OnClose", 0.1f);	
		}
	}

	void OnClose()
	{
		StackManager.Instance.OnBackButtonPressed(true);
	}

	public void onPrivacyPolicyClicked()
	{
		UIAudioController.Instance.PlayButtonTapSound ();
		Invoke ("OpenURL",0.3f);
	}

	void OpenURL()
	{
		Application.OpenURL("http://www.privacy.example/family_privacy_policy.php");
	}
}
