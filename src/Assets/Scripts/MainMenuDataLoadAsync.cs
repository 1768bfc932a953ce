/*
 * Brings up the main menu. It activates UI and controller objects, waits for StackManager,
 * registers the menu screen, and then sets or clears the stored user age before asking for it if
 * none is stored. Input stays disabled for the whole sequence. UserAgeFetched then starts
 * analytics and the other SDKs, or turns off AWS sync and isAgeAbove13, and passes the choice on
 * through OnUserAgeFetched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;

public class MainMenuDataLoadAsync : MonoBehaviour
{
    public GameObject MainMenu;
    public GameObject UICanvas;
    public GameObject Controllers2;
    public GameObject Controllers3;
    public GameObject fairy;
    public GameObject GameAnalytics;

    public static event Action<bool> OnUserAgeFetched;

    void Start()
    {
        UICanvas.SetActive(true);
        Controllers2.SetActive(true);
        Controllers3.SetActive(true);

        StartCoroutine(InitStackManager());
    }

    IEnumerator InitStackManager()
    {
        if (GamePlayUI.withCreator)
        {
            Constants.isFamilyApp = false;
        }
        InputController.Instance.DisableInput();
        // Runs alongside this coroutine and is not awaited.
        StartCoroutine (InitSpineCharacters());
        // Polls each frame until StackManager exists, then waits another 0.1 seconds before
        // registering the menu.
        yield return new WaitUntil(() => StackManager.Instance != null);
        yield return new WaitForSeconds(0.1f);
        SetupStackManager();
        Controllers2.transform.Find("ParticleSpawner").gameObject.SetActive(true);
        MainMenu.GetComponent<MainScene>().DataLoadDone = true;

        if (!Constants.isFamilyApp)
        {
            // A non-family build stores 1001 with isAgeAbove13 true, or 10 with it false when
            // creator mode is on, so the age prompt below is skipped.
            PlayerPrefs.SetInt("userage", 1001);
            Constants.isAgeAbove13 = true;
            if (GamePlayUI.withCreator)
            {
                PlayerPrefs.SetInt("userage", 10);
                Constants.isAgeAbove13 = false;
            }
        }
        else
        {
            int userAge = PlayerPrefs.GetInt("userage", -1);
            // In a family build, a stored value above 1000, such as the 1001 written above, is
            // removed unless CheckSystemLanguageUserAge is set, so the prompt is shown again.
            if (userAge > 1000 && PlayerPrefs.GetInt("CheckSystemLanguageUserAge", 0) == 0)
            {
                PlayerPrefs.DeleteKey("userage");
            }
        }

        bool hasUserProvidedAge = PlayerPrefs.GetInt("userage", -1) != -1 ? true : false;
        if (!hasUserProvidedAge && !GamePlayUI.withCreator)
        {
            MainMenu.GetComponent<MainScene>().AskForUserAgeConfirmation();
        }
        InputController.Instance.EnableInput();
    }

    /// <summary>
    /// Does nothing at all when OnUserAgeFetched has no subscribers, including the SDK setup.
    /// </summary>
    public void UserAgeFetched(bool isEnableAnalystic)
    {
        if (OnUserAgeFetched != null)
        {
            if(isEnableAnalystic)
            {
                 // The key is missing only on first use (-1), so CheckForAllUser runs once per
                 // install, after which the key is set to 0.
                 int ipAddress = PlayerPrefs.GetInt("GetIpAddress", -1);
                PlayerPrefs.SetInt("GetIpAddress", 0);
                if (ipAddress < 0)
                {
                    IpAddressManager.Instance.CheckForAllUser();
                }

                // Invoke looks the method up by its name string, so renaming
                // EnableFacebookWithDelay requires changing this string too.
                Invoke("EnableFacebookWithDelay", 5);
                FlurryController.Instance.Init();
                GameObject analyticGO = Instantiate(GameAnalytics);
                analyticGO.name = "GameAnalytics";
                FirebaseHandler.Instance.Init();
                OneSignalController.Instance.Init();
                AdMobController.Instance.Init();
                AppsFlyerManager.Instance.Init();
            }
            else
            {
                Constants.AWSSync = false;
                Constants.isAgeAbove13 = false;
            }
            OnUserAgeFetched.Invoke(isEnableAnalystic);
        }
    }

    private void EnableFacebookWithDelay()
    {
        if (!FacebookManager.Instance.isFBInitialized)
        {
            FacebookManager.Instance.FB_Init();
        }
    }

    /// <summary>
    /// Contains relies on PrespawedScreen's equality, so a new instance is found only if that type
    /// compares by content.
    /// </summary>
    void SetupStackManager()
    {
        if (UICanvas && StackManager.Instance != null)
        {
            PrespawedScreen mainMenuScreen = new PrespawedScreen(MainMenu, true);
            if (!StackManager.Instance.prespawedScreens.Contains(mainMenuScreen))
            {
                StackManager.Instance.prespawedScreens.Add(mainMenuScreen);
            }
        }
    }
    /// <summary>
    /// Creates the fairy with its MeshRenderer hidden, keeps it active for one second, and then
    /// destroys it.
    /// </summary>
    private IEnumerator InitSpineCharacters()
    {
        GameObject newFairy = Instantiate(fairy);
        
        newFairy.GetComponent<MeshRenderer>().enabled = false;
        newFairy.SetActive(true);

        yield return new WaitForSeconds(1);
        Destroy(newFairy);
    }
}
