/*
 * Runs the Facebook connection popup: it shows a loading state, asks FacebookManager to log in,
 * and switches to a success or failure state with matching text, sounds and button layout when
 * OnLoginCompleted fires. Input is blocked for up to 15 seconds while waiting, and the close
 * button is scheduled to appear after that time unless success arrives first. The static instance
 * field keeps one popup, and both buttons end by asking StackManager to go back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LannoLin.Controllers;

public class LoginToFacebook : MonoBehaviour
{
    public static LoginToFacebook instance = null;

    public Text txtConnectionTitle, txtConnectionDesc;

    public GameObject ConnectionLoading, ConnectionSuccess, ConnectionFail;

    public Button btnClose, btnOK;

    public AudioClip SoundLoading, SoundSuccess, SoundFail, SoundCatHappy, SoundCatSad;

    public bool isConnectionCalled = true;

    public string LastScreen = string.Empty;

    public void Awake()
    {
        // A second copy destroys its own GameObject, leaving the first as instance.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a login result that arrives while the popup is
        // disabled is not handled here.
        FacebookManager.OnLoginCompleted += OnLoginCompleted;
    }

    void Start()
    {
        // The button row starts at y 70 and moves to 40 once a result state is shown.
        btnOK.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 70);

        // When false, the popup skips the attempt, logs FB_Connection_Error and goes straight to
        // the failure state.
        if (isConnectionCalled)
        {
            ConnectionSuccess.SetActive(false);
            ConnectionFail.SetActive(false);
            ConnectionLoading.SetActive(true);
            txtConnectionTitle.setTextWithID("txt_connect_fb_title");
            txtConnectionDesc.setTextWithID("txt_connect_fb_loading");
            Invoke("ConnectingToFacebook", 0.3f);
        }
        else
        {
            Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Connection_Error");
            OnFacebookConnectionFail();
        }
    }

    void OnDisable()
    {
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;
    }

    void OnLoginCompleted(bool isSuccess)
    {
        if (isSuccess)
        {
            OnFacebookConnectionDone();
        }
        else
        {
            OnFacebookConnectionFail();
        }

        // Input is re-enabled after either result, ending the 15 second block set in
        // ConnectingToFacebook.
        Singleton<InputController>.Instance.EnableInput();
    }

    public void ConnectingToFacebook()
    {
        // A user who is already logged in goes straight to success without calling Login.
        if (!Singleton<FacebookManager>.Instance.isUserLoggedIn())
        {
            ConnectionSuccess.SetActive(false);
            ConnectionFail.SetActive(false);
            ConnectionLoading.SetActive(true);
            txtConnectionTitle.setTextWithID("txt_connect_fb_title");
            txtConnectionDesc.setTextWithID("txt_connect_fb_loading");
            if (AudioManager.isSoundEnabled)
            {
                GetComponent<AudioSource>().clip = SoundLoading;
                GetComponent<AudioSource>().Play();
            }
            Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Login_Screen");
            // Login runs one second after the loading state appears; the close button is scheduled
            // for the same 15 seconds as the input block.
            Invoke("LoginCalled", 1.0f);
            Singleton<InputController>.Instance.DisableInputForDelay(15);
            Invoke("EnableCloseButton", 15);
        }
        else
        {
            OnFacebookConnectionDone();
        }
    }

    void LoginCalled()
    {
        Singleton<FacebookManager>.Instance.Login();
    }

    void OnFacebookConnectionDone()
    {
        // Cancels the pending close button so only OK remains after success.
        CancelInvoke("EnableCloseButton");
        ConnectionLoading.SetActive(false);
        ConnectionFail.SetActive(false);
        ConnectionSuccess.SetActive(true);
        if (AudioManager.isSoundEnabled)
        {
            GetComponent<AudioSource>().loop = false;
            GetComponent<AudioSource>().clip = SoundSuccess;
            GetComponent<AudioSource>().Play();
            GetComponent<AudioSource>().PlayOneShot(SoundCatHappy);
        }
        txtConnectionTitle.setTextWithID("txt_connect_fb_success_title");
        txtConnectionDesc.setTextWithID("txt_connect_fb_success_desc");
        btnOK.gameObject.SetActive(true);
        btnClose.gameObject.SetActive(false);
        btnOK.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 40);

        if (LastScreen != string.Empty)
        {
            if (LastScreen == "Login_Popup")
            {
            }
            else if (LastScreen == "Message_Box")
            {
            }
            else if (LastScreen == "Ask_For_Life")
            {
            }
            // LastScreen is cleared after success, so a later connection starts with no remembered
            // screen.
            LastScreen = string.Empty;
        }
    }

    void OnFacebookConnectionFail()
    {
        ConnectionSuccess.SetActive(false);
        ConnectionLoading.SetActive(false);
        ConnectionFail.SetActive(true);
        if (AudioManager.isSoundEnabled)
        {
            GetComponent<AudioSource>().loop = false;
            GetComponent<AudioSource>().clip = SoundFail;
            GetComponent<AudioSource>().Play();
            GetComponent<AudioSource>().PlayOneShot(SoundCatSad);
        }
        txtConnectionTitle.setTextWithID("txt_connect_fb_fail_title");
        txtConnectionDesc.setTextWithID("txt_connect_fb_fail_desc");
        btnOK.gameObject.SetActive(true);
        btnClose.gameObject.SetActive(false);
        btnOK.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 40);
    }

    void EnableCloseButton()
    {
        btnClose.gameObject.SetActive(true);
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        // Both button handlers ignore taps while input is disabled and then block input for 0.5
        // seconds, so a double tap runs once.
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            Singleton<UIAudioController>.Instance.PlayButtonTapSound();

            OnCloseClick();
        }
    }

    void OnCloseClick()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    public void OnOkButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton);
            Singleton<UIAudioController>.Instance.PlayButtonTapSound();

            // OK goes back 0.1 seconds after the tap, while close goes back at once.
            Invoke("OnCloseClick", 0.1f);
        }
    }

    IEnumerator FillImage(Image img)
    {
        float i = 0;
        while (i <= 1)
        {
            img.fillAmount = i;
            yield return null;
            i += 0.05f;
        }
        img.fillAmount = 1;
    }
}
