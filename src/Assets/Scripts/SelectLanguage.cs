/*
 * Builds a scrollable list of the available locales from a template button and asks LocaleManager
 * to change locale when a button is pressed. The toggle that shows the current language is set
 * only through LocaleManager's locale-changed event, which is subscribed only while this object is
 * enabled, so both a user's pick and restoring the saved language go through OnLocaleChanged.
 */
using UnityEngine.UI;
using UnityEngine;
using LannoLin.Controllers;

public class SelectLanguage : MonoBehaviour {

	public Transform languagePanel;
	public Transform langaugeButtonTemplate;

	private Toggle CurrentSelectedLanguage;

	// Use this for initialization
	void Start () {
		CreateLanguageList ();
		SetCurrentLanguage ();
        FlurryController.Instance.LogFlurryScreen("Languages_Screen");
    }
	void OnEnable(){
		LocaleManager.OnLocaleChangedEvent+= OnLocaleChanged;
	}
	void OnDisable(){
		LocaleManager.OnLocaleChangedEvent-= OnLocaleChanged;
	}

	void OnLocaleChanged(Locale locale){
		// Turns the previous toggle off first, then looks up the button named after the locale; a
		// locale with no button leaves no toggle on.
		if (CurrentSelectedLanguage != null) {
			CurrentSelectedLanguage.GetComponent<Toggle> ().isOn = false;
		}
		Transform langButton = this.languagePanel.Find (locale.languageName);
		if (langButton != null) {
			CurrentSelectedLanguage = langButton.Find("Toggle").GetComponent<Toggle> ();
			CurrentSelectedLanguage.isOn = true;
		}
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput) {
			InputController.Instance.DisableInputForDelay (0.5f);

			UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
			this.OnClose ();
		}
	}

	void OnClose()
	{
		StackManager.Instance.OnBackButtonPressed(true);
	}

	public void OnLanguageSelected(Button languageButton)
	{
		// The button's name is the languageName set in CreateLanguageList, so it doubles as the
		// locale key.
		LocaleManager.Instance.ChangeLocale (languageButton.name);
		UIAudioController.Instance.PlayButtonTapSound ();
	}

	// Create the language list and popluate it with data
	void CreateLanguageList()
	{
		foreach (Locale loc in LocaleManager.Instance.locales) 
		{
			// Only available locales get a button; naming each by languageName lets
			// OnLocaleChanged and OnLanguageSelected find it by name.
			if (loc.isAvailable) {
				Transform langaugeButton = Instantiate (langaugeButtonTemplate);
				langaugeButton.SetParent (languagePanel);
				langaugeButton.name = loc.languageName;
				langaugeButton.localScale = Vector3.one;
				Vector3 pos = langaugeButton.GetComponent<RectTransform>().anchoredPosition;
				// Zeroing z keeps the instantiated button flat on the canvas after reparenting.
				pos.z=0;
				langaugeButton.GetComponent<RectTransform> ().anchoredPosition3D =pos;
				langaugeButton.Find ("Image-icon").GetComponent<Image> ().sprite = loc.languageFlag;
				langaugeButton.Find ("Text-LangName").GetComponent<Text> ().text = loc.languageTitle;
				langaugeButton.gameObject.SetActive (true);
			}
		}
		// English, if present, is moved to the top, and the scroll view is reset to show the top
		// of the list.
		if (languagePanel.Find ("English") != null) {
			languagePanel.Find ("English").SetAsFirstSibling ();
		}
		languagePanel.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
	}
	void SetCurrentLanguage()
	{
		// Falls back to "English" when nothing was saved; it runs after the list is built, so the
		// change event can tick a toggle.
		string lang = PlayerPrefs.GetString("CurrentLanguage", "English");
		LocaleManager.Instance.ChangeLocale (lang);
	}
}
