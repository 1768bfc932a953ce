/*
 * Runs the out-of-moves rescue popup. On enable it stops the gameplay music, subscribes to the
 * gold and rewarded-video events, and reads the gameplay objective panel to pick the regular or
 * the "so close" layout; Start then applies that layout and the gem price. A character is flown
 * onto the popup: the level's fairy or rabbit, the cat or caramel header figure, or a spawned
 * Fairy_rescue on boss levels. Its original parent, position, sorting and scale are kept in
 * GamePlayUI.Rescuedetails so ResetFairyPosition can send it back. Paying goes
 * OnPlayOnButtonPress, an optional server check, CheckForGoldValue, ResetFairyPosition(false),
 * OnPlay, RescueComplete; a finished video goes ResetFairyPosition(true), OnPlay, WatchAdPlay.
 * lastRequestStage and two Invoke timeouts make late server replies harmless and refund deducted
 * gems on failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using LannoLin.Controllers;

public class RescueScreen : MonoBehaviour {

    /// <summary>
    /// Anchor for where the rescued character lands; its world position is copied into
    /// regularObjectposition in Awake and again in OnEnable.
    /// </summary>
    public GameObject RegularCharacterObject;
    public GameObject SoCloseCharacterObject;
    public GameObject RegularTextObject;
    /// <summary>
    /// Start shows RegularTextObject when isRegularObject is true and this one otherwise; this
    /// object's parent also holds the Objectives-Content and SoCloseObjBack children that
    /// Fill_SoCloseData fills.
    /// </summary>
    public GameObject SoCloseTextObject;
    /// <summary>
    /// Shows coinsToRescue once Start has added the per-level surcharge.
    /// </summary>
    public Text txtCoinValue;
    /// <summary>
    /// Played once on enable when sound is on; its length also sets the delay before
    /// PlayBackGroundSound.
    /// </summary>
    public AudioClip EnableSound;
    /// <summary>
    /// Scaled to zero over 0.3 seconds when the player closes or plays on in boss or cat mode.
    /// </summary>
    public Transform BossTextObj;
    /// <summary>
    /// Target of the fly-in animations; recaptured in OnEnable after the anchor is lifted for the
    /// "so close" layout.
    /// </summary>
    private Vector3 regularObjectposition;
    /// <summary>
    /// Prototype cloned once per active objective in Fill_SoCloseData; the clones are placed under
    /// the same parent.
    /// </summary>
    public Transform ObjectiveTemplate;
    /// <summary>
    /// Set only in StartCharacterAnimation, when the level has no character of its own and
    /// Fairy_rescue is spawned instead.
    /// </summary>
    private bool isBossMode = false;
    /// <summary>
    /// This flag and isCaramleMode are set in Awake from the level objective; either one skips the
    /// fly-in and fly-back animations and only fades the backdrop.
    /// </summary>
    private bool isCatMode = false;
    private bool isCaramleMode = false;
    /// <summary>
    /// The figure shown on the popup: found in Awake for cat and caramel levels, otherwise chosen
    /// or spawned in StartCharacterAnimation.
    /// </summary>
    private Transform CharacterToAnimate = null;

    [HideInInspector]
    public bool isRegularObject = true;
    /// <summary>
    /// Defaults to 10 and is overwritten with the boss health-bar percentage in OnEnable;
    /// Fill_SoCloseData draws the small health bar from it.
    /// </summary>
    private int BossHealth = 10;
    /// <summary>
    /// Added to the anchor's y in OnEnable when the layout is not regular; the _L value is used for
    /// LandscapeLeft and the _P value for every other orientation.
    /// </summary>
    public float heightOffset_P = 70;
    public float heightOffset_L = 70;
    private bool resetToOrigional = false;
    #region Private Vars
    //Coin values to rescue
    private int coinsToRescue = 15;
    /// <summary>
    /// Sending while the gold balance is being fetched and Updating while the deduction is pushed.
    /// Cancelled, Exception and Successful end a request, so any later reply or timeout for it does
    /// nothing.
    /// </summary>
    private DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;
    #endregion

    #region Methods

    #region Unity methods

    /// <summary>
    /// Unity runs this before OnEnable and Start, so cat or caramel mode and the anchor's first
    /// position are known before the objective check and the animation coroutine. The Find paths
    /// must exist on those levels, because the result is used without a null check.
    /// </summary>
    private void Awake()
    {
        regularObjectposition = RegularCharacterObject.transform.position;
        if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Cat)
        {
            isCatMode = true;
            CharacterToAnimate = transform.Find("Objective/Image-Header/Cat");
            if (CharacterToAnimate.GetComponent<Rescue_character>() != null)
            {
                CharacterToAnimate.GetComponent<Rescue_character>().isCatMode = true;
            }
        }
        else if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Caramel)
        {
            isCaramleMode = true;
            CharacterToAnimate = transform.Find("Objective/Image-Header/Cat_Rabbit");
            if (CharacterToAnimate.GetComponent<Rescue_character>() != null)
            {
                CharacterToAnimate.GetComponent<Rescue_character>().isCaremalMode = true;
            }
        }
    }

    /// <summary>
    /// Runs each time the popup is shown. Each handler added here is removed again in OnDisable, so
    /// a reshown popup holds one subscription per event.
    /// </summary>
    private void OnEnable()
    {
        // Resets to the base price before Start adds the surcharge, e.g. 15 + 2 * 3 = 21 when
        // RescueUseCountInLevel is 2.
        coinsToRescue = 15;
        GamePlayUI.instance.isRescueDone = false;
        // Blocks taps for the 1.5 seconds of the popup intro; the button handlers check
        // InputController.canInput.
        InputController.Instance.DisableInputForDelay(1.5f);
        GamePlayUI.instance.gameplayBG.Stop();
        if (AudioManager.isSoundEnabled)
        {
            transform.audioSource().PlayOneShot(EnableSound);
        }
        // Music starts once the enable clip would have ended; this is scheduled even when sound is
        // off, and PlayBackGroundSound checks the music setting itself.
        Invoke("PlayBackGroundSound", EnableSound.length);
        DataBaseManager.OnUserGoldDetailFetched += OnUserGoldReceived;

        // Both ad sources share one completed handler and one failed handler, so a completion from
        // either starts the same rescue.
        SupersonicAds.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        SupersonicAds.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
        GamePlayUI.instance.HasWatchedVideoInRescue = true;

        FlurryController.Instance.LogFlurryScreen("Rescue_Screen", false, true);

        //-----------

        string remaining="0";
        // Set when one of the special objective kinds below decided the layout; otherwise the
        // generic total after the loop decides.
        bool ObjectiveMatched = false;
        // Children are visited in order. The scan ends at the first inactive child, at the boss
        // entry, or at any name not listed here. Consecutive listed entries add to the running
        // remaining total, and the last one visited sets isRegularObject.
        foreach (Transform trans in GamePlayUI.instance.ObjectiveRoot)
        {
            if (!(trans.gameObject.activeSelf))
            {
                break;
            }
            if (trans.name == "img-gameobjective-44")//mole
            {
                remaining = "0";

                // Sums the goal-path blocks still listed for the current board and every later
                // one. Boards are 1-based, so with CurrentBoard 2 and TotalBoard 3 the lists at
                // indexes 1 and 2 are added.
                for (int i = GamePlayUI.instance.CurrentBoard; i <= GamePlayUI.instance.TotalBoard; i++)
                {
                    remaining = (int.Parse(remaining) + GamePlay.instance.NewGoalPathBlockList[i - 1].Count).ToString();
                }

                // More than 3 blocks left keeps the regular layout; 3 or fewer switches to "so
                // close".
                if (int.Parse(remaining) > 3)
                {
                    isRegularObject = true;
                }
                else
                {
                    isRegularObject = false;
                }
                ObjectiveMatched = true;
            }
            else if (trans.name == "ObjPrincess")
            {
                // Each kind has its own threshold: more than 1 princess, 2 ingredients, 3 sugar
                // balls or 1 bird left keeps the regular layout. For example, a count label of "2"
                // here gives remaining 2, which is regular.
                remaining = (int.Parse(remaining) + int.Parse(trans.Find("txt-Count").GetComponent<Text>().text)).ToString();
                if (int.Parse(remaining) > 1)
                {
                    isRegularObject = true;
                }
                else
                {
                    isRegularObject = false;
                }
                ObjectiveMatched = true;
            }
            else if (trans.name == "ObjIng")
            {
                remaining = (int.Parse(remaining) + int.Parse(trans.Find("txt-Count").GetComponent<Text>().text)).ToString();
                if (int.Parse(remaining) > 2)
                {
                    isRegularObject = true;
                }
                else
                {
                    isRegularObject = false;
                }
                ObjectiveMatched = true;
            }
            else if (trans.name == "img-gameobjective-54")//Sugerball
            {
                remaining = (int.Parse(remaining) + int.Parse(trans.Find("txt-Count").GetComponent<Text>().text)).ToString();
                if (int.Parse(remaining) > 3)
                {
                    isRegularObject = true;
                }
                else
                {
                    isRegularObject = false;
                }
                ObjectiveMatched = true;
            }
            else if (trans.name == "img-gameobjective-42")//Bird
            {
                remaining = (int.Parse(remaining) + int.Parse(trans.Find("txt-Count").GetComponent<Text>().text)).ToString();
                if (int.Parse(remaining) > 1)
                {
                    isRegularObject = true;
                }
                else
                {
                    isRegularObject = false;
                }
                ObjectiveMatched = true;
            }
            else if (trans.name == "img-gameobjective-55")//mold
            {
                // Counts the false entries in colorsStatus across every board cell whose candy is
                // tagged "40"; empty cells are skipped. For example, two molds with 3 false
                // entries each give 6, which is over 5 and keeps the regular layout.
                GameObject moldCandy = null;
                int countLeft = 0;
                foreach (List<BlockManager> row in GamePlay.instance._BlockList)
                {
                    foreach (BlockManager candy in row)
                    {
                        if (candy._Candy == null)
                        {
                            continue;
                        }
                        if (candy._Candy.tag == "40")
                        {                          
                            // A candy tagged "40" must have a "mold" child carrying MoldData.
                            moldCandy = candy._Candy.transform.Find("mold").gameObject;
                            MoldData data = moldCandy.GetComponent<MoldData>();
                            foreach (bool isColorAvailableInMold in data.colorsStatus)
                            {
                                if (isColorAvailableInMold == false)
                                {
                                    countLeft++;
                                }
                            }
                        }
                    }
                }

                if (countLeft > 5)
                {
                    isRegularObject = true;
                }
                else
                {
                    isRegularObject = false;
                }
                ObjectiveMatched = true;
            }
            else if (trans.name == "bossObj")//Boss1
            {
                // Reads the boss health label, so "37 %" becomes "37". TryParse stores the value
                // in BossHealth for Fill_SoCloseData, and more than 10 keeps the regular layout.
                remaining = GamePlay.instance.healthBar.transform.parent.Find("HealthBarText").gameObject.GetComponent<Text>().text;
                remaining = remaining.Replace("%", string.Empty).Trim();
                int.TryParse(remaining, out BossHealth);
                ObjectiveMatched = true;
                if (int.Parse(remaining) > 10)
                {
                    isRegularObject = true;
                }
                else
                {
                    isRegularObject = false;
                }
                // The boss entry always ends the scan, whatever follows it.
                break;
            }
            else
            {
                break;
            }
        }

        // Generic case: adds the count label of every active objective. Unlike the scan above,
        // inactive children are skipped rather than ending the loop. Counts 3 and 4 give 7, which
        // is over 5, so the layout stays regular.
        if (!ObjectiveMatched)
        {
            int objectiveCount = 0;
            foreach (Transform trans in GamePlayUI.instance.ObjectiveRoot)
            {
                if (!(trans.gameObject.activeSelf))
                {
                    continue;
                }
                objectiveCount += int.Parse(trans.Find("txt-Count").GetComponent<Text>().text);
            }
            if (objectiveCount > 5)
            {
                isRegularObject = true;
            }
            else
            {
                isRegularObject = false;
            }
        }

        // In the "so close" layout the character anchor moves up by the orientation's offset, and
        // its new world position becomes the fly-in target.
        if (!isRegularObject)
        {
            Vector2 anchorPos = RegularCharacterObject.transform.GetComponent<RectTransform>().anchoredPosition;
            if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                RegularCharacterObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchorPos.x, anchorPos.y + heightOffset_L);
            else
                RegularCharacterObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchorPos.x, anchorPos.y + heightOffset_P);
            regularObjectposition = RegularCharacterObject.transform.position;
        }
    }
    /// <summary>
    /// Logs the completed view, then sends the character back with callWatchPlay true, so the flow
    /// ends in WatchAdPlay rather than RescueComplete.
    /// </summary>
    private void SupersonicAds_OnAdVideoCompleted()
    {
        DataBaseManager.Instance.UpdateAdViewData(DataBaseManager.AdResponse.Completed, AdMobController.AdPlacement.Rescue);
        StartCoroutine("ResetFairyPosition", true);
    }

    /// <summary>
    /// If Rescuedetails still names a character, it is put back under its original parent at (10,
    /// 15, 0). The three boss fail flags are cleared and every handler added in OnEnable is
    /// removed.
    /// </summary>
    private void OnDisable()
    {
        if (GamePlayUI.instance != null)
        {
            if (GamePlayUI.instance.Rescuedetails.Obj != null)
            {
                GamePlayUI.instance.Rescuedetails.Obj.SetParent(GamePlayUI.instance.Rescuedetails.ObjectParent);
                GamePlayUI.instance.Rescuedetails.Obj.position = new Vector3(10, 15, 0);
            }
        }
        if (Boss1AnimationController.instance != null)
        {
            Boss1AnimationController.instance.Boss1LevelFailFlag = 0;
        }
        if (Boss2AnimationController.instance != null)
        {
            Boss2AnimationController.instance.Boss2LevelFailFlag = 0;
        }
        if (Boss3AnimationController.instance != null)
        {
            Boss3AnimationController.instance.Boss3LevelFailFlag = 0;
        }

        DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;
        SupersonicAds.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        SupersonicAds.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
    }

    /// <summary>
    /// Only logs the failure; the popup stays open, with the watch button already hidden by
    /// OnWatchButtonPress.
    /// </summary>
    private void SupersonicAds_OnAdVideoFailed()
    {
        DataBaseManager.Instance.UpdateAdViewData(DataBaseManager.AdResponse.Failed, AdMobController.AdPlacement.Rescue);
    }

    // Use this for initialization
    void Start() {
        // The coroutine runs up to its first yield right away, before the layout lines below.
        StartCoroutine("StartCharacterAnimation");

        // isRegularObject is final here because OnEnable always runs before Start.
        if (isRegularObject)
        {
            if(RegularTextObject != null)
            RegularTextObject.SetActive(true);
            if(SoCloseTextObject != null)
            SoCloseTextObject.SetActive(false);
        }
        else
        {
            if (SoCloseTextObject != null)
            {
                SoCloseTextObject.SetActive(true);
                SoCloseTextObject.transform.Find("Text-title").GetComponent<Canvas>().sortingOrder = 2;
            }
            if (RegularTextObject != null)
            RegularTextObject.SetActive(false);
            // Must run after SoCloseTextObject is enabled, because it reaches the panel through
            // that object's parent.
            Fill_SoCloseData();
        }
        // The surcharge is added once per Start on top of OnEnable's reset to 15.
        coinsToRescue += GamePlay.instance.RescueUseCountInLevel * 3;
        txtCoinValue.text = coinsToRescue.ToString();

        // Pauses the game only while gameplay is running; RescueComplete and WatchAdPlay clear the
        // flag again.
        if (GamePlayUI.instance != null && GamePlayUI.instance.isGamePlay)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
    }

    /// <summary>
    /// Resizes the "so close" panel for the popup variant and orientation. It then fills
    /// Objectives-Content with one clone of ObjectiveTemplate per active objective, or with the
    /// boss health bar.
    /// </summary>
    private void Fill_SoCloseData()
    {
        RectTransform bg = transform.Find("Objective").GetComponent<RectTransform>();
        RectTransform moveThanBg = bg.Find("background").GetComponent<RectTransform>();
        // Rescue-Ad variants: in LandscapeLeft the two buttons are spread to x ±250 at y 140; in
        // other orientations the panel grows to 650 high. Every other variant uses a 520-high
        // panel.
        if (transform.name.Contains("Rescue-Ad"))
        {
            if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            {
                moveThanBg.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(250, 140);
                moveThanBg.Find("btn-watchVideo").GetComponent<RectTransform>().anchoredPosition = new Vector2(-250, 140);
                moveThanBg.Find("SoCloseObjBack").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 15);
                moveThanBg.Find("Objectives-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 18);
            }
            else
            {
                bg.sizeDelta = new Vector2(bg.sizeDelta.x, 650);
                moveThanBg.sizeDelta = new Vector2(moveThanBg.sizeDelta.x, 650);
                if (bg.Find("Image-Header"))
                    bg.Find("Image-Header").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 293);
            }
        }
        else 
        {
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 520);
            moveThanBg.sizeDelta = new Vector2(moveThanBg.sizeDelta.x, 520);
            moveThanBg.Find("SoCloseObjBack").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 5);
            moveThanBg.Find("Objectives-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 8);
            if (bg.Find("Image-Header"))
                bg.Find("Image-Header").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 228);
        }
        SoCloseTextObject.transform.parent.Find("Objectives-Content").gameObject.SetActive(true);
        SoCloseTextObject.transform.parent.Find("SoCloseObjBack").gameObject.SetActive(true);
        int objiveCount = 0;
        // Inactive objectives are skipped here, and a boss entry fills the health bar and stops
        // the loop.
        foreach (Transform trans in GamePlayUI.instance.ObjectiveRoot)
        {
            if (!(trans.gameObject.activeSelf))
            {
                continue;
            }

            if (trans.name == "bossObj")
            {
                // Bar width scales BossHealth to 142 using integer division, e.g. 37 gives 5254 /
                // 100 = 52, at a height of 17.
                SoCloseTextObject.transform.parent.Find("Objectives-Content/BossObj/HealthBar").GetComponent<RectTransform>().sizeDelta = new Vector2((BossHealth * 142) / 100, 17);
                SoCloseTextObject.transform.parent.Find("Objectives-Content/BossObj/HealthBarText").GetComponent<Text>().text = BossHealth + " %";
                break;
            }

            if (ObjectiveTemplate != null)
            {
                objiveCount++;
                ObjectiveTemplate.parent.gameObject.SetActive(true);
                // The clone copies the template, which is a hidden prototype, so it is switched on
                // explicitly. SetParent keeps the world transform, so the local scale and anchored
                // position are reset afterwards.
                Transform temp = (Transform)Instantiate(ObjectiveTemplate);
                temp.SetParent(ObjectiveTemplate.parent);
                temp.name = "Objective_Template" + objiveCount.ToString();
                temp.Find("Text").GetComponent<Text>().text = trans.Find("txt-Count").GetComponent<Text>().text;
                temp.gameObject.SetActive(true);
                temp.Find("Image").GetComponent<Image>().sprite = trans.Find("img-objective").GetComponent<Image>().sprite;
                temp.Find("Image").GetComponent<Image>().SetNativeSize();
                temp.GetComponent<RectTransform>().localScale = Vector3.one;
                temp.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                temp.Find("yes").gameObject.SetActive(false);
                // A finished objective hides its number and shows the "yes" child instead.
                if (int.Parse(trans.Find("txt-Count").GetComponent<Text>().text) == 0)
                {
                    temp.Find("Text").gameObject.SetActive(false);
                    temp.Find("yes").gameObject.SetActive(true);
                }
            }
        }

        // Widths follow the clone count: 1 gives 150, 2 gives 250 and 3 gives 400. Zero or more
        // than three clones leave the size unchanged.
        if (objiveCount == 3)
        {
            SoCloseTextObject.transform.parent.Find("SoCloseObjBack").GetComponent<RectTransform>().sizeDelta = new Vector2(400, 130);
        }
        else if (objiveCount == 2)
        {
            SoCloseTextObject.transform.parent.Find("SoCloseObjBack").GetComponent<RectTransform>().sizeDelta = new Vector2(250, 130);
        }
        else if (objiveCount == 1)
        {
            SoCloseTextObject.transform.parent.Find("SoCloseObjBack").GetComponent<RectTransform>().sizeDelta = new Vector2(150, 130);
        }

    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Ignored while input is blocked. Boss and cat modes shrink BossTextObj, start the sad
    /// animation and wait 1.5 seconds instead of 0.5 before OnClose. Each level character
    /// controller that exists plays its fail animation with argument 1.
    /// </summary>
    public void OnCloseButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            float delay = 0.5f;
            if (isBossMode || isCatMode)
            {
                delay = 1.5f;
                if (BossTextObj != null)
                {
                    if (BossTextObj.GetComponent<Animator>() != null)
                    {
                        BossTextObj.GetComponent<Animator>().enabled = false;
                    }
                    iTween.ScaleTo(BossTextObj.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.3f));
                }
                // CharacterToAnimate must be set by now: from Awake in cat mode, or from the spawn
                // in StartCharacterAnimation in boss mode.
                CharacterToAnimate.GetComponent<Rescue_character>().StartFairySadForBossMode();
            }

            if (FairyAnimationController.instance != null)
            {
                FairyAnimationController.instance.FairySadAnimation(1);
            }
            if (CatAnimationController.instance != null)
            {
                CatAnimationController.instance.CatLevelFail(1);
            }
            if (RabbitAnimationController.instance != null)
            {
                RabbitAnimationController.instance.RabbitLevelFail(1);
            }            
            // The 1-second block stops a second tap before the delayed OnClose runs.
            InputController.Instance.DisableInputForDelay(1f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            Invoke("OnClose", delay);
        }
    }

    /// <summary>
    /// With internet, the watch button is hidden, play-on is centred and the video starts after 0.3
    /// seconds. Without internet, this popup is popped, replaced by the common rescue popup and
    /// destroyed.
    /// </summary>
    public void OnWatchButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(1f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Pink_button_type_1, true);
            if (UserProfile.instance.isInternetAvailable())
            {
                FlurryController.Instance.LogFlurryScreen("1_Watch_Video_From_Rescue_Extra_Moves", true, false);
                clickedButton.gameObject.SetActive(false);
                if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 140);
                }
                else
                {
                    clickedButton.parent.Find("btn-playon").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 180);
                }
                Invoke("ShowVideo", 0.3f);
            }
            else
            {
                StackManager.Instance.PopScreeen();
                StackManager.Instance.SpawnUIScreen("CommonPopup_rescue");
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// With AWSSync, the balance is checked on the server and internet is required. Otherwise
    /// CheckForGoldValue runs against the local balance after 0.4 seconds.
    /// </summary>
    public void OnPlayOnButtonPress(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(2f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            if (Constants.AWSSync)
            {
                if (UserProfile.instance.isInternetAvailable())
                {
                    // Set before the delay so OnUserGoldReceived accepts the reply that
                    // CheckGoldOnServer triggers.
                    lastRequestStage = DataBaseManager.RequestStages.Sending;
                    Invoke("CheckGoldOnServer", 0.4f);
                }
                else
                {
                    StackManager.Instance.PopScreeen();
                    StackManager.Instance.SpawnUIScreen("CommonPopup_rescue");
                    Destroy(gameObject);
                }
            }
            else
            {
                Invoke("CheckForGoldValue", 0.4f);
            }
        }
    }

    /// <summary>
    /// Reports a declined rescue, then closes the popup through the screen stack.
    /// </summary>
    private void OnClose()
    {
        GamePlayUI.instance.OnGameRescueFinished(false);
        StackManager.Instance.OnBackButtonPressed();
    }

    /// <summary>
    /// Starts a timeout of DefaultThresoldTime seconds that cancels the request unless
    /// OnUserGoldReceived clears it first. The first sync fetches the whole profile and later ones
    /// only the gems.
    /// </summary>
    private void CheckGoldOnServer()
    {
      
        if (Constants.AWSSync)
        {
            Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
            DataBaseManager.Instance.EnableCommonSync(false, 0f);
            if (!DataBaseManager.Instance.isSyncBefore)
            {
                DataBaseManager.Instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                DataBaseManager.Instance.GetUserGems();
            }
        }
        else
        {
            OnUserGoldReceived(true);
        }
    }

    /// <summary>
    /// Acts only while a gold fetch from this popup is pending, so fetch events at other times, or
    /// after the timeout, are ignored. isReceived is not checked.
    /// </summary>
    private void OnUserGoldReceived(bool isReceived)
    {
        if (lastRequestStage != DataBaseManager.RequestStages.Sending)
        {
            return;
        }
        DataBaseManager.Instance.DisableCommonSync(false);
        // Clears the pending timeout so a successful reply is not followed by the "no internet"
        // message.
        CancelInvoke("StartThresholdTimer");
        CheckForGoldValue();
    }

    private void StartThresholdTimer()
    {
        // Marks the request dead so a late gold reply is ignored.
        lastRequestStage = DataBaseManager.RequestStages.Cancelled;
        DataBaseManager.Instance.DisableCommonSync(false);
        StackManager.Instance.ShowMessage("txt_error", "msg_internet", false);
    }

    /// <summary>
    /// Fires only if the deduction is still unconfirmed; the gems taken locally in
    /// CheckForGoldValue are added back and the error is shown.
    /// </summary>
    private void StartThresholdTimerForDeductGems()
    {
        if (lastRequestStage == DataBaseManager.RequestStages.Updating)
        {
            lastRequestStage = DataBaseManager.RequestStages.Cancelled;
            UserProfile.AddGems(coinsToRescue);
            UserProfile.UpdateGemsBalance();
            DataBaseManager.Instance.DisableCommonSync(false);
            StackManager.Instance.ShowMessage("txt_error", "msg_internet", false);
        }
    }

    /// <summary>
    /// Deducts locally before any server call; e.g. a balance of 30 with a price of 21 leaves 9.
    /// With AWSSync the server must confirm within DefaultThresoldTime, or the gems are refunded. A
    /// balance below the price sends the player to the gems shop and destroys this popup.
    /// </summary>
    private void CheckForGoldValue()
    {
        if (UserProfile.GemsBalance >= coinsToRescue)
        {
            UserProfile.DeductGems(coinsToRescue);
            UserProfile.UpdateGemsBalance();

            if (Constants.AWSSync)
            {
                lastRequestStage = DataBaseManager.RequestStages.Updating;
                Invoke("StartThresholdTimerForDeductGems", UserProfile.DefaultThresoldTime);
                DataBaseManager.Instance.EnableCommonSync(false, UserProfile.DefaultThresoldTime);
                // The callback cancels the timeout and acts only while still Updating, so a reply
                // after the timeout already refunded neither grants moves nor refunds a second
                // time.
                DataBaseManager.Instance.UpdateUserProfileGolds(true, delegate (DataBaseManager.RequestStatus status)
                {
                    InputController.Instance.DisableInputForDelay(1f);
                    CancelInvoke("StartThresholdTimerForDeductGems");
                    if (lastRequestStage == DataBaseManager.RequestStages.Updating)
                    {
                        if (status == DataBaseManager.RequestStatus.Success)
                        {
                            lastRequestStage = DataBaseManager.RequestStages.Successful;
                            // Runs on GamePlay rather than on this popup, so it is not stopped
                            // when the popup closes; the paid path passes 5.
                            GamePlay.instance.StartCoroutine("MoveIncreaseFromRescue", 5);
                            StartCoroutine("ResetFairyPosition", false);
                        }
                        else
                        {
                            lastRequestStage = DataBaseManager.RequestStages.Exception;
                            UserProfile.AddGems(coinsToRescue);
                            UserProfile.UpdateGemsBalance();
                            StackManager.Instance.ShowMessage("txt_error", "msg_internet", false);
                        }
                    }
                });
            }
            else
            {
                GamePlay.instance.StartCoroutine("MoveIncreaseFromRescue", 5);
                StartCoroutine("ResetFairyPosition", false);
            }
        }
        else
        {
            StackManager.Instance.PopScreeen();
            StackManager.Instance.OpenGemsShopScreen("Rescue");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Resumes play after a rewarded video. It passes 3 to MoveIncreaseFromRescue and leaves
    /// isRescueUsedCount unchanged. Otherwise it mirrors RescueComplete: it clears the end-of-level
    /// flags, unpauses, closes the popup, restarts music and hints, and fades the boss backdrop.
    /// </summary>
    private void WatchAdPlay()
    {
        if (isBossMode)
        {
            DG.Tweening.DOTweenAnimation[] animations = transform.Find("BlackBG").GetComponents<DG.Tweening.DOTweenAnimation>();
            foreach (DG.Tweening.DOTweenAnimation a in animations)
            {
                a.DORestartById("fadeout");
            }
        }

        GamePlay.instance.StartCoroutine("MoveIncreaseFromRescue",3);
        GamePlayUI.instance.OnGameRescueFinished(true);
        GamePlay.instance.gameOver = false;
        GamePlay.instance.gameComplete = false;
        GamePlay.instance.askedOnce = false;
        GamePlay.instance.sugerCrushComplete = false;
        GameProcess.instance.levelResultCalled = false;
        GamePlayUI.instance.isGamePaused = false;
        StackManager.Instance.OnBackButtonPressed();
        if (AudioManager.isMusicEnabled)
        {
            GamePlayUI.instance.gameplayBG.Play();
        }
        GamePlayUI.instance.ShowPowerPanel();
        GamePlayUI.instance.ShowPauseButton();
        MatchIndicator.instance.StopHint();
        MatchIndicator.instance.StartHint();
    }

    /// <summary>
    /// Hides the boss text and plays the happy animation in boss or cat mode. A UIRectPosition
    /// disabled during the fly-in is handed to GamePlayUI's EnableUIrectPosition coroutine. After
    /// 0.5 seconds it finishes through WatchAdPlay for videos or RescueComplete for paid rescues.
    /// </summary>
    private void OnPlay(bool CallWatchAdPlay)
    {
        if (isBossMode || isCatMode)
        {
            if (BossTextObj != null)
            {
                if (BossTextObj.GetComponent<Animator>() != null)
                {
                    BossTextObj.GetComponent<Animator>().enabled = false;
                }
                iTween.ScaleTo(BossTextObj.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.3f));
            }
            CharacterToAnimate.GetComponent<Rescue_character>().StartFairyHappyForBossMode();
        }
        if (CharacterToAnimate != null && CharacterToAnimate.GetComponent<UIRectPosition>() != null)
        {
            GamePlayUI.instance.StartCoroutine("EnableUIrectPosition", CharacterToAnimate);
        }
        if (CallWatchAdPlay)
        {
            Invoke("WatchAdPlay", 0.5f);
        }
        else
        {
            Invoke("RescueComplete", 0.5f);
        }
    }

    /// <summary>
    /// Paid resume: counts the rescue in GameProcess, clears the game-over, complete and result
    /// flags so the level can end again, then closes the popup and restarts music, panels and
    /// hints.
    /// </summary>
    private void RescueComplete()
    {
        // In boss mode ResetFairyPosition skips its backdrop fade, so the fade-out happens here
        // instead.
        if (isBossMode)
        {
            DG.Tweening.DOTweenAnimation[] animations = transform.Find("BlackBG").GetComponents<DG.Tweening.DOTweenAnimation>();
            foreach (DG.Tweening.DOTweenAnimation a in animations)
            {
                a.DORestartById("fadeout");
            }
        }

        GameProcess.instance.isRescueUsed = true;
        GameProcess.instance.isRescueUsedCount = GameProcess.instance.isRescueUsedCount + 1;
        GamePlayUI.instance.OnGameRescueFinished(true);
        GamePlay.instance.gameOver = false;
        GamePlay.instance.gameComplete = false;
        GamePlay.instance.askedOnce = false;
        GamePlay.instance.sugerCrushComplete = false;
        GameProcess.instance.levelResultCalled = false;
        GamePlayUI.instance.isGamePaused = false;
        StackManager.Instance.OnBackButtonPressed();
        if (AudioManager.isMusicEnabled)
        {
            GamePlayUI.instance.gameplayBG.Play();
        }
        GamePlayUI.instance.ShowPowerPanel();
        GamePlayUI.instance.ShowPauseButton();
        MatchIndicator.instance.StopHint();
        MatchIndicator.instance.StartHint();
    }

    /// <summary>
    /// Scheduled from OnEnable for the enable clip's length; it plays this object's own audio
    /// source only when music is on.
    /// </summary>
    private void PlayBackGroundSound()
    {
        if (AudioManager.isMusicEnabled)
        {
            transform.audioSource().Play();
        }
    }

    private void ShowVideo()
    {
        AdMobController.Instance.ShowRewardedVideo(AdMobController.AdPlacement.Rescue);
    }

    #endregion

    #region Cahracter Movements

    /// <summary>
    /// Fairy levels return the fairy controller, and Gumball, Rabbit and Mold levels return the
    /// rabbit. Boss levels and any unlisted mode return null, which makes StartCharacterAnimation
    /// spawn Fairy_rescue.
    /// </summary>
    public Transform GetCharacterToAnimate()
    {
        switch (GamePlayUI.instance.thisLevelObjective)
        {
            case ObjectiveMode.Regular:
            case ObjectiveMode.Cat:
            case ObjectiveMode.Bird:
            case ObjectiveMode.Jelly:
            case ObjectiveMode.Stone:
            case ObjectiveMode.RokCandy:
            case ObjectiveMode.WobbleToy:
            case ObjectiveMode.GummyRabbit:
                return FairyAnimationController.instance.transform;
            case ObjectiveMode.Gumball:
            case ObjectiveMode.Rabbit:
            case ObjectiveMode.Mold:
                return RabbitAnimationController.instance.transform;
            case ObjectiveMode.Boss1:
            case ObjectiveMode.Boss2:
            case ObjectiveMode.Boss3:
                return null;
            default:
                return null;
        }
    }

    /// <summary>
    /// In cat and caramel modes only the backdrop fades in. Otherwise the character is captured and
    /// flown in on first show, or reused and placed directly when Rescuedetails is already filled.
    /// </summary>
    IEnumerator StartCharacterAnimation()
    {
        if (!isCatMode && !isCaramleMode)
        {
            CharacterToAnimate = GetCharacterToAnimate();
            // A null character always takes the capture branch, so the boss spawn happens there.
            if (!GamePlayUI.instance.Rescuedetails.ValueAssigned || CharacterToAnimate == null )
            {
                if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
                {
                    // In portrait the fly-in starts half a second late.
                    yield return new WaitForSeconds(0.5f);
                }
                // Vertical gap below the anchor: 0.7 with the fairy controller present, 0.2
                // without it.
                float offset = 0.7f;
                if (FairyAnimationController.instance == null)
                {
                    offset = 0.2f;
                }

                if (CharacterToAnimate == null)
                {
                    isBossMode = true;
                    // The prefab is loaded from Resources by name and scaled by 20 under
                    // Objective. The name is set so the check below picks the boss fly-in path.
                    GameObject FairyCharacter = (GameObject)Instantiate(Resources.Load("Fairy_rescue"));
                    FairyCharacter.name = "Fairy_rescue";
                    FairyCharacter.transform.SetParent(transform.Find("Objective"));
                    FairyCharacter.transform.localScale = Vector3.one * 20;
                    if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                        FairyCharacter.transform.position = new Vector3(regularObjectposition.x + 12f, regularObjectposition.y, regularObjectposition.z);
                    else
                        FairyCharacter.transform.position = new Vector3(regularObjectposition.x + 5f, regularObjectposition.y - 2f, regularObjectposition.z);
                    CharacterToAnimate = FairyCharacter.transform;
                    FairyCharacter.SetActive(true);
                    yield return new WaitForSeconds(0.5f);
                }
                else if (CharacterToAnimate.GetComponent<UIRectPosition>() != null)
                {
                    // Disabled while the figure sits on the popup; OnPlay later passes it to
                    // GamePlayUI to handle.
                    CharacterToAnimate.GetComponent<UIRectPosition>().enabled = false;
                }

                // Recorded before reparenting and re-sorting so ResetFairyPosition and OnDisable
                // can restore the figure. The figure must have a MeshRenderer.
                GamePlayUI.instance.Rescuedetails = new RescueSpawnDetails(CharacterToAnimate,
                    CharacterToAnimate.parent, CharacterToAnimate.position,
                    CharacterToAnimate.GetComponent<MeshRenderer>().sortingOrder,
                    CharacterToAnimate.GetComponent<MeshRenderer>().sortingLayerName,
                    CharacterToAnimate.localScale,
                    OrientationDetector.Instance.currentOrientation);

                // Both cases use the "particle" layer: order 0 with the fairy controller present
                // or in boss mode, order 2 otherwise.
                if (FairyAnimationController.instance != null || isBossMode)
                {
                    CharacterToAnimate.GetComponent<MeshRenderer>().sortingLayerName = "particle";
                    CharacterToAnimate.GetComponent<MeshRenderer>().sortingOrder = 0;
                }
                else
                {
                    CharacterToAnimate.GetComponent<MeshRenderer>().sortingLayerName = "particle";
                    CharacterToAnimate.GetComponent<MeshRenderer>().sortingOrder = 2;
                }

                DG.Tweening.DOTweenAnimation[] animations = transform.Find("BlackBG").GetComponents<DG.Tweening.DOTweenAnimation>();
                foreach (DG.Tweening.DOTweenAnimation a in animations)
                {
                    a.DORestartById("fadein");
                }

                RescueSpawnDetails detail = GamePlayUI.instance.Rescuedetails;
                // Fairy_rescue follows a fixed path near the anchor while rotating back from 25°
                // over 1.1 seconds, and its intro animation is invoked after 0.5 seconds.
                if (CharacterToAnimate.name == "Fairy_rescue")
                {
                    if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                    {
                        iTween.MoveTo(CharacterToAnimate.gameObject, iTween.Hash("path", new Vector3[] {
                    CharacterToAnimate.transform.position,
                     new Vector3(regularObjectposition.x + 3, regularObjectposition.y - 3, detail.OrigionalPosition.z),
                     new Vector3(regularObjectposition.x, regularObjectposition.y - 2, detail.OrigionalPosition.z),
                     new Vector3(regularObjectposition.x, regularObjectposition.y - 2, regularObjectposition.z)},
                     "time", 1.3f, "easeType", iTween.EaseType.linear));
                    }
                    else
                    {
                        iTween.MoveTo(CharacterToAnimate.gameObject, iTween.Hash("path", new Vector3[] {
                                              new Vector3(regularObjectposition.x + 5, regularObjectposition.y - 3, detail.OrigionalPosition.z),
                     new Vector3(regularObjectposition.x + 3, regularObjectposition.y - 2, detail.OrigionalPosition.z),
                     new Vector3(regularObjectposition.x, regularObjectposition.y - 1.2f, regularObjectposition.z)},
                     "time", 1f, "easeType", iTween.EaseType.linear));
                    }
                    iTween.RotateFrom(CharacterToAnimate.gameObject, iTween.Hash(
                        "z", 25,
                        "time", 1.1f,
                        "easeType", iTween.EaseType.linear
                   ));
                    CharacterToAnimate.GetComponent<Rescue_character>().Invoke("StartFairyIntroForBoss", 0.5f);
                }
                else
                {
                    // Level characters fly from their recorded position to just below the anchor.
                    StartCoroutine(AnimateCharacter(detail.OrigionalPosition, regularObjectposition, offset));
                }
                // In LandscapeLeft the figure scales to its recorded size; in other orientations
                // it scales to 5 units larger in x and y.
                if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    iTween.ScaleTo(CharacterToAnimate.gameObject, iTween.Hash(
                    "x", detail.OrigionalScale.x,
                    "y", detail.OrigionalScale.y,
                    "time", 1f
                    ));
                }
                else
                {
                    iTween.ScaleTo(CharacterToAnimate.gameObject, iTween.Hash(
                    "x", detail.OrigionalScale.x + 5f,
                    "y", detail.OrigionalScale.y + 5f,
                    "time", 1f
                    ));
                }

                // Only after this wait is the figure reparented under Objective and its shadow
                // shown.
                yield return new WaitForSeconds(1.1f);
                if (CharacterToAnimate.Find("shadow") != null)
                {
                    CharacterToAnimate.Find("shadow").gameObject.SetActive(true);
                }
                CharacterToAnimate.transform.SetParent(transform.Find("Objective"));
            }
            else
            {
                // The reuse path skips capture and animation and sets the figure directly below
                // RegularCharacterObject by the same offset.
                float offset = 0.7f;
                if (FairyAnimationController.instance == null)
                {
                    offset = 0.2f;
                }
                RescueSpawnDetails details = GamePlayUI.instance.Rescuedetails;
                CharacterToAnimate = details.Obj;
                
                DG.Tweening.DOTweenAnimation[] animationss = transform.Find("BlackBG").GetComponents<DG.Tweening.DOTweenAnimation>();
                foreach (DG.Tweening.DOTweenAnimation a in animationss)
                {
                    a.DORestartById("fadein");
                }

                CharacterToAnimate.transform.SetParent(transform.Find("Objective"));
                CharacterToAnimate.transform.position = new Vector3(RegularCharacterObject.transform.position.x, RegularCharacterObject.transform.position.y - offset, RegularCharacterObject.transform.position.z);
            }
        }
        else
        {
            DG.Tweening.DOTweenAnimation[] animations = transform.Find("BlackBG").GetComponents<DG.Tweening.DOTweenAnimation>();
            foreach (DG.Tweening.DOTweenAnimation a in animations)
            {
                a.DORestartById("fadein");
            }
        }
    }

    /// <summary>
    /// Plays the fail animations with argument 1, sends the character back and restores its sorting
    /// and parent, then clears Rescuedetails so the next rescue captures afresh. It ends in OnPlay
    /// with callWatchPlay.
    /// </summary>
    IEnumerator ResetFairyPosition(bool callWatchPlay = false)
    {
        GamePlayUI.instance.doShowTournamentRescue = true;
        if (!isCatMode && !isCaramleMode)
        {
            resetToOrigional = true;
            if (resetToOrigional)
            {
                RescueSpawnDetails details = GamePlayUI.instance.Rescuedetails;
                // This local hides the field of the same name; the sorting and reparenting below
                // act on the recorded figure.
                Transform CharacterToAnimate = details.Obj;
               
                if (FairyAnimationController.instance != null)
                {
                    FairyAnimationController.instance.FairySadAnimation(2);
                }
                if (RabbitAnimationController.instance != null)
                {
                    RabbitAnimationController.instance.RabbitLevelFail(2);
                }
                if (CatAnimationController.instance != null)
                {
                    CatAnimationController.instance.CatLevelFail(2);
                }

                // If the orientation changed since capture, the return point is recomputed.
                // RescuePositionObj is briefly placed under the original parent at the
                // orientation's anchored position, and its world position is read; the recorded z
                // is kept.
                if (OrientationDetector.Instance.currentOrientation != details.orientation && CharacterToAnimate != null && CharacterToAnimate.GetComponent<UIRectPosition>() != null)
                {
                    Vector3 anchoredPositionVal = Vector3.zero;
                    if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                    {
                        anchoredPositionVal = CharacterToAnimate.GetComponent<UIRectPosition>().LandScapeAnchoredPosition;
                        Transform rescuePosition = GamePlayUI.instance.TopPanel.transform.Find("RescuePositionObj");
                        Transform savedParent = rescuePosition.parent;
                        rescuePosition.SetParent(details.ObjectParent);
                        rescuePosition.GetComponent<RectTransform>().anchoredPosition = anchoredPositionVal;
                        float tempZVal = details.OrigionalPosition.z;
                        details.OrigionalPosition = rescuePosition.transform.position;
                        rescuePosition.SetParent(savedParent);
                        details.OrigionalPosition.z = tempZVal;
                       
                    }
                    else
                    {
                        anchoredPositionVal = CharacterToAnimate.GetComponent<UIRectPosition>().PortraitAnchoredPosition;
                        Transform rescuePosition = GamePlayUI.instance.TopPanel.transform.Find("RescuePositionObj");
                        Transform savedParent = rescuePosition.parent;
                        rescuePosition.SetParent(details.ObjectParent);
                        rescuePosition.GetComponent<RectTransform>().anchoredPosition = anchoredPositionVal;
                        float tempZVal = details.OrigionalPosition.z;
                        details.OrigionalPosition = rescuePosition.transform.position;
                        rescuePosition.SetParent(savedParent);
                        details.OrigionalPosition.z = tempZVal;
                    }
                }

                // Only level characters fly back here; boss and cat figures are left to the
                // animations OnPlay starts.
                if (!isBossMode && !isCatMode && !isCaramleMode)
                {
                    StartCoroutine(AnimateCharacterBack(details.OrigionalPosition, details.OrigionalScale));
                }
                // Outside boss mode the backdrop fades now, and the sorting is restored half a
                // second after OnPlay. In boss mode the fade is left to RescueComplete or
                // WatchAdPlay.
                if (!isBossMode)
                {
                    DG.Tweening.DOTweenAnimation[] animations = transform.Find("BlackBG").GetComponents<DG.Tweening.DOTweenAnimation>();
                    foreach (DG.Tweening.DOTweenAnimation a in animations)
                    {
                        a.DORestartById("fadeout");
                    }
                    OnPlay(callWatchPlay);
                    yield return new WaitForSeconds(0.5f);
                    CharacterToAnimate.GetComponent<MeshRenderer>().sortingLayerName = details.SortingLayer;
                    CharacterToAnimate.GetComponent<MeshRenderer>().sortingOrder = details.SortingOrder;
                }
                else
                {
                    OnPlay(callWatchPlay);
                }
                CharacterToAnimate.transform.SetParent(details.ObjectParent);
                // Clearing Rescuedetails makes the next StartCharacterAnimation capture the figure
                // again.
                GamePlayUI.instance.Rescuedetails = new RescueSpawnDetails();
            }
        }
        else
        {
            // Cat and caramel modes only play the fail animations and continue to OnPlay; there is
            // nothing to send back.
            if (FairyAnimationController.instance != null)
            {
                FairyAnimationController.instance.FairySadAnimation(2);
            }
            if (RabbitAnimationController.instance != null)
            {
                RabbitAnimationController.instance.RabbitLevelFail(2);
            }
            if (CatAnimationController.instance != null)
            {
                CatAnimationController.instance.CatLevelFail(2);
            }
            OnPlay(callWatchPlay);
        }
    }

    /// <summary>
    /// In portrait it arcs 0.5 above the return point and back down over 1 second, growing by 5 and
    /// shrinking back to scale. In other orientations it rises 3, jumps to 7 above the return
    /// point, drops into place over 0.7 seconds, then scales back after a 0.7-second delay.
    /// </summary>
    public IEnumerator AnimateCharacterBack(Vector3 origionalPosition, Vector3 scale)
    {
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
            iTween.MoveTo(CharacterToAnimate.gameObject, iTween.Hash("path", new Vector3[] {
                CharacterToAnimate.transform.position,
                 new Vector3(origionalPosition.x, origionalPosition.y + 0.5f, origionalPosition.z),
                 new Vector3(origionalPosition.x, origionalPosition.y, origionalPosition.z) },
                "time", 1f, "easeType", iTween.EaseType.linear));

            iTween.ScaleTo(CharacterToAnimate.gameObject, iTween.Hash(
              "x", scale.x + 5,
              "y", scale.y + 5,
              "time", 0.5f
              ));

            iTween.ScaleTo(CharacterToAnimate.gameObject, iTween.Hash(
                "delay", 0.5f,
                "x", scale.x,
                "y", scale.y,
                "time", 0.5f
                ));
        }
        else
        {
            Vector3 currentPosition = CharacterToAnimate.transform.position;
            iTween.MoveTo(CharacterToAnimate.gameObject, iTween.Hash(
               "y", currentPosition.y+3,
               "time", 0.5f,
               "easeType", iTween.EaseType.linear
               ));
            yield return new WaitForSeconds(0.6f);
            CharacterToAnimate.transform.position = new Vector3(origionalPosition.x, origionalPosition.y + 7, origionalPosition.z);
            // Waits a frame after the jump so the next tween starts from the new position.
            yield return new WaitForEndOfFrame();
            iTween.MoveTo(CharacterToAnimate.gameObject, iTween.Hash(
                "y", origionalPosition.y ,
               "time", 0.7f,
               "easeType", iTween.EaseType.linear
               ));
            iTween.ScaleTo(CharacterToAnimate.gameObject, iTween.Hash(
                "delay", 0.7f,
                "x", scale.x,
                "y", scale.y,
                "time", 0.5f
                ));
        }

    }

    /// <summary>
    /// In portrait it arcs up 1 and lands offset below the anchor in 1 second. In other
    /// orientations it moves 4 left and 3 up, then drops from 4 above the anchor in 0.6 seconds.
    /// </summary>
    public IEnumerator AnimateCharacter(Vector3 origionalPosition, Vector3 regualarObjectPosition, float offset)
    {
        
        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
                iTween.MoveTo(CharacterToAnimate.gameObject, iTween.Hash("path", new Vector3[] {
                origionalPosition,
                 new Vector3(origionalPosition.x, origionalPosition.y+1, origionalPosition.z),
                 new Vector3(regualarObjectPosition.x, regualarObjectPosition.y - offset, regualarObjectPosition.z) },
                "time", 1f, "easeType", iTween.EaseType.linear));
        }
        else
        {
                iTween.MoveTo(CharacterToAnimate.gameObject, iTween.Hash("path", new Vector3[] {
                origionalPosition,
                 new Vector3(origionalPosition.x-4, origionalPosition.y +1, origionalPosition.z),
                 new Vector3(origionalPosition.x -4, origionalPosition.y + 3, origionalPosition.z)},
                "time", 0.7f, "easeType", iTween.EaseType.linear));

                yield return new WaitForSeconds(0.7f);
                // 0.7 becomes 0.9 and any other value, in practice 0.2, becomes 0.3, so the figure
                // sits a little lower in landscape.
                offset = (offset == 0.7f) ? 0.9f : 0.3f;
                CharacterToAnimate.transform.position = new Vector3(regualarObjectPosition.x, regualarObjectPosition.y + 4, origionalPosition.z);
                iTween.MoveTo(CharacterToAnimate.gameObject, iTween.Hash("path", new Vector3[] {
               new Vector3(regualarObjectPosition.x, regualarObjectPosition.y + 4, origionalPosition.z),
                 new Vector3(regualarObjectPosition.x, regualarObjectPosition.y - offset, regualarObjectPosition.z)},
                "time", 0.6f, "easeType", iTween.EaseType.linear));
            // Rabbit-character levels also shrink the figure to 3 below its recorded scale in x
            // and y.
            Vector3 scale = GamePlayUI.instance.Rescuedetails.OrigionalScale;
            if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Gumball ||
                GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Rabbit ||
                GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Mold)
            {
                iTween.ScaleTo(CharacterToAnimate.gameObject, iTween.Hash(
               "x", scale.x - 3,
               "y", scale.y - 3,
               "time", 0.6f
               ));
            }          
          
        }    
    }

    #endregion

    #endregion
}
