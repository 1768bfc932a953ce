/*
 * Runs the episode map screen. When it is enabled, it reads state from singleton controllers to
 * show or hide the side-panel buttons: offer, tournament, spot ad, Facebook badge and quest. It
 * then keeps those buttons current through static events that it subscribes to in OnEnable and
 * removes in OnDisable. Most button handlers share one pattern: check InputController.canInput,
 * play a tap sound, block input briefly, then use Invoke to run the real action after a short
 * delay. Paging writes EpisodeScreenManager's current episode number and restarts its StateManager
 * coroutine. Level taps check lives and route to the boost screen, a direct game start or a life
 * refill screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using LannoLin.Controllers;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

/// <summary>
/// Implements INavigationController. OnBackButton is its back-button hook, and in this class it
/// returns true with no other effect.
/// </summary>
public class EpisodeScreen : MonoBehaviour, INavigationController
{

    /// <summary>
    /// Set by the first instance to run Awake. Any later instance leaves it pointing at the first
    /// one.
    /// </summary>
    public static EpisodeScreen instance;
    /// <summary>
    /// FBBadge shows the app-request count. SpotAdContainer is shown only when a cross-promotion
    /// banner exists, and it is handed to TryOtherGameScreen. OfferContainer holds the offer
    /// button, whose "btn-offer/txt-sale" text shows the offer title.
    /// </summary>
    public GameObject FBBadge, SpotAdContainer, OfferContainer, OfferContainerCat;
    public GameObject btn_tournament;
    /// <summary>
    /// Assigned from outside this class. SetAndEnableOfferButton destroys it and clears it when an
    /// offer becomes available while it is active.
    /// </summary>
    [HideInInspector]
    public GameObject catForOffer;
    /// <summary>
    /// Set to true when an offer countdown starts. It is cleared when the cat walks in, the offer
    /// starts or the countdown completes.
    /// </summary>
    [HideInInspector]
    public bool IsCatAnimation;
    /// <summary>
    /// True only between an offer-button press and the end of the next OnOfferClick. Calls made
    /// from events therefore pass false to the offer screens.
    /// </summary>
    bool isOfferClicked = false;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    // Use this for initialization
    void Start()
    {
        // Registers this screen in StackManager's prespawned list, skipping the add when the list
        // already contains an entry equal to this one.
        PrespawedScreen ps = new PrespawedScreen(this.gameObject, true);
        if(!Singleton<StackManager>.Instance.prespawedScreens.Contains(ps))
            Singleton<StackManager>.Instance.prespawedScreens.Add(ps);
    }

    /// <summary>
    /// Runs on every show. Each subscription added here is removed in OnDisable, so repeated
    /// enable/disable cycles do not stack duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        StackManager.OnScreenStatusUpdatedEvent += OnScreenStatusUpdated;

        // The sale container is hidden on enable, and inappOfferStatus hides it again on every
        // status event, so nothing in this class shows it.
        transform.Find("left-side-panel/sale-container").gameObject.SetActive(false);
        
        if (Constants.showQuest)
        {
            // FindIndex returns -1 when every quest is Claimed or the list is empty. Any unclaimed
            // quest turns the button on. Nothing here turns it off, so it keeps its previous state
            // otherwise.
            int questComplete = UserProfile.QuestDetails.FindIndex(o => o.status != QuestStatus.Claimed);
            if (questComplete> -1)
            {
                transform.Find("Right-Side-Panel/Quest_button").gameObject.SetActive(true);

            }     

            // These quest counts are refreshed on every enable, not only once per session.
            UserProfile.instance.questDetails_completed_count(4, "LastUnlokedLevel");
            UserProfile.instance.questDetails_completed_count(10, "LastUnlokedLevel");
            UserProfile.instance.questDetails_completed_count(2, "EpisodeNumber");
            UserProfile.instance.questDetails_completed_count(13, "EpisodeNumber");
        }
        
        // The handler is subscribed before CheckOffers, so a status event that CheckOffers raises
        // synchronously is already handled.
        InAppoffersManager.InAppOfferStatus += inappOfferStatus;
        Singleton<InAppoffersManager>.Instance.CheckOffers();

        OfferController.OnOfferCountDownCompleted += OfferController_OnOfferCountDownCompleted;
        OfferController.OnOfferCountDownStarted += OfferController_OnOfferCountDownStarted;
        OfferController.OnOfferStarted += OfferController_OnOfferStarted;
        // The offer finishing and its countdown finishing both go to the same handler.
        OfferController.OnOfferCompleted += OfferController_OnOfferCountDownCompleted;


        TournamentController.OnTournamentDataFetched += TournamentController_OnTournamentDataFetched;
        // Sets the initial tournament button state from the remaining timer. A later
        // OnTournamentDataFetched event can override it.
        if (Singleton<TournamentTimerController>.Instance.TournamentRemainingTime>0)
        {
            btn_tournament.SetActive(true);
        }
        else
        {
            btn_tournament.SetActive(false);
        }

        // Replays every child tween whose id is "EPI-1". EnableButtons and the close branch of
        // OnScreenStatusUpdated use the same loop.
        DOTweenAnimation[] animators = gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation doTweenAnimation in animators)
        {
            if (doTweenAnimation.id.Equals("EPI-1"))
            {
                doTweenAnimation.DORestartById("EPI-1");
            }
        }

        // Invoke fires after OnEnable returns, so onApprequestListReceived is already subscribed
        // when the request data comes back.
        Invoke("UpdateFriendsdata", 0.2f);

        Singleton<CrossPromotionBannerManager>.Instance.ShuffleLocalBanner();

        // A banner is shuffled first, and the container is shown only if that shuffle left a
        // LastShowedBanner.
        if (Singleton<CrossPromotionBannerManager>.Instance.LastShowedBanner == null)
        {
            SpotAdContainer.SetActive(false);
        }
        else
        {
            SpotAdContainer.SetActive(true);
        }

        FacebookManager.OnApprequestListReceived += onApprequestListReceived;
        FacebookManager.OnLogoutCompleted += HandleOnLogoutCompleted;

        // Only on the second launch (GameLaunchCount == 2): the app quits if its identifier
        // differs from the decrypted Constants.packageName value.
        if (PlayerPrefs.GetInt("GameLaunchCount") == 2)
        {
            if (Application.identifier != DataEncryptor.Decrypt(Constants.packageName))
                Application.Quit();
        }

        // Either offer state goes through the delayed SetAndEnableOfferButton. That method hides
        // the container again if only the countdown is running.
        if (Singleton<OfferController>.Instance.isOfferCountDownStarted || Singleton<OfferController>.Instance.isOfferAvailable)
        {
            if (OfferContainer != null)
            {
                Invoke("SetAndEnableOfferButton", 0.1F);
            }
        }
        else
        {
            if (OfferContainer != null)
            {
                OfferContainer.SetActive(false);
            }
        }
        // Logs a screen visit on every enable, not once per session.
        Singleton<FlurryController>.Instance.LogFlurryScreen("Episode_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
    }

    /// <summary>
    /// A successful fetch shows the tournament button and hides the spot ad, so the two are not
    /// both visible. A failed fetch hides only the tournament button and leaves the spot ad as it
    /// was.
    /// </summary>
    private void TournamentController_OnTournamentDataFetched(bool status)
    {
        if (status)
        {
            btn_tournament.SetActive(true);
            SpotAdContainer.SetActive(false);
        }
        else
        {
            btn_tournament.SetActive(false);
        }
    }

    /// <summary>
    /// Public re-run of the "EPI-1" replay that OnEnable performs, for callers outside the enable
    /// path.
    /// </summary>
    public void EnableButtons()
    {
        DOTweenAnimation[] animators = gameObject.GetComponentsInChildren<DOTweenAnimation>();
        foreach (DOTweenAnimation doTweenAnimation in animators)
        {
            if (doTweenAnimation.id.Equals("EPI-1"))
            {
                doTweenAnimation.DORestartById("EPI-1");
            }
        }
    }

    /// <summary>
    /// An available offer takes precedence over a running countdown. If neither flag is set, the
    /// container is left exactly as it was.
    /// </summary>
    public void SetAndEnableOfferButton()
    {
        if (Singleton<OfferController>.Instance.isOfferAvailable)
        {
            if (catForOffer != null && catForOffer.activeSelf)
            {
                Destroy(catForOffer);
                // Clearing the field right after Destroy makes the next call skip this block.
                catForOffer = null;
            }
            // The offer title is applied as SetLocaleByEvent's default English text before the
            // container is shown.
            OfferContainer.transform.Find("btn-offer/txt-sale").GetComponent<SetLocaleByEvent>().SetDefaultEnglishText(Singleton<OfferController>.Instance.GetOfferTitle());
            OfferContainer.SetActive(true);
        }
        else if (Singleton<OfferController>.Instance.isOfferCountDownStarted)
        {
            OfferContainer.SetActive(false);
        }
    }

    /// <summary>
    /// Marks the cat animation and updates the container, which stays hidden unless an offer is
    /// also available. It then runs OnOfferClick with isOfferClicked false. If this screen is on
    /// top, that opens PreviousOfferScreen. Otherwise the cat walks in and the flag is cleared.
    /// </summary>
    void OfferController_OnOfferCountDownStarted()
    {

        if (OfferContainer != null)
        {
            IsCatAnimation = true;
            SetAndEnableOfferButton();
            OnOfferClick();
        }
    }

    /// <summary>
    /// The button is shown only if the countdown has already completed. The offer popup is
    /// requested every time, whatever the container or stack state.
    /// </summary>
    void OfferController_OnOfferStarted()
    {
        IsCatAnimation = false;
        if (OfferContainer != null && Singleton<OfferController>.Instance.OfferCountdownCompleted)
        {
            SetAndEnableOfferButton();
        }
        EpisodeScreenManager.instance.DisplayOfferPopup("EpisodeScreen", false, false);

    }

    /// <summary>
    /// Both branches hide the container and set OfferCountdownCompleted. The cat walk-out plays
    /// only when the flag was not set yet. Back-to-back completion events therefore play it at most
    /// once until something else clears the flag.
    /// </summary>
    void OfferController_OnOfferCountDownCompleted()
    {
        IsCatAnimation = false;
        if (OfferContainer != null && !Singleton<OfferController>.Instance.OfferCountdownCompleted)
        {
            if (CatSpineAnimationForSale.instance != null)
            {
                CatSpineAnimationForSale.instance.CatWalkOutAnimation();
            }
            OfferContainer.SetActive(false);
            Singleton<OfferController>.Instance.OfferCountdownCompleted = true;
        }
        else
        {
            if (OfferContainer != null)
            {
                OfferContainer.SetActive(false);
            }
            Singleton<OfferController>.Instance.OfferCountdownCompleted = true;
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine. It waits 0.01s, then plays the walk-in if the cat exists
    /// and clears IsCatAnimation either way.
    /// </summary>
    public IEnumerator CatWalkInAnimation()
    {
        yield return new WaitForSeconds(0.01f);
        if (CatSpineAnimationForSale.instance != null)
        {
            CatSpineAnimationForSale.instance.CatWalkInAnimation();
        }
        IsCatAnimation = false;
    }



    /// <summary>
    /// Both arguments are ignored. Any in-app offer status event hides the sale container.
    /// </summary>
    private void inappOfferStatus(bool arg1, int arg2)
    {
        transform.Find("left-side-panel/sale-container").gameObject.SetActive(false);
    }

    void UpdateFriendsdata()
    {
        // When Facebook is not available, no request is made and the badge keeps its current
        // state.
        if (Constants.isFacebookAvaiable)
        {
            Singleton<FacebookManager>.Instance.GetAppRequestData();
        }

    }

    void HandleOnLogoutCompleted(bool obj)
    {
        FBBadge.SetActive(false);
    }

    /// <summary>
    /// update friend request count
    /// </summary>
    void onApprequestListReceived(List<AppRequestsData> lstAppRequestsData)
    {
        // A null list and an empty list both hide the badge. For example, three requests show the
        // badge with text "3".
        if (lstAppRequestsData != null)
        {
            if (lstAppRequestsData.Count > 0)
            {
                FBBadge.SetActive(true);
                FBBadge.transform.Find("txt-badge").GetComponent<Text>().text = lstAppRequestsData.Count.ToString();
            }
            else
            {
                FBBadge.SetActive(false);
            }
        }
        else
        {
            FBBadge.SetActive(false);
        }

    }


    /// <summary>
    /// Removes each handler that OnEnable added, so a disabled screen receives none of these
    /// events.
    /// </summary>
    void OnDisable()
    {
        OfferController.OnOfferCountDownCompleted -= OfferController_OnOfferCountDownCompleted;
        OfferController.OnOfferCompleted -= OfferController_OnOfferCountDownCompleted;
        OfferController.OnOfferCountDownStarted -= OfferController_OnOfferCountDownStarted;
        OfferController.OnOfferStarted -= OfferController_OnOfferStarted;
        TournamentController.OnTournamentDataFetched -= TournamentController_OnTournamentDataFetched;
        InAppoffersManager.InAppOfferStatus -= inappOfferStatus;
        StackManager.OnScreenStatusUpdatedEvent -= OnScreenStatusUpdated;
        FacebookManager.OnApprequestListReceived -= onApprequestListReceived;
        FacebookManager.OnLogoutCompleted -= HandleOnLogoutCompleted;
    }

    /// <summary>
    /// "BoostScreen" must match exactly, while the other names match as substrings; for example,
    /// "Life-Refill-Zero" matches. When a matching screen opens, the "EPI-0" tweens replay. When it
    /// closes, the "EPI-1" tweens replay, the same ones run on enable. Other screen names are
    /// ignored.
    /// </summary>
    void OnScreenStatusUpdated(bool isSpawned, string screenName)
    {
        if (isSpawned)
        {
            if (screenName == "BoostScreen" || screenName.Contains("ShopScreen") || screenName.Contains("Life-Refill") || screenName.Contains("StoryStep-"))
            {
                DOTweenAnimation[] animators = gameObject.GetComponentsInChildren<DOTweenAnimation>();
                foreach (DOTweenAnimation doTweenAnimation in animators)
                {
                    if (doTweenAnimation.id.Equals("EPI-0"))
                    {
                        doTweenAnimation.DORestartById("EPI-0");
                    }
                }
            }
        }
        if (!isSpawned)
        {
            if (screenName == "BoostScreen" || screenName.Contains("ShopScreen") || screenName.Contains("Life-Refill") || screenName.Contains("StoryStep-"))
            {
                DOTweenAnimation[] animators = gameObject.GetComponentsInChildren<DOTweenAnimation>();
                foreach (DOTweenAnimation doTweenAnimation in animators)
                {
                    if (doTweenAnimation.id.Equals("EPI-1"))
                    {
                        doTweenAnimation.DORestartById("EPI-1");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Method to be called when the Tournament Button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnTournamentPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.None, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // OnTournament fires after 0.4s, while input is still blocked from the 0.5s delay.
            Invoke("OnTournament", 0.4f);
        }
    }

    /// <summary>
    /// Opening Tournament Screen
    /// </summary>
    void OnTournament()
    {
        // Spawns only if this screen is still on top of the stack when the delayed call fires. A
        // screen opened during the delay cancels it.
        if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name == this.transform.name)
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("Tournament", false, true);
        }
    }

    public void OnSpotAdPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.None,true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("SpotAdClick", 0.5f);
        }
    }

    void SpotAdClick()
    {
        GameObject obj = Singleton<StackManager>.Instance.SpawnUIScreen("TryOtherGameScreen", false, true);
        // Hands SpotAdContainer to the new screen's BtnSpotAd field.
        obj.GetComponent<TryOtherGameScreen>().BtnSpotAd = SpotAdContainer;
    }

    /// <summary>
    /// Event to be called when the back button is pressed
    /// </summary>
    /// <returns><c>true</c>, if back button was pressed, <c>false</c> otherwise.</returns>
    public bool OnBackButton()
    {
        // StartGame and AfterStoryBoard call this and ignore the result.
        return true;
    }

    /// <summary>
    /// Method to be called when the Current Played Level is Pressed
    /// </summary>
    /// <param name="levelButton">Level button.</param>
    public void OnLevelButtonPressed(Transform levelButton)
    {
        // Button names look like "Level-7". Remove(0, 6) drops "Level-", leaving "7". An
        // unparsable name leaves 0, which the levelNumber != 0 check below ignores.
        int levelNumber = 0;
      
        Int32.TryParse(levelButton.name.Remove(0, 6).ToString(), out levelNumber);

        // Turns the per-episode index into a global level number. For example, "Level-3" in
        // episode 2, with episode 1's _lastLevelNumber at 20, gives 23. Episode 1 uses the raw
        // index.
        if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber > 1)
            levelNumber += UserProfile.instance.AllEpisodeLastLevelDetails.Find(details => details._episodeNumber == EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber - 1)._lastLevelNumber;

        // The level number is computed before the input check, but it is only used inside it.
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            if (levelNumber != 0)
            {
                Singleton<UIAudioController>.Instance.PlayButtonTapSound();

                // Checking the Player Have any lives available
                if (Singleton<LifeController>.Instance.livesCount > 0)
                {
                    // The current level is stored before OpenBoostScreen, which then clamps it to
                    // LastUnlokedLevel.
                    UserProfile.SetCurrentLevel(levelNumber);
                    //Start Level
                    OpenBoostScreen(levelNumber);
                }
                else
                {
                    // Opening the Life lack Screen
                    OpenLifeScreen();
                }
            }
        }
    }

    /// <summary>
    /// Method to be called when the Episode Frame is pressed
    /// </summary>
    /// <param name="ClickedButton">Clicked button.</param>
    public void OnFramePressed(Transform ClickedButton)
    {
        // Takes the total level count of the current episode from the profile's per-episode
        // details.
        int levelCount = UserProfile.instance.AllEpisodeLastLevelDetails.Find(o =>
            o._episodeNumber == EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber)._totalLevelsInEpisode;

        // First global level of the episode, assuming every episode has levelCount levels. For
        // example, episode 3 with 20 levels gives 3*20 - 19 = 41.
        int initialLevelCount = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber * levelCount - (levelCount - 1);

        // Converts the last unlocked level to a child name in the container. For example,
        // LastUnlokedLevel 45 with first level 41 gives 45 - 40 = 5, so "Level-5" is found.
        Transform playingLevel = EpisodeScreenManager.instance._container_episodeLevel.transform.Find("Level-" + (UserProfile.LastUnlokedLevel - (initialLevelCount - 1)));
        EpisodeScreenManager.instance.BringThisLevelToCenter(playingLevel, true, 1.5f);
        // The frame button hides itself after starting the 1.5s centering move.
        ClickedButton.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Event to be called when the next page button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnNextbuttonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnEpisodeButtonClick(clickedButton, ButtonTypes.Circlebutton_blue, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("onnextButton", 0.5f);
        }
    }

    /// <summary>
    /// For handling the next page button event
    /// </summary>
    void onnextButton()
    {

        // Any intro animation still running is flagged off before the page changes.
        if (EpisodeScreenManager.IntroAnimationRunning==true)
        {
            EpisodeScreenManager.IntroAnimationRunning = false;
            
        }

        // Both branches add one. At the last in-game episode, the number steps to InGameEpisodes +
        // 1 without restarting StateManager, matching onPagingButton's cap. Otherwise StateManager
        // is restarted by name for the new episode.
        if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == UserProfile.instance.InGameEpisodes)
        {
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + 1;
        }
        else
        {
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber++;


            EpisodeScreenManager.instance.StartCoroutine("StateManager");


        }
        // Episode details for hard levels are refreshed after every next press, including the step
        // past the last episode.
        Singleton<FrequencyManager>.Instance.transform.GetComponent<SetHardLevelData>().GetEpisodeDetails();
    }

    /// <summary>
    /// Event to be called when the previous page button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnPreviousbuttonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnEpisodeButtonClick(clickedButton, ButtonTypes.Circlebutton_blue, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("onpreviousButton", 0.4f);
        }
    }

    /// <summary>
    /// For handling the previous page button event 
    /// </summary>
    void onpreviousButton()
    {
       
            if (EpisodeScreenManager.IntroAnimationRunning == true)
            {
                EpisodeScreenManager.IntroAnimationRunning = false;

            }

            // If "ComingSoon" is on top, back closes it and the episode number is left unchanged.
            // At episode 1 or below, the number is pinned to 1 with no StateManager restart.
            // Otherwise it steps down one and StateManager is restarted.
            if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name == "ComingSoon")
        {
            Singleton<StackManager>.Instance.OnBackButtonPressed(true);
        }
        else if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber <= 1)
        {
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 1;
        }
        else
        {
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber--;

            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
        // Refreshed after every previous press, including the cases that leave the number
        // unchanged.
        Singleton<FrequencyManager>.Instance.transform.GetComponent<SetHardLevelData>().GetEpisodeDetails();
    }

    /// <summary>
    /// Method to be called when the episode page button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnPagingButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            

            // "ComingSoon" is closed first, then the tapped page is still handled below.
            if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name == "ComingSoon")
            {
                Singleton<StackManager>.Instance.OnBackButtonPressed(true);
                
            }
            Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // A name such as "X-4" splits on '-' into "X" and "4", giving 4. A name without '-' is
            // ignored, and so is a non-numeric second part, which yields 0.
            if (clickedButton.name.Split(new char[] { '-' }).Length > 1)
            {
                int episodeNumber = ExtentionMenthods.TryParseInt(clickedButton.name.Split(new char[] { '-' })[1], 0);
                if (episodeNumber != 0)
                {
                    onPagingButton(episodeNumber);
                }
            }
        }
    }
    /// <summary>
    /// Does nothing when the requested episode is already current. Values of 1 or below become 1,
    /// and values above InGameEpisodes become InGameEpisodes + 1. For example, with InGameEpisodes
    /// 10, a request for 12 sets 11 and skips StateManager, while a request for 5 sets 5 and starts
    /// it.
    /// </summary>
    public void onPagingButton(int EpisodeNumber)
    {
        if (EpisodeNumber != EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber)
        {

            if (EpisodeNumber <= 1)
            {
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 1;

            }
            else if (EpisodeNumber > UserProfile.instance.InGameEpisodes)
            {
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.InGameEpisodes + 1;
            }
            else
            {
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = EpisodeNumber;
            }

            // The check uses the requested number, not the clamped one, so any request past the
            // last episode skips StateManager.
            if (EpisodeNumber < UserProfile.instance.InGameEpisodes + 1)
            {
                EpisodeScreenManager.instance.StartCoroutine("StateManager");
            }
        }
    }

    /// <summary>
    /// Method to be called when the Life Button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnLifeButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_green, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

            // The Animator is optional. The "Pressed" trigger fires only when the button has one.
            if (clickedButton.GetComponent<Animator>())
            {
                clickedButton.GetComponent<Animator>().SetTrigger("Pressed");
            }

            // The life screen opens after 0.1s, well inside the 0.5s input block.
            Invoke("OpenLifeScreen", 0.1f);
        }
    }

    /// <summary>
    /// Method to be called when the Coins Shop Button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnCoinsButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_green, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

            if (clickedButton.GetComponent<Animator>())
            {
                clickedButton.GetComponent<Animator>().SetTrigger("Pressed");
            }

            // Same 0.1s delayed pattern as the life button, opening the coin shop.
            Invoke("OpenCoinsShop", 0.1f);
        }
    }

    /// <summary>
    /// Method to be called when the Gems Shop Button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnGemsButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.Circlebutton_green,true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

            if (clickedButton.GetComponent<Animator>())
            {
                clickedButton.GetComponent<Animator>().SetTrigger("Pressed");
            }

            // Same 0.1s delayed pattern, opening the gems shop.
            Invoke("OpenGemsShop", 0.1f);
        }
    }

    /// <summary>
    /// Method to be called when the Megabonus Button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnMegabonusButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("OpenMegabonusClicked", 0.5f);
        }
    }

    void OpenMegabonusClicked()
    {
       
    }


    /// <summary>
    /// Method to be called when the Sale Shop Button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnSaleButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // The sale shop opens after 0.4s, inside the input block.
            Invoke("OnSale", 0.4f);
        }
    }

    void OnSale()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("SuperSaleShopScreen", false, true);
    }

    /// <summary>
    /// Method to be called when the Sale Offer Button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnOfferButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // Set before the delayed OnOfferClick, which reads the flag and then resets it.
            isOfferClicked = true;
            Invoke("OnOfferClick", 0.4f);
        }
    }

    /// <summary>
    /// Called both by the offer button (flag true) and by the countdown-start event (flag false).
    /// </summary>
    public void OnOfferClick()
    {
        // The offer screens open only while the episode screen is on top of the stack. A running
        // countdown takes precedence over an available offer.
        if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name == this.name)
        {
            if (Singleton<OfferController>.Instance.isOfferCountDownStarted)
            {
                GameObject tmp = Singleton<StackManager>.Instance.SpawnUIScreen("PreviousOfferScreen", false, true);
                tmp.GetComponent<PreviousOfferScreen>().isPopupClicked = isOfferClicked;
            }
            else if (Singleton<OfferController>.Instance.isOfferAvailable)
            {
                EpisodeScreenManager.instance.DisplayOfferPopup("EpisodeScreen", true, isOfferClicked);
                Singleton<FlurryController>.Instance.LogFlurryScreen("Visit_From_Limited_Time_Offer", true, false, "Flurry;GoogleAnalytics;Firebase");
            }
        }
        else
        {
            // When the screen is covered during a countdown, the cat walks in instead and the flag
            // is cleared. An available offer does nothing here.
            if (Singleton<OfferController>.Instance.isOfferCountDownStarted)
            {
                if (CatSpineAnimationForSale.instance != null)
                {
                    CatSpineAnimationForSale.instance.CatWalkInAnimation();
                }
                IsCatAnimation = false;
            }
        }
        // Reset at the end, so the next event-driven call sees false.
        isOfferClicked = false;
    }

    /// <summary>
    /// Method to be called when the Episode Sale Offer Button pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnThemeSaleButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            // Uses a per-theme PlayerPrefs counter that defaults to 0. For example, a count of 2
            // with 3 required opens the sale after 0.4s, while a count of 3 hides the button and
            // opens nothing.
            if (PlayerPrefs.GetInt("ThemeSpecialSale_" + UserProfile.CurrentTheme + string.Empty, 0) < UserProfile.instance.TotalRequiredSalesCount)
            {
                Invoke("OnThemeSale", 0.4f);
            }
            else
            {
                clickedButton.gameObject.SetActive(false);
            }
        }
    }

    void OnThemeSale()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("ThemeSale_paying_nonpaying", false, true);
    }

    /// <summary>
    /// Method to be called when the Inbox Button is pressed 
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnInboxButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.orange_button, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("OpenFacebookOInbox", 0.5f);
        }
    }

    /// <summary>
    /// Method to be called when the Map List Button is pressed
    /// </summary>
    /// <param name="clickedButton">Clicked button.</param>
    public void OnMapListButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.purple_button, true);
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("ShowMapList", 0.5f);
        }
    }

    /// <summary>
    /// Opening MapList Screen
    /// </summary>
    void ShowMapList()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("MapProgress", false, true);
    }

    /// <summary>
    /// CurrentLevel is first clamped down to LastUnlokedLevel, and lives are checked again.
    /// </summary>
    public void OpenBoostScreen(int level)
    {
        if (UserProfile.CurrentLevel > UserProfile.LastUnlokedLevel)
        {
            UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
        }
        if (Singleton<LifeController>.Instance.livesCount > 0)
        {
            // Beyond level 6 the boost screen opens. At 6 or below the game starts directly, with
            // no boost screen.
            if (UserProfile.LastUnlokedLevel > 6)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(0.1f);
                Singleton<StackManager>.Instance.SpawnUIScreen("BoostScreen", false, true);

            }
            else
            {
                // The coroutine is started by name with UserProfile.CurrentLevel after the clamp.
                StartCoroutine("StartGame", UserProfile.CurrentLevel);
            }
        }
        else
        {
            OpenLifeScreen();
        }
    }

    /// <summary>
    /// Chooses one of three life screens by lives: full, partly filled or zero. Within each tier,
    /// the variant depends on Facebook availability.
    /// </summary>
    void OpenLifeScreen()
    {
        GameObject obj;
        if (Singleton<LifeController>.Instance.livesCount == Singleton<LifeController>.Instance.maxLivesCount)
        {
            if (Constants.isFacebookAvaiable)
            {
                obj = Singleton<StackManager>.Instance.SpawnUIScreen("Life-Refill-Full", false, true);
            }
            else
            {
                obj = Singleton<StackManager>.Instance.SpawnUIScreen("Life-Refill-Full-FB", false, true);
            }
        }
        else if (Singleton<LifeController>.Instance.livesCount > 0)
        {
            if (Constants.isFacebookAvaiable)
            {
                obj = Singleton<StackManager>.Instance.SpawnUIScreen("Life-Refill", false, true);
            }
            else
            {
                obj = Singleton<StackManager>.Instance.SpawnUIScreen("Life-Refill-Age", false, true);
            }
        }
        else
        {
            if (Constants.isFacebookAvaiable)
            {
                obj = Singleton<StackManager>.Instance.SpawnUIScreen("Life-Refill-Zero", false, true);
            }
            else if (Singleton<AdMobController>.Instance.IsAdAvailable(AdMobController.AdPlacement.LifeScreen, AdMobController.AdType.Video))
            {
                obj = Singleton<StackManager>.Instance.SpawnUIScreen("Life-Refill-Zero", false, true);
            }
            else
            {
                obj = Singleton<StackManager>.Instance.SpawnUIScreen("Life-Refill-Zero-Age", false, true);
            }
        }

        // Whichever variant was spawned, the object ends up named "Life-Refill".
        obj.name = "Life-Refill";
    }

    /// <summary>
    /// Waits 0.6s, blocks input, then spawns the gameplay screen. It attaches four components to
    /// GamePlayUI.instance's root panel right after that spawn call. Only then does it take one
    /// life and disable the episode screen.
    /// </summary>
    IEnumerator StartGame(int level)
    {
        OnBackButton();
        yield return new WaitForSeconds(0.6f);
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        // spawn the gameplay UI screen

        Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", true, 1.5f,true);

        PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);
        GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();

        GamePlayScreen.AddComponent<GamePlay>();

        GamePlayScreen.AddComponent<LevelReader>();

        GamePlayScreen.AddComponent<MatchIndicator>();
        // The life is taken after setup here, whereas AfterStoryBoard takes it before the wait.
        Singleton<LifeController>.Instance.ReduceLife(1);

        Singleton<StackManager>.Instance.DisableEpisodeScreen();

    }
 
    /// <summary>
    /// Public entry point that starts AfterStoryBoard by name.
    /// </summary>
    public void CallAfterStoryBoard()
    {
		StartCoroutine("AfterStoryBoard");
    }

	/// <summary>
	/// Same steps as StartGame, except the life is deducted first, before the 0.6s wait.
	/// </summary>
	public IEnumerator AfterStoryBoard()
    {
		Singleton<LifeController>.Instance.ReduceLife(1);

		OnBackButton();
		yield return new WaitForSeconds(0.6f);
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		// spawn the gameplay UI screen

		Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", true, 1.5f,true);

		PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);
		GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
		GamePlayScreen.AddComponent<GameProcess>();

		GamePlayScreen.AddComponent<GamePlay>();

		GamePlayScreen.AddComponent<LevelReader>();

        GamePlayScreen.AddComponent<MatchIndicator>();

		Singleton<StackManager>.Instance.DisableEpisodeScreen();

    }

    void OpenCoinsShop()
    {
        // The shop is opened with "EpisodeScreen" as its source, and the visit is logged as a
        // direct coin-shop visit.
        Singleton<StackManager>.Instance.OpenCoinShopScreen("EpisodeScreen");
        Singleton<FlurryController>.Instance.LogFlurryScreen("Visit_From_Direct_Shop_For_Coins", true, false, "Flurry;GoogleAnalytics;Firebase");
    }

    void OpenGemsShop()
    {
        // Same as the coin shop, but for gems.
        Singleton<StackManager>.Instance.OpenGemsShopScreen("EpisodeScreen");
        Singleton<FlurryController>.Instance.LogFlurryScreen("Visit_From_Direct_Shop_For_Gems", true, false, "Flurry;GoogleAnalytics;Firebase");
    }

    void OpenFacebookOInbox()
    {
        // Offline: opens the connection screen with isConnectionCalled false and stops.
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject obj = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false,0.5f,true);
            obj.GetComponent<LoginToFacebook>().isConnectionCalled = false;
            return;
        }
        else if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
        {
            // Online and logged in: opens the inbox directly.
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Inbox", false, true);
            return;
        }
        else
        {
            // Online but not logged in: opens the connection screen with LastScreen set to
            // "Message_Box".
            GameObject obj = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false,0.5f,true);
            obj.GetComponent<LoginToFacebook>().LastScreen = "Message_Box";
        }
    }

    /// <summary>
    /// Method to be called when the Daily Reward Button is pressed
    /// </summary>
    public void OnDailyRewardButtonTap()
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.PlayButtonTapSound();
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Invoke("CallDailyReward", 0.4f);
        }
    }

    void CallDailyReward()
    {
        // The intro opens only when isDayChanged reports a new day. Otherwise the tap only plays
        // the sound and blocks input.
        if (Singleton<DailyRewardManager>.Instance.isDayChanged())
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("DailyRewardIntro", false, true);
        }
    }

    /// <summary>
    /// Method to be called when the Quest Box is tapped
    /// </summary>
    public void OnQuestBoxTap()
    {
        if (InputController.canInput)
        {
            // Unlike the other buttons, this has no tap sound and no delay: the quest screen
            // spawns at once and input stays blocked for 1s.
            Singleton<InputController>.Instance.DisableInputForDelay(1);
            Singleton<StackManager>.Instance.SpawnUIScreen("QuestRewards", false, true);
        }
    }
}
