/*
 * Shows a popup that offers a coin reward for connecting to Facebook and chooses which reward text
 * to show from the current locale and a saved login flag. Enabling it subscribes an empty
 * orientation handler and schedules ChangeText; disabling it removes that subscription. Both the
 * connect and close buttons close the popup through the stack manager's back handling, and connect
 * then spawns the connection screen.
 */
using UnityEngine;
using LannoLin.Controllers;

public class FacebookLogin : MonoBehaviour
{
    public GameObject btnFacebookConnect;

	void Start() {
	}

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;
        // ChangeText runs 0.1 seconds later, not inside OnEnable.
        Invoke("ChangeText", 0.1f);
    }

    void ChangeText()
    {
        // For non-English locales the free-coins object is always hidden, and the saved flag picks
        // between the two text objects.
        if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale != "EN")
        {
            transform.Find("Facebook-Content/MainContent/free-coins").gameObject.SetActive(false);
            transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").gameObject.SetActive(true);
            // PlayerPrefs.GetInt returns 0 for a missing key, so a player who has never logged in
            // takes the else branch.
            if (PlayerPrefs.GetInt("isFacebookLoginSucessfully") == 1)
            {
                transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").gameObject.SetActive(false);
                transform.Find("Facebook-Content/MainContent/Text-coinsFree").gameObject.SetActive(true);
            }
            else
            {
                UnityEngine.UI.Text freetext = transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").GetComponent<UnityEngine.UI.Text>();
                string txtString = freetext.text;
                // Every "15" in the text becomes a red, size-50 "+15", so "Get 15 coins" becomes
                // "Get <color=#FF0505FF><size=50>+15</size></color> coins".
                txtString = txtString.Replace("15", "<color=#FF0505FF><size=50>+15</size></color>");
                freetext.text = txtString;
            }
        }
        else
        {
            // The English branch sets all three objects explicitly, with exactly one left active.
            if (PlayerPrefs.GetInt("isFacebookLoginSucessfully") == 1)
            {
                transform.Find("Facebook-Content/MainContent/free-coins").gameObject.SetActive(false);
                transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").gameObject.SetActive(false);
                transform.Find("Facebook-Content/MainContent/Text-coinsFree").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Facebook-Content/MainContent/Text-coinsFree").gameObject.SetActive(false);
                transform.Find("Facebook-Content/MainContent/Text-coinsFree-other").gameObject.SetActive(false);
                transform.Find("Facebook-Content/MainContent/free-coins").gameObject.SetActive(true);
            }
        }
    }

    public void HandleOnOrientationChangedLevelComplete(ScreenOrientation obj)
    {
    }

    public void OnConnectButtonPressed(Transform clickedButton)
    {
        // Taps are ignored while input is blocked or once the user is already logged in.
        if (InputController.canInput && !Singleton<FacebookManager>.Instance.isUserLoggedIn())
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect, true);
            // This 0.5 second delay matches the input lock above.
            Invoke("connectButtonTap", 0.5f);
        }
    }

    void connectButtonTap()
    {
        // The popup is closed first, then the connection screen is spawned.
        OnClose();
        if (!UserProfile.instance.isInternetAvailable())
        {
            // When offline, the spawned screen gets isConnectionCalled false and records
            // "Login_Popup" as its LastScreen.
            GameObject dialog = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f,true);
            dialog.GetComponent<LoginToFacebook>().isConnectionCalled = false;
            dialog.GetComponent<LoginToFacebook>().LastScreen = "Login_Popup";
        }
        else
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 1f,true);
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            // Closing happens at once, with no delayed Invoke as connect uses.
            OnClose();
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        // This mirrors the subscription in OnEnable, so a disabled popup receives no orientation
        // events.
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;
    }
}
