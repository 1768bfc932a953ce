/*
 * Counts app launches and, on every second online launch, offers a Facebook login popup on the
 * main menu, then paces invite-friends prompts on resume. The main-menu event handler starts this
 * once, and ShowAdOnAppLaunch raises the launch count and schedules CheckLaunchCount. InviteEnable
 * sets isInviteDialog after 10 seconds, so that a later resume can open the invite screen.
 */
using UnityEngine;
using LannoLin.Controllers;
public class FrequencyManager : Singleton<FrequencyManager>
{
    bool isFacebookAppLunch = false;
    bool isInviteDialog = false;

    private void MainScene_OnMainMenuInitiazed()
    {
        if (!GamePlayUI.withCreator)
        {
            ShowAdOnAppLaunch();
        }

        // The handler unsubscribes itself, so it runs only once even if the menu initialises
        // again.
        MainScene.OnMainMenuInitiazed -= MainScene_OnMainMenuInitiazed;
    }

    public void ShowAdOnAppLaunch()
    {
        // isFacebookAppLunch limits counting to once per session; offline launches are not
        // counted.
        if (!isFacebookAppLunch && UserProfile.instance.isInternetAvailable())
        {
            isFacebookAppLunch = true;

            int launchCount = PlayerPrefs.GetInt("appLaunchCount", 0);
            launchCount++;
            PlayerPrefs.SetInt("appLaunchCount", launchCount);

            Invoke("CheckLaunchCount", 1f);
            InviteEnable();
        }
    }

    void CheckLaunchCount()
    {
        int launchCount = PlayerPrefs.GetInt("appLaunchCount", 0);
        // Even counts only: launches 2, 4 and 6 show the popup, while 1, 3 and 5 do not.
        if (launchCount % 2 == 0 && Constants.isFacebookAvaiable)
        {
            PlayerPrefs.SetInt("isAppLunchFacebook", 1);
            ShowFacebookPopup();
        }
    }

    public void ShowFacebookPopup()
    {
        if (!Constants.isAgeAbove13)
            return;
        if (UserProfile.instance.isInternetAvailable() && FacebookManager.Instance.isFBInitialized && !FacebookManager.Instance.isUserLoggedIn())
        {
            // The popup only opens when MainMenu is the top screen on the stack.
            if (LannoLin.Controllers.StackManager.Instance.PeekScreen().name.Equals("MainMenu"))
            {
                LannoLin.Controllers.StackManager.Instance.PeekScreen().GetComponent<MainScene>().SpawnFacebookPopup();
            }

        }
    }

    void OnApplicationPause(bool pause)
    {
        // A resume opens invites only after the 10 second timer from InviteEnable has set
        // isInviteDialog.
        if (!pause && isInviteDialog)
        {
            Invoke("LoadInviteFriends", 0.5f);
        }
    }

    void LoadInviteFriends()
    {
        if (!Constants.isAgeAbove13)
            return;
        if (UserProfile.instance.isInternetAvailable() && FacebookManager.Instance.isFBInitialized && FacebookManager.Instance.isInviteFriendAvaiable && FacebookManager.Instance.isUserLoggedIn() && FacebookManager.Instance.lstInvitableFriendsData.Count > 0)
        {
            if (LannoLin.Controllers.StackManager.Instance.PeekScreen().name.Equals("MainMenu") || LannoLin.Controllers.StackManager.Instance.PeekScreen().name.Equals("EpisodeScreen"))
            {
                // Skip when the current pack is locked
                if (EpisodeScreenManager.instance != null)
                {
                    // Either unlock flag on the current episode data stops the invite, and
                    // isInviteDialog stays set, so the next resume tries again.
                    if (EpisodeScreenManager.instance.EpisodeData._unlockEpisode == true)
                    {
                        return;
                    }
                    if (EpisodeScreenManager.instance.EpisodeData._unlockLevel == true)
                    {
                        return;
                    }
                }
                LannoLin.Controllers.StackManager.Instance.SpawnUIScreen("Facebook-InviteFriends", false);
                // Clears the flag and restarts the 10 second timer, so invites are at least that
                // far apart.
                isInviteDialog = false;
                InviteEnable();
            }
        }
    }

    public void InviteEnable()
    {
        Invoke("EnableInvite", 10);
    }

    public void EnableInvite()
    {
        isInviteDialog = true;
    }
}
