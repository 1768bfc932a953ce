/*
 * Drives the pre-level boost screen. When enabled it waits briefly, reads the level's XML to
 * choose which objective panel to show, draws the star row, and then syncs the power cards for ids
 * 7 to 12 from the user profile and saved unlock flags. Tapping a card that has stock toggles it
 * for the coming level, and a card with none opens a purchase screen. The picked set in
 * powerDetails is handed to the gameplay screen when play starts. On a power's unlock level a
 * guided hint places a hand over that card, and play stays blocked until the card is tapped; ad
 * handlers added in OnEnable are removed in OnDisable, which also resets the hint and objective
 * slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BoostScreen : MonoBehaviour, INavigationController {
    public Text levelTitle;
    public Transform ObjectiveRootContainer;
    [SerializeField]
    public List<PowerDetails> powerDetails;
    public Transform powerContainer;
    public AudioClip powerTapSound;
    /// <summary>
    /// Reparented under blackbg's BoostHelpBox when help hides or the screen disables; it is a
    /// separate field from handParent, the tap-hint object made in onShowBoostHelp.
    /// </summary>
    Transform Handparent;
    public Transform displayGameplayMode;

    public GameObject Maincontent;
    public GameObject PrefabhandParent;

    /// <summary>
    /// Order ids read from the level XML when objective 2 is on; only the first entry is used to
    /// pick the objective panel.
    /// </summary>
    List<int> orderNo = new List<int>();
    /// <summary>
    /// Objective flags from the level XML, indexed by position; OnEnable installs fresh instances
    /// because OnDisable sets both fields to null.
    /// </summary>
    bool[] objectives = new bool[5];

    /// <summary>
    /// Power chosen for the rewarded video; it is kept between taps so the same power is offered
    /// again until an ad completes and resets it to 0.
    /// </summary>
    int Power_Id_Watch;
    /// <summary>
    /// Power id whose first-time hint is running, or 0; while it is non-zero, picking that power
    /// hides the help and its card cannot be unpicked.
    /// </summary>
    int ShowBoostHelpNo;

    public GameObject PlayButton;

    Transform blackbg;
    /// <summary>
    /// Tap-hint object spawned by onShowBoostHelp; while it exists the play button ignores taps.
    /// </summary>
    GameObject handParent;
    /// <summary>
    /// Level XML cached by displayObjectives so that setOrderSprite can read the cone values from
    /// it.
    /// </summary>
    XDocument xDoc;

    /// <summary>
    /// Every card from power-7 to power-12, including 8 and 10, must carry particle_power with both
    /// tap children, because the Find results are used without checks; the phone child is shown on
    /// non-phone devices and the tablet child on phones.
    /// </summary>
    void Awake() {
        Transform tTemp;
        for (int i = 7; i <= 12; i++) {
            tTemp = powerContainer.Find("power-" + i + "/particle_power");
            tTemp.Find("boost_tap_phone").gameObject.SetActive(!GameUIController.Instance.isPhone);
            tTemp.Find("boost_tap_tablet").gameObject.SetActive(GameUIController.Instance.isPhone);
        }

    }

    /// <summary>
    /// Restores full opacity on the play button, which onShowBoostHelp dims to half, and registers
    /// this screen in the stack manager's prespawned list only if it is not already there.
    /// </summary>
    private void Start() {
        PlayButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        PlayButton.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
        PrespawedScreen window = new PrespawedScreen(gameObject, false);
        if (!StackManager.Instance.prespawedScreens.Contains(window)) {
            StackManager.Instance.prespawedScreens.Add(window);
        }
    }

    /// <summary>
    /// Resets per-opening state and defers the level read by 0.1 s through Invoke. The ad handlers
    /// added here must stay paired with the removals in OnDisable, or a handler would run twice for
    /// one ad.
    /// </summary>
    void OnEnable() {
        // Destroys a watch-button orientation helper left from an earlier opening; GetPowerData
        // adds a new one only when the video button is shown.
        if (Maincontent.transform.Find("MainContent").transform.GetComponent<WatchButtonOrientation>()) {
            Destroy(Maincontent.transform.Find("MainContent").transform.GetComponent<WatchButtonOrientation>());
        }

        if (EpisodeScreenManager.instance != null) {
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;

        }

        {
            // The boost background is turned on only when no episode screen is active; the empty
            // branch leaves it unchanged.
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeSelf) {
            } else {
                GameUIController.Instance.BoostBG.gameObject.SetActive(true);
            }
        }
        // Input stays off until GetPowerData either enables it or, during a hint, relies on a
        // timed disable.
        InputController.Instance.DisableInput();

        PlayerPrefs.SetString("PowerPurchasePowerId", string.Empty);
        powerContainer.GetComponent<HorizontalLayoutGroup>().enabled = true;
        orderNo = new List<int>();
        objectives = new bool[5];
        Invoke("ReadLevelObjective", 0.1f);

        // Both ad sources feed the same two handlers, so a completed video from either one
        // triggers the boost reward.
        SupersonicAds.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        SupersonicAds.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
    }

    /// <summary>
    /// Each call hides every child of displayGameplayMode and shows only objective-&lt;id&gt;, so
    /// when several calls run the last one wins. It also stores id as the current objective mode,
    /// and a child with that name must exist or the Find result throws.
    /// </summary>
    void visiableGameMode(int id) {
        LevelAverageRetryController.Instance.currentObjectiveMode = (ObjectiveMode)id;
        foreach (Transform child in displayGameplayMode) {
            child.gameObject.SetActive(false);
        }
        displayGameplayMode.Find("objective-" + id).gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the unlock flags from the current level, refreshes the cards, decides whether to
    /// run the first-time hint, and sizes the panel for the optional video button. Unlock levels
    /// are 39 for power 7, 8 for 9, 16 for 11 and 25 for 12; at current level 20, powers 9 and 11
    /// are unlocked and 7 and 12 stay locked.
    /// </summary>
    public void GetPowerData() {
        LevelData LevelDetails = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);

        // The flags are reset before the checks below, so they always follow the current level.
        // This also means each status test inside the nested checks reads 0.
        PlayerPrefs.SetInt("Power_7_Status", 0);
        PlayerPrefs.SetInt("Power_9_Status", 0);
        PlayerPrefs.SetInt("Power_11_Status", 0);
        PlayerPrefs.SetInt("Power_12_Status", 0);

        // A hint is chosen only on the exact unlock level, when that level is also the furthest
        // unlocked and has no retries; at most one of the four blocks can match.
        if (UserProfile.CurrentLevel >= 39) {
            if (UserProfile.CurrentLevel == 39) {
                if (UserProfile.LastUnlokedLevel == 39) {
                    if (LevelDetails.TotalLevelRetry == 0) {
                        if (PlayerPrefs.GetInt("Power_7_Status", 0) == 0) {
                            ShowBoostHelpNo = 7;
                        }
                    }
                }
            }
            PlayerPrefs.SetInt("Power_7_Status", 1);
        }
        if (UserProfile.CurrentLevel >= 8) {
            if (UserProfile.CurrentLevel == 8) {
                if (UserProfile.LastUnlokedLevel == 8) {
                    if (LevelDetails.TotalLevelRetry == 0) {
                        if (PlayerPrefs.GetInt("Power_9_Status", 0) == 0) {
                            ShowBoostHelpNo = 9;
                        }
                    }
                }
            }
            PlayerPrefs.SetInt("Power_9_Status", 1);
        }
        if (UserProfile.CurrentLevel >= 16) {
            if (UserProfile.CurrentLevel == 16) {
                if (UserProfile.LastUnlokedLevel == 16) {
                    if (LevelDetails.TotalLevelRetry == 0) {
                        if (PlayerPrefs.GetInt("Power_11_Status", 0) == 0) {
                            ShowBoostHelpNo = 11;
                        }
                    }
                }
            }
            PlayerPrefs.SetInt("Power_11_Status", 1);
        }
        if (UserProfile.CurrentLevel >= 25) {
            if (UserProfile.CurrentLevel == 25) {
                if (UserProfile.LastUnlokedLevel == 25) {
                    if (LevelDetails.TotalLevelRetry == 0) {
                        if (PlayerPrefs.GetInt("Power_12_Status", 0) == 0) {
                            ShowBoostHelpNo = 12;
                        }
                    }
                }
            }
            PlayerPrefs.SetInt("Power_12_Status", 1);
        }

        // Existing entries get fresh counts and lock state and lose any pick or free-power values
        // from an earlier opening; unknown ids are appended with their extra fields zeroed.
        for (int i = 7; i <= 12; i++) {
            PowerData Data = UserProfile.instance.GetPowerDetails(i);
            // A status of 0 means locked; this method never sets the flags for 8 and 10.
            bool LockStatus = PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 0 ? true : false;
            if (Data != null) {
                int index = powerDetails.FindIndex(o => (o.power_id == Data._powerId));
                if (index != -1) {
                    powerDetails[index].power_count = Data._powerCount;
                    powerDetails[index].isLocked = LockStatus;
                    powerDetails[index].isUsed = false;
                    powerDetails[index].GetFreePowerCount = 0;
                    powerDetails[index].isGetFreePower = false;
                } else {
                    powerDetails.Add(new PowerDetails(i, Data._powerCount, LockStatus,0,false,0,false,0));
                }
            }
        }

        // Only the four cards 11, 9, 12 and 7 are drawn and activated here; cards 8 and 10 are
        // left as they are.
        List<int> temp = new List<int>();
        temp.Add(11);
        temp.Add(9);
        temp.Add(12);
        temp.Add(7);

        for (int i = 0; i < temp.Count; i++) {
            SetPowerData(temp[i]);
            Transform t = powerContainer.Find("power-" + temp[i]);
            t.gameObject.SetActive(true);
        }
        temp.Clear();
        temp = null;

        // The hint runs only if the chosen power is unpicked and in stock. Input is then disabled
        // for 3 s, which covers the two 1.5 s waits in onShowBoostHelp; otherwise input comes back
        // and the hint id is cleared, so the checks below see 0.
        if (ShowBoostHelpNo > 0 && !powerDetails.Find(o => (o.power_id == ShowBoostHelpNo)).isUsed && powerDetails.Find(o => (o.power_id == ShowBoostHelpNo)).power_count > 0) {
            InputController.Instance.DisableInputForDelay(3);
            StartCoroutine(onShowBoostHelp(ShowBoostHelpNo, 1.5f));

        }
        else {
            InputController.Instance.EnableInput();
            ShowBoostHelpNo = 0;
        }
        // The video button needs no hint, a level above the saved AdLastUnlockedLevel (12 when
        // unset), the player on the furthest unlocked level, and a ready ad. Showing it grows the
        // panel from 730 to 820 high and moves the close button from y 275 to 320 and the bottom
        // panel from 35 to 130.
        if (ShowBoostHelpNo == 0 && UserProfile.CurrentLevel > PlayerPrefs.GetInt("AdLastUnlockedLevel", 12) && UserProfile.LastUnlokedLevel == UserProfile.CurrentLevel && AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.BoostScreen, AdMobController.AdType.Video)) {
            Maincontent.transform.Find("MainContent").GetComponent<RectTransform>().sizeDelta = new Vector2(630, 820);
            Maincontent.transform.Find("MainContent/btn-close").GetComponent<RectTransform>().anchoredPosition = new Vector2(285, 320);
            Maincontent.transform.Find("MainContent/power-panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -415);
            Maincontent.transform.Find("MainContent/Bottom-Panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 130);
            Maincontent.transform.Find("MainContent/Bottom-Panel/btn-watchVideo").gameObject.SetActive(true);
            Maincontent.transform.Find("MainContent").gameObject.AddComponent<WatchButtonOrientation>();
        }
        else {
            Maincontent.transform.Find("MainContent").GetComponent<RectTransform>().sizeDelta = new Vector2(630, 730);
            Maincontent.transform.Find("MainContent/btn-close").GetComponent<RectTransform>().anchoredPosition = new Vector2(285, 275);
            Maincontent.transform.Find("MainContent/power-panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -415f);
            Maincontent.transform.Find("MainContent/Bottom-Panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 35);
            Maincontent.transform.Find("MainContent/Bottom-Panel/btn-watchVideo").gameObject.SetActive(false);
        }

        PlayerPrefs.SetInt("isReplayButtonPress", 0);
        PlayerPrefs.SetInt("isReplayButtonLevel", 0);
    }

    /// <summary>
    /// Refreshes counts and lock state without touching isUsed, so current picks survive, and
    /// redraws only unlocked cards; unlike GetPowerData it does not recompute the unlock flags.
    /// </summary>
    public void UpdatePowerData() {
        for (int i = 7; i <= 12; i++) {
            PowerData Data = UserProfile.instance.GetPowerDetails(i);
            bool LockStatus = PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 0 ? true : false;
            if (Data != null) {
                int index = powerDetails.FindIndex(o => (o.power_id == Data._powerId));
                if (index != -1) {
                    powerDetails[index].power_count = Data._powerCount;
                    powerDetails[index].isLocked = LockStatus;
                }
                else {
                    powerDetails.Add(new PowerDetails(i, Data._powerCount, LockStatus,0,false,0,false,0));
                }
                if (!LockStatus) {
                    SetPowerData(i);
                }
            }
        }
    }

    /// <summary>
    /// Draws one card. A picked card shows only the checkmark, an unpicked card with stock shows
    /// the count button and its number, and an unpicked card with none shows the add button. A
    /// locked entry shows the lock image with its unlock level and turns off the card's particle.
    /// </summary>
    public void SetPowerData(int powerNumber) {
        Transform t = powerContainer.Find("power-" + powerNumber);
        PowerDetails data = powerDetails.Find(o => (o.power_id == powerNumber));
        if (data != null && !data.isLocked) {
            // Picking the hinted power while help is up hides the help overlay.
            if (ShowBoostHelpNo > 0) {
                if (data.isUsed) {
                    onHideBoostHelp();
                }
            }

            t.Find("img-locked").gameObject.SetActive(false);
            t.Find("checkmark").gameObject.SetActive(data.isUsed);
            t.Find("add-button").gameObject.SetActive(data.isUsed ? false : data.power_count > 0 ? false : true);
            t.Find("count-button").gameObject.SetActive(data.isUsed ? false : data.power_count > 0 ? true : false);
            t.Find("count-button/txt-count").GetComponent<Text>().text = data.power_count.ToString();
        }
        else {
            t.Find("checkmark").gameObject.SetActive(false);
            t.Find("add-button").gameObject.SetActive(false);
            t.Find("count-button").gameObject.SetActive(false);
            t.Find("img-locked").gameObject.SetActive(true);
            t.Find("img-locked/txt-levelNo").gameObject.GetComponent<Text>().text = data.UnlockLevelNo + "";
            t.Find("particle_power").gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Dims the play button to half alpha, waits delaytime, and opens the PowerUnlock screen for
    /// the power. After a second wait it parents a new hand hint under that card at local z -2,
    /// gives the hand's first child to BoostHandHide as its particle container, and starts the hand
    /// animation on that card.
    /// </summary>
    private IEnumerator onShowBoostHelp(int powerNumber, float delaytime = 1) {
        PlayButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
        PlayButton.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 0.5f);

        yield return new WaitForSeconds(delaytime);

        GameObject powerpurchase = StackManager.Instance.SpawnUIScreen("PowerUnlock", false, 0.5f, true);
        if (powerpurchase != null) {
            powerpurchase.GetComponent<PowerPurchase>().Power_Id = powerNumber;
        }


        yield return new WaitForSeconds(delaytime);
        // handParent stays non-null until the hinted card is tapped or the screen disables, and
        // until then OnPlayButtonPressed will not start the level.
        handParent = Instantiate(PrefabhandParent);
        handParent.SetActive(true);
        handParent.name = "handParentTapHint";
        handParent.transform.SetParent(powerContainer.Find("power-" + powerNumber));
        handParent.transform.localPosition = new Vector3(0, 0, -2);
        powerContainer.GetComponent<BoostHandHide>().ParticleContainer = handParent.transform.GetChild(0).transform;

        if (handParentAnim.instance != null) {
            handParentAnim.instance.StartCoroutine("HandAnim", powerContainer.Find("power-" + powerNumber));
        }
    }

    /// <summary>
    /// Turns off the card row's horizontal layout, which OnEnable turns back on, then returns
    /// Handparent to the help box and hides blackbg when those references are set.
    /// </summary>
    private void onHideBoostHelp() {
        powerContainer.GetComponent<HorizontalLayoutGroup>().enabled = false;
        if (Handparent != null) {
            Handparent.SetParent(blackbg.Find("BoostHelpBox").transform);
        }
        if (blackbg != null) {
            blackbg.gameObject.SetActive(false);
        }
    }

    void CallInternetPopup() {
        InputController.Instance.EnableInput();
        StackManager.Instance.ShowMessage("txt_error", "msg_internet");
    }

    public void OnPowerClick(int powerNumber) {
        if (powerNumber == 1111111) {
            return;
        }
        if (!InputController.canInput) {
            return;
        }
        PowerDetails data = powerDetails.Find(o => (o.power_id == powerNumber));
        if (data == null || data.isLocked || data.isLocked) {
            return;
        }

        Transform t = powerContainer.Find("power-" + powerNumber);
        if (data.power_count > 0) {
            // This check passes in every case but one: the hinted power while it is already
            // picked, so during the hint the player cannot unpick it.
            if (ShowBoostHelpNo == 0 || ShowBoostHelpNo != data.power_id || (ShowBoostHelpNo == data.power_id && !data.isUsed)) {
                if (!data.isUsed) {
                    // Turning the particle off and then on restarts its effect on each pick.
                    t.Find("particle_power").gameObject.SetActive(false);
                    t.Find("particle_power").gameObject.SetActive(true);
                    UIAudioController.Instance.PlayButtonTapSound();
                }
                else {
                    UIAudioController.Instance.PlayButtonTapSound();
                }

                // Tapping the card under the hand removes the hint, clears handParent so play is
                // allowed again, and restores the play button's full opacity.
                if (handParentAnim.instance != null && handParent != null && ("power-" + powerNumber) == handParent.transform.parent.name) {
                    handParentAnim.instance.StartCoroutine("RemoveHandAnim", 0f);
                    handParent = null;
                    PlayButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    PlayButton.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
                }
                // Only the flag changes here and the stock is not reduced; the picked entries
                // travel with powerDetails into the game when play starts.
                data.isUsed = !data.isUsed;
                SetPowerData(data.power_id); 

            }

        }
        else {
            UIAudioController.Instance.PlayButtonTapSound();
            // With no stock, the purchase screen is told which power to offer, and an analytics
            // event that names the power is logged for ids 7, 9, 11 and 12.
            GameObject powerpurchase = StackManager.Instance.SpawnUIScreen("PowerPurchase", false, 0.5f, true);
            if (powerpurchase != null) {
                powerpurchase.GetComponent<PowerPurchase>().Power_Id = powerNumber;
                if (powerNumber == 7) {
                        FlurryController.Instance.LogFlurryScreen("Boost_Power_Purchase_Rainbow", false, true, $"Flurry;GoogleAnalytics;Firebase");
                }
                else if (powerNumber == 9) {
                        FlurryController.Instance.LogFlurryScreen("Boost_Power_Purchase_Bomb", false, true, $"Flurry;GoogleAnalytics;Firebase");
                }
                else if (powerNumber == 11) {
                        FlurryController.Instance.LogFlurryScreen("Boost_Power_Purchase_OnFire", false, true, $"Flurry;GoogleAnalytics;Firebase");
                }
                else if (powerNumber == 12) {
                        FlurryController.Instance.LogFlurryScreen("Boost_Power_Purchase_ExtraMove", false, true, $"Flurry;GoogleAnalytics;Firebase");
                }
            }
        }
    }

    /// <summary>
    /// Starts the current level through the same coroutine as the play button, including the
    /// storyboard check.
    /// </summary>
    public void WatchVideo_StartGame() {
        StartCoroutine("StartGame", UserProfile.CurrentLevel);
    }

    /// <summary>
    /// Blocks input for 0.5 s and runs WatchVideoTap after the same 0.5 s delay.
    /// </summary>
    public void onWatchVideoTap(Button clickedButton) {
        if (!InputController.canInput) {
            return;
        }
        InputController.Instance.DisableInputForDelay(.5f);

        UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Pink_button_type_1, true);
        Invoke("WatchVideoTap", .5f);
    }

    /// <summary>
    /// Builds a weighted pool from unlocked powers only, where a status of 1 adds the id: 7 four
    /// times, 9 thirteen times, 11 twice and 12 once. With all four unlocked the pool holds 20
    /// entries, so power 9 is drawn 13 times in 20; an empty pool returns 7.
    /// </summary>
    int WatchPowerIdReturn() {
        List<int> PowerIdList = new List<int>();
        for (int i = 7; i <= 12; i++) {
            if (i != 8 && i != 10) {
                bool LockStatus = PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 1 ? true : false;
                if (LockStatus) {
                    if (i == 7) {
                        for (int j = 0; j < 4; j++) {
                            PowerIdList.Add(7);
                        }
                    }
                    else if (i == 9) {
                        for (int j = 0; j < 13; j++) {
                            PowerIdList.Add(9);
                        }
                    }
                    else if (i == 11) {
                        for (int j = 0; j < 2; j++) {
                            PowerIdList.Add(11);
                        }
                    }
                    else if (i == 12) {
                        for (int j = 0; j < 1; j++) {
                            PowerIdList.Add(12);
                        }
                    }
                }
            }
        }
        if (PowerIdList.Count > 0) {
            // Unity's integer Random.Range excludes the upper bound, so every index from 0 to
            // Count-1 can be drawn.
            return PowerIdList[Random.Range(0, PowerIdList.Count)];
        }
        return 7;
    }

    /// <summary>
    /// With internet available, it fixes the power to offer on first use, opens the boost video
    /// screen in its offer mode, and shifts the panel now that the video button is hidden.
    /// </summary>
    private void WatchVideoTap() {
        if (UserProfile.instance.isInternetAvailable()) {
            if (Power_Id_Watch == 0) {
                Power_Id_Watch = WatchPowerIdReturn();
            }
            GameObject powerpurchase = StackManager.Instance.SpawnUIScreen("WatchVideo_Boost", false, true);
            powerpurchase.GetComponent<BoostScreen_WatchVideo>().ObjBoostScreen = this.transform;
            powerpurchase.GetComponent<BoostScreen_WatchVideo>().Power_Id = Power_Id_Watch;
            powerpurchase.GetComponent<BoostScreen_WatchVideo>().isWatchVideoScreen = true;

            FlurryController.Instance.LogFlurryScreen("3_Click_Watch_Ad_From_Boost_Screen", true, false, $"Flurry;GoogleAnalytics;Firebase");

                // These positions differ from both layouts in GetPowerData: the card row drops to
                // -430 and the bottom panel sits at 70 once the button is gone.
                Maincontent.transform.Find("MainContent/power-panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -430f);
                Maincontent.transform.Find("MainContent/Bottom-Panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 70);
                Maincontent.transform.Find("MainContent/Bottom-Panel/btn-watchVideo").gameObject.SetActive(false);
         
        } else {
            StackManager.Instance.ShowMessage("txt_error", "msg_internet");
        }
    }

    /// <summary>
    /// Records the completed view and reopens the boost video screen in its reward mode for the
    /// stored power, then clears Power_Id_Watch so the next video draws a new power. It runs for a
    /// completion from either ad source while this screen is enabled.
    /// </summary>
    public void SupersonicAds_OnAdVideoCompleted() {
        DataBaseManager.Instance.UpdateAdViewData(DataBaseManager.AdResponse.Completed, AdMobController.AdPlacement.BoostScreen);
        GameObject powerpurchase = StackManager.Instance.SpawnUIScreen("WatchVideo_Boost", false, true);
        powerpurchase.GetComponent<BoostScreen_WatchVideo>().ObjBoostScreen = this.transform;
        powerpurchase.GetComponent<BoostScreen_WatchVideo>().Power_Id = Power_Id_Watch;
        powerpurchase.GetComponent<BoostScreen_WatchVideo>().isWatchVideoScreen = false;

        Power_Id_Watch = 0;
    }

    /// <summary>
    /// Only the failed view is recorded; the stored power is kept for the next attempt.
    /// </summary>
    void SupersonicAds_OnAdVideoFailed() {
        DataBaseManager.Instance.UpdateAdViewData(DataBaseManager.AdResponse.Failed, AdMobController.AdPlacement.BoostScreen);
    }

    public void SetPosition() { }

    /// <summary>
    /// Fills the level title, passing the current level number as the value for the ### placeholder
    /// of the txt_level string.
    /// </summary>
    void SetTitleText() {
        levelTitle.setFormattedTextWithID("txt_level", new TextFormation("###", UserProfile.CurrentLevel.ToString()));
    }

    public void HandleOnOrientationChangedLevelComplete(ScreenOrientation obj) {

    }

    /// <summary>
    /// Shows up to three active stars for the current level. A level other than the furthest
    /// unlocked one shows at least one star, so a stored 0 displays as 1; the furthest level shows
    /// its stored count, and a level not in the list shows none.
    /// </summary>
    void displayStars() {
        int index = UserProfile.LevelDetails.FindIndex(o => (o.LevelNo == UserProfile.CurrentLevel));
        int starCount = 0;
        if (index != -1) {
            starCount = UserProfile.LevelDetails[index].LevelStar;
            starCount = UserProfile.LevelDetails[index].LevelNo != UserProfile.LastUnlokedLevel ? starCount == 0 ? 1 : starCount : starCount;
        }
        Transform starContainer = transform.Find("BoostScreen-Content/MainContent/Stars-Content/Stars-Back");
        starContainer.parent.gameObject.SetActive(true);
        for (int i = 1; i <= 3; i++) {
            starContainer.Find("star-" + i + "/star-active").localScale = starCount >= i ? Vector3.one : Vector3.zero;
        }
    }

    /// <summary>
    /// Undoes what the opening set up so the next OnEnable starts clean: the hint, the boost
    /// background, the particles, the objective slots and the ad handlers.
    /// </summary>
    void OnDisable() {
        if (Maincontent.transform.Find("MainContent").transform.GetComponent<WatchButtonOrientation>()) {
            Destroy(Maincontent.transform.Find("MainContent").transform.GetComponent<WatchButtonOrientation>());
        }
        if (GameUIController.Instance != null && GameUIController.Instance.BoostBG != null && GameUIController.Instance.BoostBG.gameObject.activeSelf) {
            GameUIController.Instance.DisableBlackScreenForboostScreen();
        }

        // Destroying the hand object also lets the play button work again on the next opening.
        if (handParent != null) {
            Destroy(handParent);
            handParent = null;
        }
        PlayButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        PlayButton.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
        PlayerPrefs.SetString("PowerPurchasePowerId", string.Empty);
        if (Handparent != null) {
            Handparent.SetParent(blackbg.Find("BoostHelpBox"));
            Handparent = null;
        }
        // ShowBoostHelpNo is cleared here rather than in GetPowerData, which only ever assigns it,
        // so a hint from one opening cannot carry into the next.
        ShowBoostHelpNo = 0;
        onHideBoostHelp();
        ObjectiveRootContainer.gameObject.SetActive(true);
        ObjectiveRootContainer.Find("ObjectiveContent").gameObject.SetActive(true);
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;
        powerContainer.Find("power-7/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-8/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-9/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-10/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-11/particle_power").gameObject.SetActive(false);
        powerContainer.Find("power-12/particle_power").gameObject.SetActive(false);
        // OnEnable creates new instances before ReadLevelObjective runs, so these null fields are
        // not read in between.
        orderNo = null;
        objectives = null;
        // Slots other than ObjectiveContent are renamed objective-1, objective-2 and so on in
        // child order, with their tweens stopped, their status icons hidden and their images reset
        // to 65 by 65 at the origin.
        int j = 1;
        foreach (Transform t in ObjectiveRootContainer) {
            if (t.name != "ObjectiveContent") {
                iTween.Stop(t.gameObject, true);
                t.gameObject.SetActive(false);
                t.name = "objective-" + j;
                t.Find("txt-Count").gameObject.SetActive(true);
                t.Find("img-status").gameObject.SetActive(false);
                t.Find("img-objective").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                t.Find("img-objective").GetComponent<RectTransform>().sizeDelta = new Vector2(65, 65);
                j += 1;
            }
        }
        Maincontent.SetActive(false);

        SupersonicAds.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        SupersonicAds.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
    }

    /// <summary>
    /// Play is refused while the tap hint exists, so on a hint level the hinted power must be
    /// picked first.
    /// </summary>
    public void OnPlayButtonPressed(Button clickedButton) {
        if (!InputController.canInput || handParent!=null) {
            return;
        }
        InputController.Instance.DisableInputForDelay(.5f);
        UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
        StartCoroutine("StartGame", UserProfile.CurrentLevel);
    }

    public void OnCloseButtonPressed(Transform clickedButton) {
        if (!InputController.canInput) {
            return;
        }
        InputController.Instance.DisableInputForDelay(.5f);
        UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
        OnClose();
    }

    void OnClose() {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Always returns true after removing the orientation helper, hiding the hard-level particle
    /// and closing the Facebook panel; StartGame also calls it directly before leaving.
    /// </summary>
    public bool OnBackButton() {
        if (Maincontent.transform.Find("MainContent").transform.GetComponent<WatchButtonOrientation>()) {
            Destroy(Maincontent.transform.Find("MainContent").transform.GetComponent<WatchButtonOrientation>());
        }
        GetComponent<ResetHardLevelDesign>().txtHardParticle.SetActive(false);
        transform.Find("BoostScreen-Content/FacebookContainer").GetComponent<FacebookPanel>().ExitFacebookPanel();
        return true;
    }

    /// <summary>
    /// If a storyboard is due, it is spawned instead and this coroutine ends. Otherwise the screen
    /// is despawned, and after 0.8 s with an active episode screen or 0.4 s without one, the
    /// gameplay screen is spawned and its components are attached.
    /// </summary>
    private IEnumerator StartGame(int level) {
        if (DisplayStoryBoard(level)) {
            yield break;
        } else {
            ExtentionMenthods.OnWindowDepawned(gameObject);
            OnBackButton();
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeSelf) {
                yield return new WaitForSeconds(0.8f);
            } else {
                yield return new WaitForSeconds(0.4f);
            }
            StackManager.Instance.SpawnUIScreen("GamePlay", true, 1.5f, true);
            PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);

            // GameProcess must be added before its powerDetails is filled, and it receives the
            // entries together with their isUsed picks; GamePlay, LevelReader and MatchIndicator
            // follow in that order.
            GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
            GamePlayScreen.AddComponent<GameProcess>();
            GamePlayScreen.GetComponent<GameProcess>().powerDetails.AddRange(powerDetails);

            GamePlayScreen.AddComponent<GamePlay>();
            GamePlayScreen.AddComponent<LevelReader>();
            GamePlayScreen.AddComponent<MatchIndicator>();

            // A life is taken only after gameplay is set up; AfterStoryBoard takes it first
            // instead.
            LifeController.Instance.ReduceLife(1);
            StackManager.Instance.DisableEpisodeScreen();
        }

    }

    /// <summary>
    /// Marks a storyboard as seen once the furthest level is past its trigger, then starts the
    /// first one still due. Triggers are level 31 for board 4, 61 for 5, 101 for 2 and 161 for 3.
    /// Replaying 31 with level 40 unlocked sets the board-4 flag and returns false; playing 31 as
    /// the furthest level with the flag unset spawns board 4 and returns true.
    /// </summary>
    bool DisplayStoryBoard(int LevelNo) {
        if (UserProfile.LastUnlokedLevel > 31) {
            PlayerPrefs.SetInt("storyBoard4_display", 1);
        }
        if (UserProfile.LastUnlokedLevel > 61) {
            PlayerPrefs.SetInt("storyBoard5_display", 1);
        }
        if (UserProfile.LastUnlokedLevel > 101) {
            PlayerPrefs.SetInt("storyBoard2_display", 1);
        }
        if (UserProfile.LastUnlokedLevel > 161) {
            PlayerPrefs.SetInt("storyBoard3_display", 1);
        }

        if (LevelNo == 31 && PlayerPrefs.GetInt("storyBoard4_display", 0) == 0) {
            StartCoroutine("SpawnStoryBorad", 4);
            return true;
        }
        if (LevelNo == 61 && PlayerPrefs.GetInt("storyBoard5_display", 0) == 0) {
            StartCoroutine("SpawnStoryBorad", 5);
            return true;
        }
        if (LevelNo == 101 && PlayerPrefs.GetInt("storyBoard2_display", 0) == 0) {
            StartCoroutine("SpawnStoryBorad", 2);
            return true;
        }
        if (LevelNo == 161 && PlayerPrefs.GetInt("storyBoard3_display", 0) == 0) {
            StartCoroutine("SpawnStoryBorad", 3);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Blocks input for 1 s, waits 0.5 s, then passes the level, the current powerDetails list and
    /// the board id to the spawned storyboard.
    /// </summary>
    public IEnumerator SpawnStoryBorad(int storyBordId) {
        InputController.Instance.DisableInputForDelay(1f);
        yield return new WaitForSeconds(0.5f);
        GameObject storyboard = StackManager.Instance.SpawnUIScreen("StoryBoard" + storyBordId, false, false);
        storyboard.GetComponent<StoryBoard>().levelToPlay = UserProfile.CurrentLevel;
        storyboard.GetComponent<StoryBoard>().powerDetails = powerDetails;
        storyboard.GetComponent<StoryBoard>().StoryBoardId = storyBordId;
    }
    /// <summary>
    /// Repeats the gameplay setup from StartGame without its wait or the OnBackButton call, and
    /// takes the life before spawning gameplay.
    /// </summary>
    public void AfterStoryBoard(int Level) {
        LifeController.Instance.ReduceLife(1);
        ExtentionMenthods.OnWindowDepawned(gameObject);
        StackManager.Instance.SpawnUIScreen("GamePlay", true, 1.5f, true);
        PlayerPrefs.SetInt("FirstLaunchLevelPlay", 2);

        GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
        GamePlayScreen.AddComponent<GameProcess>();
        GamePlayScreen.GetComponent<GameProcess>().powerDetails.AddRange(powerDetails);
        GamePlayScreen.AddComponent<GamePlay>();
        GamePlayScreen.AddComponent<LevelReader>();
        GamePlayScreen.AddComponent<MatchIndicator>();
        StackManager.Instance.DisableEpisodeScreen();
    }

    /// <summary>
    /// Runs from the delayed Invoke in OnEnable. It shows the content, schedules the title 0.1 s
    /// later, lays out the objectives and stars, and loads the power cards last; GetPowerData is
    /// where input is turned back on.
    /// </summary>
    void ReadLevelObjective() {
        Maincontent.SetActive(true);
        Invoke("SetTitleText", 0.1f);
        displayObjectives();
        displayStars();
        FlurryController.Instance.LogFlurryScreen("Boost_Screen", false, true, $"Flurry;GoogleAnalytics;Firebase");
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;
        GetPowerData();
    }

    /// <summary>
    /// Loads the level XML and picks one objective panel. It expects the Objectives list to hold at
    /// least three entries, since indexes 1 and 2 are read without a length check.
    /// </summary>
    void displayObjectives() {
        bool IsAlternateLevelLoaded = false;

        LevelData LevelDetails = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
        int TotalUserRetryOnThisLevel = 0;

        // The alternate flag is computed only for levels with no score, from EasyLevelRetry. The
        // episode number is the level divided by the levels per episode, rounded up; with 30
        // levels per episode, level 45 gives ceil(1.5) = 2.
        if (LevelDetails != null && LevelDetails.LevelScore == 0) {
            TotalUserRetryOnThisLevel = LevelDetails.EasyLevelRetry;
            if (TotalUserRetryOnThisLevel > 0) {
                int EpisodeNo = Mathf.CeilToInt(float.Parse(Constants.LevelNo) / UserProfile.EpisodeTotalLevels);
                // Episode 1 sets the flag on every 3rd retry (3, 6, 9 and on) and episode 2 on
                // every 4th. Episode 3 sets it on retries 15, 27 and 37, then on every 10th after
                // 37 (47, 57 and on); later episodes never set it.
                if (EpisodeNo == 1) {
                    if (TotalUserRetryOnThisLevel % 3 == 0) {
                        IsAlternateLevelLoaded = true;
                    }
                } else if (EpisodeNo == 2) {
                    if ((TotalUserRetryOnThisLevel % 4) == 0) {
                        IsAlternateLevelLoaded = true;
                    }
                } else if (EpisodeNo == 3) {
                    if (TotalUserRetryOnThisLevel == 15 || TotalUserRetryOnThisLevel == 27 || TotalUserRetryOnThisLevel == 37) {
                        IsAlternateLevelLoaded = true;
                    } else if (TotalUserRetryOnThisLevel > 37) {
                        if ((TotalUserRetryOnThisLevel - 37) % 10 == 0) {
                            IsAlternateLevelLoaded = true;
                        }
                    }
                }

            }
        }

        xDoc = GetLevelXML(IsAlternateLevelLoaded);

        // Each comma-separated entry must parse as a bool, as in true,false,true, or the parse
        // throws.
        objectives = xDoc.Root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();
        if (objectives[2]) {
            // Orders are read only when objective 2 is on; otherwise orderNo stays as the empty
            // list that OnEnable created.
            orderNo = xDoc.Root.Element("Orders").Element("No").Value.Split(',').Select(int.Parse).ToArray().ToList();
        }
        // Later matching checks replace earlier ones because each visiableGameMode call hides the
        // others. The resulting precedence is objective 4, then 8, then 5, then orders, then 3,
        // then 1.
        if (objectives[1])
        {
            visiableGameMode(9);
        }
        if (objectives.Length > 3 && objectives[3])
        {
            visiableGameMode(10);
        }
        if (objectives[2])
        {
            if (orderNo.Count > 0) {
                // Only the first order id matters. 30 gives mode 12; 42 or 54 give mode 11, with
                // the rock-candy flag set to 1 only for 54; 43, 44, 52, 53 and 55 give 1, 2, 3, 13
                // and 15; anything else gives 0.
                if (orderNo[0] == 30)
                {
                    visiableGameMode(12);
                } else if (orderNo[0] == 42 || orderNo[0] == 54)
                  {
                    PlayerPrefs.SetInt("Objective_rockCanday", 0);
                    if (orderNo[0] == 54) {
                        PlayerPrefs.SetInt("Objective_rockCanday", 1);
                    }
                    visiableGameMode(11);
                } else if (orderNo[0] == 43)
                  {
                    visiableGameMode(1);
                } else if (orderNo[0] == 44)
                  {
                    visiableGameMode(2);
                } else if (orderNo[0] == 52)
                  {
                    visiableGameMode(3);
                } else if (orderNo[0] == 53)
                  {
                    visiableGameMode(13);
                } else if (orderNo[0] == 55)
                  {
                    visiableGameMode(15);
                } else {
                    visiableGameMode(0);
                }
            } else {
                visiableGameMode(0);
            }
        }
        if (objectives.Length > 5 && objectives[5])
        {
            visiableGameMode(4);
        }
        if (objectives.Length > 8 && objectives[8])
        {
            // The first boss health element found in the XML picks mode 5, 6 or 7 and records 1, 2
            // or 3; if none is present, no panel is chosen for this objective.
            if ((xDoc.Root.Element("boss1HealthCount") != null)) {
                PlayerPrefs.SetInt("LoadingHintBoostBoss", 1);
                visiableGameMode(5);
            } else if ((xDoc.Root.Element("boss2HealthCount") != null)) {
                PlayerPrefs.SetInt("LoadingHintBoostBoss", 2);
                visiableGameMode(6);
            } else if ((xDoc.Root.Element("boss3HealthCount") != null)) {
                PlayerPrefs.SetInt("LoadingHintBoostBoss", 3);
                visiableGameMode(7);
            }
        }
        if (objectives.Length > 4 && objectives[4])
        {
            visiableGameMode(8);
        }
    }
    /// <summary>
    /// Creator builds read Level-&lt;n&gt;.xml from persistentDataPath, runtime episodes go through
    /// the profile lookup, and all other cases parse the bundled Resources text. The Resources path
    /// relies on the loaded TextAsset's ToString returning its text.
    /// </summary>
    XDocument GetLevelXML(bool loadAlternate = false) {
        XDocument xmlDoc = null;
        if (GamePlayUI.withCreator) {
            xmlDoc = XDocument.Load((Application.persistentDataPath + "/Level-" + UserProfile.CurrentLevel + ".xml").ToString());
        } else {
            if (UserProfile.isRuntimeEpisode) {
                xmlDoc = UserProfile.instance.CheckIfLevelExists("Level-" + UserProfile.CurrentLevel, XMLParser.PersistantDirectory.Episodelevels.ToString());
            } else {
                xmlDoc = XDocument.Parse(Resources.Load("Xmls/Levels/Level-" + UserProfile.CurrentLevel).ToString());
            }
        }
        return xmlDoc;
    }

    /// <summary>
    /// Maps an order index to its objective sprite: 0 to 6 are the plain candies, 7 to 16 the
    /// combination icons, and the rest named items. Indexes 35 to 38 and above 41 match no branch
    /// and leave the sprite unchanged.
    /// </summary>
    void setOrderSprite(Transform t, int i) {
        if (i == 0) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_1");
        } else if (i == 1) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_2");
        } else if (i == 2) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_3");
        } else if (i == 3) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_4");
        } else if (i == 4) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_5");
        } else if (i == 5) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_6");
        } else if (i == 6) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_7");
        } else if (i == 7) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Stripe-+-Stripe");
        } else if (i == 8) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Stripe-+-Blast");
        } else if (i == 9) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Stripe-+-Rainbow");
        } else if (i == 10) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Stripe-+-Special");
        } else if (i == 11) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Blast-+-Blast");
        } else if (i == 12) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Blast-+-Rainbow");
        } else if (i == 13) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Blast-+-Special");
        } else if (i == 14) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Rainbow-+-Rainbow");
        } else if (i == 15) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Rainbow-+-Special");
        } else if (i == 16) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Special-+-Special");
        } else if (i == 17) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objArrow");
        } else if (i == 18) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objGranade");
        } else if (i == 19) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "butterfly");
        } else if (i == 20) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objSurprisePower");
        } else if (i == 21) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Licorice");
        } else if (i == 22) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objHoneyComb");
        } else if (i == 23) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objKey");
        } else if (i == 24) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objLock");
        } else if (i == 25) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "SpecialCandy");
        } else if (i == 26) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "bugPositive");
        } else if (i == 27) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "bugNagative");
        } else if (i == 28) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "eggPositive");
        } else if (i == 29) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "eggNegative");
        } else if (i == 30) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objObjectB");
        } else if (i == 31) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objObjectA");
        } else if (i == 32) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_1_Cherry");
        } else if (i == 33) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objRinggg");
            // Only this icon, 40 and 41 change size; 40 is set to 173 by 114 instead of its native
            // size.
            t.GetComponent<Image>().SetNativeSize();
        } else if (i == 34) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "objSixLayer");
        } else if (i == 39) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "party-pack");
        } else if (i == 40) {
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "special-object");
            t.GetComponent<RectTransform>().sizeDelta = new Vector2(173, 114);
        } else if (i == 41) {
            // Both cone values drop their first two characters before parsing, so a value written
            // as xx3 reads as 3; the sprite name joins row and variation, so row 2 with variation
            // 1 gives Delicious2_1.
            int row = int.Parse(xDoc.Root.Element("coneSizeRow").Value.Substring(2));
            int variation = int.Parse(xDoc.Root.Element("coneVariationId").Value.Substring(2));
            t.GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Delicious" + row + "_" + variation);
            t.GetComponent<Image>().SetNativeSize();
        }
    }
}
