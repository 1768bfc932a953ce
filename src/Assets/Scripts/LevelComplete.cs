/*
 * Runs the level-complete popup. On each enable it unlocks the next level and episode, pays a coin
 * reward when the star count improved, sets up the bottom buttons and flies the earned stars in
 * along Bezier paths with iTween. OnEnable starts UpdateLevelData, and that coroutine runs
 * SetTitleText before its first yield, so the reward layout is already in place when OnEnable
 * later adjusts it for tournaments. About 0.6 s later OtherPopUpCode may show an interstitial, a
 * review, login or brag screen, and then sets isLoadAllDetails; every button handler needs that
 * flag as well as InputController.canInput. Next and Close snap the stars to rest, and 0.5 s later
 * OnClose hides them and pops the screen stack; OnDisable clears shared score state, logs a share
 * that never finished and removes the static event handlers added in OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Globalization;

public class LevelComplete : MonoBehaviour, INavigationController
{
    public Text levelTitle;
    public Animator StarAnimations;
    /// <summary>
    /// Each star transform carries a BezierCurve, a "star-active" child that flies along that
    /// curve, and a "starParticle" burst child that is shown when the star lands.
    /// </summary>
    public Transform star1, star2, star3;
    /// <summary>
    /// These are the "star-active" children cached in Awake, so starparticleN and
    /// starN.Find("star-active") name the same object; the tweens scale, rotate and move these
    /// objects.
    /// </summary>
    private Transform starparticle1, starparticle2, starparticle3;
    private BezierCurve curve1;
    private BezierCurve curve2;
    private BezierCurve curve3;
    public Transform displayGameplayMode;
    public Text ScoreTitleText;
    public Text ScoreText;
    /// <summary>
    /// Captured once per showing in OnEnable. It keeps the completed level's number after Next has
    /// advanced UserProfile.CurrentLevel, so popups, sharing and bragging all refer to the level
    /// just won.
    /// </summary>
    private int GetCurrentLevel = 1;
    public AudioClip starSound;
    /// <summary>
    /// Static, so it outlives this instance: OnEnable clears it, and only the Next button sets it.
    /// </summary>
    public static bool pressedNext = false;

    /// <summary>
    /// Set only when a share starts from this screen, so a login that finishes for some other
    /// reason does not open the share dialog here.
    /// </summary>
    bool isShareButtonClick = false;

    /// <summary>
    /// True only when this completion unlocked a new level in UpdateLevelData; a replay of an older
    /// level leaves it false.
    /// </summary>
    bool LevelUpdated = false;
    /// <summary>
    /// The three lists hold the level numbers at which the review popup, the rate button and the
    /// login popup are due; they are rebuilt on every enable.
    /// </summary>
    List<int> RateUsPopupFrequency;
    List<int> RateUsButtonFrequency;
    List<int> FacebookPopupFrequency;
    /// <summary>
    /// Share progress for this showing: 0 means none, 1 means the dialog was opened and 2 means the
    /// share was reported done. OnDisable logs a failed share while the value is still 1.
    /// </summary>
    int facebooksharestatus = 0;
    /// <summary>
    /// Gate checked by every button and by the back handler; it stays false until the pending
    /// popups have been decided.
    /// </summary>
    bool isLoadAllDetails = false;
    /// <summary>
    /// Lets the like or dislike vote be sent once per showing; OnDisable clears it.
    /// </summary>
    bool isLevelStatusReceived;
    /// <summary>
    /// Static. Next sets it true; Close clears it only when an episode screen exists.
    /// </summary>
    public static bool playLevelWithoutEpisode = false;
    /// <summary>
    /// Both OnClose and OnDisable call DisableStars, and this flag makes its body run once per
    /// showing.
    /// </summary>
    bool disableStartCalled;

    void Awake()
    {
        // Renders this canvas with the shared UI camera, then caches the flying star objects and
        // their curves for the animation code.
        GetComponent<Canvas>().worldCamera = GameUIController.Instance.UICamera;

        starparticle1 = star1.Find("star-active");
        starparticle2 = star2.Find("star-active");
        starparticle3 = star3.Find("star-active");

        curve1 = star1.GetComponent<BezierCurve>();
        curve2 = star2.GetComponent<BezierCurve>();
        curve3 = star3.GetComponent<BezierCurve>();
    }

    void Start()
    {
        // Registers this screen once in StackManager's prespawned list; the Contains check keeps
        // repeated Start calls from adding a duplicate.
        PrespawedScreen newPrespawedScreen = new PrespawedScreen(this.gameObject, false);

        if (!StackManager.Instance.prespawedScreens.Contains(newPrespawedScreen))
        {
            StackManager.Instance.prespawedScreens.Add(newPrespawedScreen);
        }
    }

    void OnEnable()
    {
        // Clears the boost, unlock and rescue-video flags left from earlier screens before this
        // completion sets its own values.
        pressedNext = false;
        if (EpisodeScreenManager.instance != null)
        {
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
            EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
        }
        StackManager.Instance.CallBoost = false;
        StackManager.Instance.UnlockEpisodeNumber = -1;
        disableStartCalled = false;
        GamePlayUI.instance.HasWatchedVideoInRescue = false;
        StartupOfferController.Instance.doShowPopup = true;
        // Built fresh from a fixed schedule on each enable. The review list also holds
        // TotalLevels, so finishing the last level is always a review level.
        RateUsPopupFrequency = new List<int>(new int[] { 10, 32, 62, 83, 119, 150, 195, UserProfile.TotalLevels });
        RateUsButtonFrequency = new List<int>(new int[] { 7, 20, 50, 70, 98, 134, 172 });
        FacebookPopupFrequency = new List<int>(new int[] { 12, 24, 45, 74, 102, 125, 163 });

        // Levels supplied by UpdateManager are appended to the fixed ones, not swapped in. The
        // lists are read only with Contains, plus one Remove in OtherPopUpCode.
        if (UpdateManager.Instance.rateusPopupFrequency.Count > 0)
            UpdateManager.Instance.rateusPopupFrequency.ForEach((o) => RateUsPopupFrequency.Add(o));

        if (UpdateManager.Instance.rateusButtonFrequency.Count > 0)
            UpdateManager.Instance.rateusButtonFrequency.ForEach((o) => RateUsButtonFrequency.Add(o));

        if (UpdateManager.Instance.FBLoginFrequency.Count > 0)
            UpdateManager.Instance.FBLoginFrequency.ForEach((o) => FacebookPopupFrequency.Add(o));

        InputController.Instance.DisableInput();

        isLoadAllDetails = false;
        GetCurrentLevel = UserProfile.CurrentLevel;

        // This test runs before UpdateLevelData raises LastUnlokedLevel, so CurrentLevel >=
        // LastUnlokedLevel means the newest level was just won. When a review or login popup is
        // due, isLoadAllDetails stays false so the buttons wait for OtherPopUpCode, and input is
        // blocked for 4 s instead of 1 s.
        if (UserProfile.CurrentLevel >= UserProfile.LastUnlokedLevel && (RateUsPopupFrequency.Contains(GetCurrentLevel)
            && PlayerPrefs.GetInt("RateUsDone", 0) == 0) && UserProfile.instance.isInternetAvailable())
        {
            isLoadAllDetails = false;
            InputController.Instance.DisableInputForDelay(4);
        }
        else if (Constants.isFacebookAvaiable && FacebookPopupFrequency.Contains(GetCurrentLevel)
            && UserProfile.instance.isInternetAvailable() && FacebookManager.Instance.isFBInitialized
            && !FacebookManager.Instance.isUserLoggedIn() && Constants.isFacebookAvaiable)
        {
            isLoadAllDetails = false;
            InputController.Instance.DisableInputForDelay(4);
        }
        else
        {
            // No popup is pending, so the buttons work at once and only the 1 s input lock
            // applies.
            isLoadAllDetails = true;
            InputController.Instance.DisableInputForDelay(1);
        }

        isShareButtonClick = false;
        // Added on every enable and removed in OnDisable, which keeps one subscription per
        // showing.
        FacebookManager.OnLoginCompleted += OnLoginCompleted;
        GamePlayUI.instance.gameplayBG.Stop();
        // The localized title gets the level number in place of "###".
        levelTitle.setFormattedTextWithID("txt_levelComplete", new TextFormation("###", UserProfile.CurrentLevel.ToString()));
        // A completed level adds one life; the second argument is false here.
        LifeController.Instance.AddLife(1, false);
        LifeController.Instance.RefreshTimerData();
        // The coroutine runs synchronously up to its first yield. The next level is therefore
        // unlocked and SetTitleText has finished before the lines below run.
        StartCoroutine("UpdateLevelData");

        // Every objective marker is hidden first, then the child "objective-N" is shown, where N
        // is the integer value of the level's objective. For example, objective 2 shows
        // "objective-2".
        foreach (Transform mode in displayGameplayMode)
        {
            mode.gameObject.SetActive(false);
        }

        displayGameplayMode.Find("objective-" + (int)GamePlayUI.instance.thisLevelObjective).gameObject.SetActive(true);
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;
        // SetUnlockOrientation runs after 1 s and only clears GamePlayUI.isPowerInUse.
        Invoke("SetUnlockOrientation", 1f);
        // Both coroutines are started by name so that StopStarAnimation and DisableStars can stop
        // them by name.
        StartCoroutine("Enableparticle");
        StartCoroutine("StarAnimationnew");

        facebooksharestatus = 0;

        FlurryController.Instance.LogFlurryScreen("Level_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
        // The "##,#" format with the invariant culture groups thousands with commas, so 12345
        // gives "12,345" and a score of 0 gives an empty string. This replaces the "0" that
        // UpdateLevelData wrote just before.
        ScoreText.text = GameProcess.instance.TotalLevelScore.ToString("##,#", CultureInfo.InvariantCulture);

        // Tournament layout: the panel is 790 high instead of 720, the close button sits higher,
        // and the blast-powers badge shows the tournament total.
        if (TournamentController.Instance.isTournamentStarted)
        {
            transform.Find("LevelComplete-Content/MainContent").GetComponent<RectTransform>().sizeDelta = new Vector2(630f, 790f);
            transform.Find("LevelComplete-Content/MainContent/btn-close").GetComponent<RectTransform>().anchoredPosition = new Vector2(285f, 310f);
            transform.Find("LevelComplete-Content/MainContent/img-blastpowers").gameObject.SetActive(true);

            // SetTitleText has already placed Text-Content at y 190 when a coin reward is shown
            // (or in creator mode) and at 155 otherwise. Tournaments move it to 175 or 145
            // respectively.
            if (transform.Find("LevelComplete-Content/MainContent/Text-Content").GetComponent<RectTransform>().anchoredPosition.y == 190f)
                transform.Find("LevelComplete-Content/MainContent/Text-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 175f);
            else
                transform.Find("LevelComplete-Content/MainContent/Text-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 145f);

            transform.Find("LevelComplete-Content/MainContent/img-blastpowers/txt-blastCount").GetComponent<Text>().text = TournamentController.Instance.TournamentTotalScore.ToString();
        }
        else
        {
            transform.Find("LevelComplete-Content/MainContent").GetComponent<RectTransform>().sizeDelta = new Vector2(630f, 720f);
            transform.Find("LevelComplete-Content/MainContent/btn-close").GetComponent<RectTransform>().anchoredPosition = new Vector2(285f, 270f);
            transform.Find("LevelComplete-Content/MainContent/img-blastpowers").gameObject.SetActive(false);
        }
    }

    IEnumerator Enableparticle()
    {
        // The celebration particle appears 1 s after enabling and is hidden again 1.5 s later.
        yield return new WaitForSeconds(1);

        transform.GetChild(0).Find("level complete particle").gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        transform.GetChild(0).Find("level complete particle").gameObject.SetActive(false);
    }

    IEnumerator EnableStarParticle(Transform star)
    {
        // Waits 1.1 s, just before the 1.2 s flight ends. The flight's final update also shows
        // this burst.
        yield return new WaitForSeconds(AnimationTime - 0.1f);
        star.Find("starParticle").gameObject.SetActive(true);
    }

    /// <summary>
    /// Scale and path tweens last 1.2 s; the rotation tween and the particle delay use 1.1 s.
    /// </summary>
    float AnimationTime = 1.2f;
    /// <summary>
    /// Static record of the completed level (stars earned, level number, stored coin reward),
    /// assigned outside this class. While it is null, StarAnimationnew shows nothing.
    /// </summary>
    public static LevelData levData = null;
    IEnumerator StarAnimationnew()
    {
        // Each earned star in turn is scaled from 3x to 1x, moved along its curve and spun from
        // 140 degrees to 0, and the next star starts 0.2 s later. With three stars the flights
        // start at 0.3, 0.5 and 0.7 s and land at 1.5, 1.7 and 1.9 s.
        if (levData != null)
        {
            yield return new WaitForSeconds(0.3f);

            star1.Find("star-active").gameObject.SetActive(true);
            star2.Find("star-active").gameObject.SetActive(true);
            star3.Find("star-active").gameObject.SetActive(true);

            // Raises the star canvas above the rest of the popup until the last earned star lands
            // in OnStarAnimationComplete.
            StarAnimations.GetComponent<Canvas>().overrideSorting = true;
            float ScaleValue = 3f;
            starparticle1.localScale = new Vector3(ScaleValue, ScaleValue, 1f);
            starparticle1.gameObject.SetActive(true);
            // oncompleteparams hands the star index, here 1, to OnStarAnimationComplete so it can
            // find the matching trail.
            iTween.ScaleTo(starparticle1.gameObject, iTween.Hash("x", 1, "y", 1, "time", AnimationTime, "easeType", iTween.EaseType.easeInCubic,
            "oncomplete", "OnStarAnimationComplete", "oncompletetarget", this.gameObject, "oncompleteparams", 1));
            Vector3 pos = Vector3.zero;
            // Only x and y follow the curve; the star keeps its own z so its depth order does not
            // change.
            float zpos = starparticle1.transform.position.z;


            // Puts the trail on the "particle" sorting layer so it draws with the particle
            // effects.
            star1.Find("star-active/star_trail/trail").GetComponent<TrailRenderer>().sortingLayerName = "particle";
            star1.Find("star-active/star_trail/trail").GetComponent<TrailRenderer>().sortingOrder = 1;
            StartCoroutine("EnableStarParticle", star1);
            // The value runs from 1 to 0, so the star travels from the curve's t=1 end to
            // GetPoint(0), where it rests; StopStarAnimation snaps to the same point. The update
            // that reaches 0 plays the star sound, for star 1 only, and shows the burst.
            iTween.ValueTo(starparticle1.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", AnimationTime, "easeType", iTween.EaseType.easeInCubic,
            "onupdate", (System.Action<object>)((newVal) =>
            {
                if ((float)newVal >= 0f)
                {
                    pos = curve1.GetPoint((float)newVal);
                    starparticle1.transform.position = new Vector3(pos.x, pos.y, zpos);

                    if ((float)newVal <= 0f)
                    {
                        if (AudioManager.isSoundEnabled)
                        {
                            transform.audioSource().PlayOneShot(starSound);
                        }
                        star1.Find("starParticle").gameObject.SetActive(true);
                    }
                }
            })));

            // The spin ends 0.1 s before the flight, so the star is upright before it lands.
            iTween.ValueTo(starparticle1.gameObject, iTween.Hash("from", 140f, "to", 0f, "time", AnimationTime - 0.1f, "easeType", iTween.EaseType.easeInCubic,
            "onupdate", (System.Action<object>)((newVal) =>
            {
                if ((float)newVal >= 0f)
                {
                    starparticle1.transform.eulerAngles = new Vector3(0f, 0f, (float)newVal);
                }
            })));

            // The trail is switched on 0.2 s into the flight; that same wait is the stagger before
            // the next star.
            yield return new WaitForSeconds(0.2f);
            starparticle1.Find("star_trail").gameObject.SetActive(true);

            // A second star flies only for a two- or three-star result.
            if (levData.LevelStar <= 3 && levData.LevelStar > 1)
            {
                starparticle2.localScale = new Vector3(ScaleValue, ScaleValue, 1f);
                starparticle2.gameObject.SetActive(true);
                iTween.ScaleTo(starparticle2.gameObject, iTween.Hash("x", 1, "y", 1, "time", AnimationTime, "easeType", iTween.EaseType.easeInCubic,
                 "oncomplete", "OnStarAnimationComplete", "oncompletetarget", this.gameObject, "oncompleteparams", 2));
                Vector3 pos2 = Vector3.zero;
                float zpos2 = starparticle2.transform.position.z;
                star2.Find("star-active/star_trail/trail").GetComponent<TrailRenderer>().sortingLayerName = "particle";
                star2.Find("star-active/star_trail/trail").GetComponent<TrailRenderer>().sortingOrder = 1;
                StartCoroutine("EnableStarParticle", star2);
                iTween.ValueTo(starparticle2.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", AnimationTime, "easeType", iTween.EaseType.easeInCubic,
                "onupdate", (System.Action<object>)((newVal) =>
                {
                    if ((float)newVal >= 0f)
                    {
                        pos2 = curve2.GetPoint((float)newVal);
                        starparticle2.transform.position = new Vector3(pos2.x, pos2.y, zpos2);

                        if ((float)newVal <= 0f)
                        {
                            star2.Find("starParticle").gameObject.SetActive(true);
                        }
                    }
                })));

                iTween.ValueTo(starparticle2.gameObject, iTween.Hash("from", 140f, "to", 0f, "time", AnimationTime - 0.1f, "easeType", iTween.EaseType.easeInCubic,
                "onupdate", (System.Action<object>)((newVal) =>
                {
                    if ((float)newVal >= 0f)
                    {
                        starparticle2.transform.eulerAngles = new Vector3(0f, 0f, (float)newVal);
                    }
                })));

                yield return new WaitForSeconds(0.2f);
                starparticle2.Find("star_trail").gameObject.SetActive(true);
            }

            // Only a three-star result flies the third star.
            if (levData.LevelStar == 3)
            {
                starparticle3.localScale = new Vector3(ScaleValue, ScaleValue, 1f);
                starparticle3.gameObject.SetActive(true);
                iTween.ScaleTo(starparticle3.gameObject, iTween.Hash("x", 1, "y", 1, "easeType", iTween.EaseType.easeInCubic, "time", AnimationTime, "oncomplete", "OnStarAnimationComplete", "oncompletetarget", this.gameObject, "oncompleteparams", 3));
                Vector3 pos3 = Vector3.zero;
                float zpos3 = starparticle3.transform.position.z;
                star3.Find("star-active/star_trail/trail").GetComponent<TrailRenderer>().sortingLayerName = "particle";
                star3.Find("star-active/star_trail/trail").GetComponent<TrailRenderer>().sortingOrder = 1;
                StartCoroutine("EnableStarParticle", star3);
                iTween.ValueTo(starparticle3.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", AnimationTime, "easeType", iTween.EaseType.easeInCubic,
                "onupdate", (System.Action<object>)((newVal) =>
                {
                    if ((float)newVal >= 0f)
                    {
                        pos3 = curve3.GetPoint((float)newVal);
                        starparticle3.transform.position = new Vector3(pos3.x, pos3.y, zpos3);

                        if ((float)newVal <= 0f)
                        {
                            star3.Find("starParticle").gameObject.SetActive(true);
                        }
                    }
                })));

                iTween.ValueTo(starparticle3.gameObject, iTween.Hash("from", 140f, "to", 0f, "time", AnimationTime - 0.1f, "easeType", iTween.EaseType.easeInCubic,
                "onupdate", (System.Action<object>)((newVal) =>
                {
                    if ((float)newVal >= 0f)
                    {
                        starparticle3.transform.eulerAngles = new Vector3(0f, 0f, (float)newVal);
                    }
                })));

                yield return new WaitForSeconds(0.2f);
                starparticle3.Find("star_trail").gameObject.SetActive(true);
            }
        }
    }

    void StopStarAnimation()
    {
        // Jumps to the finished look during the 0.5 s close delay. It stops the coroutines and
        // tweens, hides trails, bursts and the celebration particle, then places each earned star
        // at its landing point with scale 1 and no rotation.
        StopCoroutine("StarAnimationnew");
        StopCoroutine("EnableStarParticle");

        transform.GetChild(0).Find("level complete particle").gameObject.SetActive(false);

        iTween.Stop(starparticle1.gameObject);
        iTween.Stop(starparticle2.gameObject);
        iTween.Stop(starparticle3.gameObject);
        starparticle1.Find("star_trail").gameObject.SetActive(false);
        starparticle2.Find("star_trail").gameObject.SetActive(false);
        starparticle3.Find("star_trail").gameObject.SetActive(false);
        star1.Find("starParticle").gameObject.SetActive(false);
        star2.Find("starParticle").gameObject.SetActive(false);
        star3.Find("starParticle").gameObject.SetActive(false);

        // z is kept from the current position so that only x and y snap to the curve end.
        float zpos = starparticle1.position.z;
        if (levData.LevelStar >= 1)
        {
            starparticle1.transform.position = new Vector3(curve1.GetPoint(0f).x, curve1.GetPoint(0f).y, zpos);
            starparticle1.transform.localScale = Vector3.one;
            starparticle1.transform.eulerAngles = Vector3.zero;
        }

        if (levData.LevelStar >= 2)
        {
            zpos = starparticle2.position.z;
            starparticle2.transform.position = new Vector3(curve2.GetPoint(0f).x, curve2.GetPoint(0f).y, zpos);
            starparticle2.transform.localScale = Vector3.one;
            starparticle2.transform.eulerAngles = Vector3.zero;
        }

        if (levData.LevelStar >= 3)
        {
            zpos = starparticle3.position.z;
            starparticle3.transform.position = new Vector3(curve3.GetPoint(0f).x, curve3.GetPoint(0f).y, zpos);
            starparticle3.transform.localScale = Vector3.one;
            starparticle3.transform.eulerAngles = Vector3.zero;
        }
    }

    void DisableStars()
    {
        // Stops the star coroutine and tweens, hides all flying stars, trails and bursts, and
        // drops the canvas sorting override. The guard skips the second call, since both OnClose
        // and OnDisable reach this.
        if (!disableStartCalled)
        {
            disableStartCalled = true;
            StopCoroutine("StarAnimationnew");

            iTween.Stop(starparticle1.gameObject);
            iTween.Stop(starparticle2.gameObject);
            iTween.Stop(starparticle3.gameObject);
            starparticle1.Find("star_trail").gameObject.SetActive(false);
            starparticle2.Find("star_trail").gameObject.SetActive(false);
            starparticle3.Find("star_trail").gameObject.SetActive(false);

            starparticle1.gameObject.SetActive(false);
            starparticle2.gameObject.SetActive(false);
            starparticle3.gameObject.SetActive(false);

            star1.Find("starParticle").gameObject.SetActive(false);
            star2.Find("starParticle").gameObject.SetActive(false);
            star3.Find("starParticle").gameObject.SetActive(false);

            StarAnimations.GetComponent<Canvas>().overrideSorting = false;
        }
    }

    void OnStarAnimationComplete(int CompleteAnimation)
    {
        // iTween calls this on this.gameObject with the star index from oncompleteparams. Only 1,
        // 2 and 3 are ever passed, so a trail is always found.
        Transform trail = null;

        switch (CompleteAnimation)
        {
            case 1:
                {
                    trail = star1.Find("star-active/star_trail");
                    break;
                }
            case 2:
                {
                    trail = star2.Find("star-active/star_trail");
                    break;
                }
            case 3:
                {
                    trail = star3.Find("star-active/star_trail");
                    break;
                }
        }

        // Sorting returns to normal only when the highest earned star lands. With two stars, for
        // example, that happens when star 2 lands, not star 1.
        if (levData.LevelStar == CompleteAnimation)
        {
            StarAnimations.GetComponent<Canvas>().overrideSorting = false;
        }

        trail.gameObject.SetActive(false);
        // Shakes the popup content, the first child, by 0.05 units; the speed scales with
        // GamePlay.SpeedIncreaseFactor.
        iTween.ShakePosition(transform.GetChild(0).gameObject, iTween.Hash("x", 0.05f, "y", 0.05f, "speed", (GamePlay.SpeedIncreaseFactor * 0.05f), "easeType", iTween.EaseType.easeOutCirc));
    }

    IEnumerator StarAnimation()
    {
        // A stepped reveal: for each star, 0.3 s then show "star_levelComplete", 0.3 s then the
        // sound, 0.3 s then "star-active". Three stars take 2.7 s, and a null levData or a
        // one-star result reveals only star 1.
        if (levData != null)
        {
            if (levData.LevelStar == 3)
            {
                yield return new WaitForSeconds(0.3f);
                star1.Find("star_levelComplete").gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                if (AudioManager.isSoundEnabled)
                {
                    transform.audioSource().PlayOneShot(starSound);
                }
                yield return new WaitForSeconds(0.3f);
                star1.Find("star-active").gameObject.SetActive(true);
                star2.Find("star_levelComplete").gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                if (AudioManager.isSoundEnabled)
                {
                    transform.audioSource().PlayOneShot(starSound);
                }
                yield return new WaitForSeconds(0.3f);
                star2.Find("star-active").gameObject.SetActive(true);
                star3.Find("star_levelComplete").gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                if (AudioManager.isSoundEnabled)
                {
                    transform.audioSource().PlayOneShot(starSound);
                }
                yield return new WaitForSeconds(0.3f);
                star3.Find("star-active").gameObject.SetActive(true);
            }
            else if (levData.LevelStar == 2)
            {
                yield return new WaitForSeconds(0.3f);
                star1.Find("star_levelComplete").gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                if (AudioManager.isSoundEnabled)
                {
                    transform.audioSource().PlayOneShot(starSound);
                }
                yield return new WaitForSeconds(0.3f);
                star1.Find("star-active").gameObject.SetActive(true);
                star2.Find("star_levelComplete").gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                if (AudioManager.isSoundEnabled)
                {
                    transform.audioSource().PlayOneShot(starSound);
                }
                yield return new WaitForSeconds(0.3f);
                star2.Find("star-active").gameObject.SetActive(true);
            }
            else
            {
                yield return new WaitForSeconds(0.3f);
                star1.Find("star_levelComplete").gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                if (AudioManager.isSoundEnabled)
                {
                    transform.audioSource().PlayOneShot(starSound);
                }
                yield return new WaitForSeconds(0.3f);
                star1.Find("star-active").gameObject.SetActive(true);
            }
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
            star1.Find("star_levelComplete").gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            if (AudioManager.isSoundEnabled)
            {
                transform.audioSource().PlayOneShot(starSound);
            }
            yield return new WaitForSeconds(0.3f);
            star1.Find("star-active").gameObject.SetActive(true);
        }
    }

    void SetUnlockOrientation()
    {
        // Clears the power-in-use flag on GamePlayUI; this method changes nothing about
        // orientation.
        GamePlayUI.instance.isPowerInUse = false;
    }

    public void HandleOnOrientationChangedLevelComplete(ScreenOrientation obj)
    {
        //Nothing to do here
    }

    public void SetTitleText()
    {
        // Shows "new best" when GameProcess flagged a high score, otherwise the plain score title.
        if (GameProcess.instance.isHighScore)
        {
            ScoreTitleText.setTextWithID("txt_newbest");
        }
        else
        {
            ScoreTitleText.setTextWithID("txt_score");
        }

        // Resets the reward label to 0 and hides the reward widgets, and puts the layout back at
        // its default positions (190/20). It keeps that layout only when the reward widgets are
        // shown again or in creator mode.
        ScoreTitleText.transform.parent.Find("Text-Reward").GetComponent<Text>().text = "0";
        ScoreTitleText.transform.parent.Find("Text-Reward").gameObject.SetActive(false);
        ScoreTitleText.transform.parent.Find("Text-RewardTitle").gameObject.SetActive(false);
        ScoreTitleText.transform.parent.Find("Image").gameObject.SetActive(false);
        transform.Find("LevelComplete-Content/MainContent/Text-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 190f);
        transform.Find("LevelComplete-Content/MainContent/Bottom-Panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 20f);

        if (!GamePlayUI.withCreator)
        {
            int CoinRewarded = 0;

            // Without AWS sync the default ranges are written over any stored ones, so the fixed
            // ranges apply.
            if (!Constants.AWSSync)
            {
                PlayerPrefs.SetString("Star_3_Reward_Range", "15_16");
                PlayerPrefs.SetString("Star_2_Reward_Range", "10_11");
                PlayerPrefs.SetString("Star_1_Reward_Range", "5_6");
            }

            // Coins are paid only when this run earned more stars than the level had at the start
            // (InitialLevelStar). A replay with equal or fewer stars skips both the payout and the
            // level save below.
            if (levData.LevelStar > GamePlayUI.instance.InitialLevelStar)
            {
                int levelRewardCoin = 0;
                int MinRewardRange = 5;
                int MaxRewardRange = 7;

                if (levData.LevelStar > 2)
                {
                    // Each range is stored as "min_max". A value without an underscore falls back
                    // to fixed numbers, and TryParseInt gets the same default for each part.
                    if (PlayerPrefs.GetString("Star_3_Reward_Range", "15_16").Contains("_"))
                    {
                        MinRewardRange = PlayerPrefs.GetString("Star_3_Reward_Range", "15_16").Split('_')[0].TryParseInt(15);
                        MaxRewardRange = PlayerPrefs.GetString("Star_3_Reward_Range", "15_16").Split('_')[1].TryParseInt(16);
                    }
                    else
                    {
                        MinRewardRange = 15;
                        MaxRewardRange = 16;
                    }
                }
                else if (levData.LevelStar > 1)
                {
                    if (PlayerPrefs.GetString("Star_2_Reward_Range", "10_11").Contains("_"))
                    {
                        MinRewardRange = PlayerPrefs.GetString("Star_2_Reward_Range", "10_11").Split('_')[0].TryParseInt(10);
                        MaxRewardRange = PlayerPrefs.GetString("Star_2_Reward_Range", "10_11").Split('_')[1].TryParseInt(11);
                    }
                    else
                    {
                        MinRewardRange = 10;
                        MaxRewardRange = 11;
                    }
                }
                else
                {
                    if (PlayerPrefs.GetString("Star_1_Reward_Range", "5_6").Contains("_"))
                    {
                        MinRewardRange = PlayerPrefs.GetString("Star_1_Reward_Range", "5_6").Split('_')[0].TryParseInt(5);
                        MaxRewardRange = PlayerPrefs.GetString("Star_1_Reward_Range", "5_6").Split('_')[1].TryParseInt(6);
                    }
                    else
                    {
                        MinRewardRange = 5;
                        MaxRewardRange = 6;
                    }
                }

                // Unity's integer Random.Range leaves out its maximum, so "15_16" always yields 15
                // and a range of "5_7" yields 5 or 6.
                levelRewardCoin = Random.Range(MinRewardRange, MaxRewardRange);

                if (levData.LevelNo == 40)
                {
                    UserProfile.instance.UpdateCurrentUserType();
                }

                // Only the increase over coins already paid for this level is granted. A first
                // clear at one star that paid 5, now won with three stars rolling 15, pays 10 and
                // stores 15. A roll no higher than the stored value pays nothing and keeps the
                // stored value.
                CoinRewarded = levelRewardCoin - levData.CoinRewards;

                if (CoinRewarded >= 1)
                {
                    UserProfile.instance.UpdateLevelCompleteRewards(levData, levelRewardCoin);
                    levData.CoinRewards = levelRewardCoin;
                }
                else
                {
                    CoinRewarded = 0;
                }

                // Runs whenever the star count improved, even when no coins were paid.
                UserProfile.instance.UpdateLevelData(levData, true, false);
                DataBaseManager.Instance.UpdateUserLevelData(levData);
            }

            ScoreTitleText.transform.parent.Find("Text-Reward").GetComponent<Text>().text = CoinRewarded.ToString();

            if (CoinRewarded > 0)
            {
                ScoreTitleText.transform.parent.Find("Text-Reward").gameObject.SetActive(true);
                ScoreTitleText.transform.parent.Find("Text-RewardTitle").gameObject.SetActive(true);
                ScoreTitleText.transform.parent.Find("Image").gameObject.SetActive(true);
                // Adds the coins as "Free" currency.
                UserProfile.AddCurrency(CoinRewarded, false, "Free");
            }
            else
            {
                // With no reward line, the text moves down to 155 and the bottom panel up to 40,
                // which tightens the layout.
                transform.Find("LevelComplete-Content/MainContent/Text-Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 155f);
                transform.Find("LevelComplete-Content/MainContent/Bottom-Panel").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 40f);
            }
        }

        Transform bottomPanel = transform.Find("LevelComplete-Content/MainContent/Bottom-Panel");

        // On the final level the Next and rate buttons are hidden and only share remains;
        // "gameComplete" records the level count.
        if (UserProfile.CurrentLevel == UserProfile.TotalLevels)
        {
            PlayerPrefs.SetInt("gameComplete", UserProfile.TotalLevels);
            bottomPanel.Find("btn-next").gameObject.SetActive(false);
            bottomPanel.Find("btn-rate").gameObject.SetActive(false);
            bottomPanel.Find("btn-share").gameObject.SetActive(true);
        }
        else
        {
            bottomPanel.Find("btn-next").gameObject.SetActive(true);

            // Rate button schedule. At level 7 it shows only when the level has no easy retries
            // and level 8 is the newest unlocked; other listed levels always show it. When shown,
            // it takes the place of share.
            if (RateUsButtonFrequency.Contains(GetCurrentLevel) && PlayerPrefs.GetInt("RateUsDone", 0) == 0)
            {
                if ((GetCurrentLevel == 7 && levData.EasyLevelRetry == 0 && UserProfile.LastUnlokedLevel == 8)
                    || (GetCurrentLevel != 7))
                {
                    bottomPanel.Find("btn-share").gameObject.SetActive(false);
                    bottomPanel.Find("btn-rate").gameObject.SetActive(true);
                }
            }
            else
            {
                bottomPanel.Find("btn-rate").gameObject.SetActive(false);
                bottomPanel.Find("btn-next").gameObject.SetActive(true);
                bottomPanel.Find("btn-share").gameObject.SetActive(true);
            }
        }

        // With Facebook unavailable, share is hidden regardless of the branches above.
        if (!Constants.isFacebookAvaiable)
        {
            bottomPanel.Find("btn-share").gameObject.SetActive(false);
        }

        bottomPanel = null;
    }

    public void EnableMole()
    {

    }

    public IEnumerator UpdateLevelData()
    {
        // Resets the score label and, when the completed level is the newest, unlocks the next
        // level or episode. It then runs SetTitleText, refreshes the score after 0.1 s and runs
        // OtherPopUpCode 0.5 s after that.
        ScoreText.text = "0";
        int CurrentEpisodeLastLevel = 0;

        if (UserProfile.CurrentLevel <= UserProfile.TotalLevels)
        {
            LevelUpdated = false;
            // Looks up, in the episode table, the last level number of the completed level's
            // episode.
            CurrentEpisodeLastLevel = UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details =>
                    Details._episodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, false))._lastLevelNumber;

            // Only a win on the newest unlocked level moves progress forward. For example, winning
            // level 35 while 35 is the newest unlocks 36; on the final level nothing is unlocked.
            if (UserProfile.CurrentLevel == UserProfile.LastUnlokedLevel)
            {
                int nextLevel = UserProfile.CurrentLevel + 1;
                nextLevel = nextLevel >= UserProfile.TotalLevels ? UserProfile.TotalLevels : nextLevel;

                if (UserProfile.CurrentLevel != UserProfile.TotalLevels)
                {
                    LevelUpdated = true;
                    UserProfile.SetLastUnlokedLevel(nextLevel);

                    if (EpisodeScreenManager.instance != null)
                    {
                        EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                    }
                }
            }

            // An episode unlocks when the completed level ends its episode, a new level was just
            // unlocked, and the stored "unlockedEpisode" is below the episode of the new
            // LastUnlokedLevel. For example, if episode 2 ends at 30, winning 30 unlocks 31; if 31
            // is in episode 3 and the stored value is 2, episode 3 is flagged.
            if (UserProfile.CurrentLevel == CurrentEpisodeLastLevel && LevelUpdated)
            {
                if (UserProfile.CurrentLevel != UserProfile.TotalLevels &&
                    PlayerPrefs.GetInt("unlockedEpisode", 1) < UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, false))
                {
                    // With an episode screen the unlock goes into its EpisodeData; otherwise the
                    // number is held in StackManager.UnlockEpisodeNumber, which OnEnable resets to
                    // -1.
                    if (EpisodeScreenManager.instance != null)
                    {
                        EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
                        EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, false);
                        EpisodeScreenManager.instance.EpisodeData._unlockEpisode = true;
                    }
                    else
                    {
                        StackManager.Instance.UnlockEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, false);
                    }

                    // Stores the finished episode's completion time and the next episode's start
                    // time, each as a DateTime.ToBinary value written in decimal.
                    PlayerPrefs.SetString("Episode_" + UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, false) + "_CompleteTime",
                        GetCurrentTimeStamp());

                    PlayerPrefs.SetString("Episode_" + UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, false) + "_StartTime",
                        GetCurrentTimeStamp());
                }
            }
            else if (UserProfile.CurrentLevel == CurrentEpisodeLastLevel && UserProfile.CurrentLevel == UserProfile.TotalLevels && EpisodeScreenManager.instance != null &&
                PlayerPrefs.GetInt("LastLevelComplete_" + UserProfile.TotalLevels, 0) == 0)
            {
                // On the game's last level the episode flag is raised only once; the
                // "LastLevelComplete_" key blocks later repeats.
                EpisodeScreenManager.instance.EpisodeData._unlockEpisode = true;
                PlayerPrefs.SetInt("LastLevelComplete_" + UserProfile.TotalLevels, 1);
            }
        }

        // Runs before the first yield, meaning it runs inside OnEnable's StartCoroutine call.
        SetTitleText();
        yield return new WaitForSeconds(0.1f);

        if (levData != null)
        {
            ScoreText.text = GameProcess.instance.TotalLevelScore.ToString("##,#", CultureInfo.InvariantCulture);
        }

        yield return new WaitForSeconds(0.5f);

        // Popup decisions come 0.6 s after enabling, once the reward and buttons are already on
        // screen.
        OtherPopUpCode();
    }

    string GetCurrentTimeStamp()
    {
        return UnbiasedTime.Instance.Now().ToBinary().ToString();
    }

    void OtherPopUpCode()
    {
        // Offline, no popup is considered, but the last line still sets isLoadAllDetails, which
        // enables the buttons.
        if (UserProfile.instance.isInternetAvailable())
        {
            // An interstitial shows only when ads are enabled, the level is the newest or one
            // behind it, the level is at least 20, this session is past the stored
            // "WatchVideoSession", the level has reached "NextShowInterstitialAds", and an ad is
            // loaded.
            if (Constants.isAdMobAdsEnable && (GetCurrentLevel + 1) >= UserProfile.LastUnlokedLevel && GetCurrentLevel >= 20 &&
                SessionManager.Instance.SessionCount > PlayerPrefs.GetInt("WatchVideoSession", -1) && GetCurrentLevel >= PlayerPrefs.GetInt("NextShowInterstitialAds", 0) &&
                AdMobController_Interstitial.Instance.IsAdAvailable())
            {
                // Spaces interstitials at least three levels apart: one shown at level 25 blocks
                // the next until level 28.
                PlayerPrefs.SetInt("NextShowInterstitialAds", GetCurrentLevel + 3);
                AdMobController_Interstitial.Instance.ShowInterstitial();
            }

            // LastUnlokedLevel has already been raised, so ">= LastUnlokedLevel - 1" matches the
            // newest level, just like the OnEnable test. On the final level nothing was raised and
            // the test also holds. Remove affects only this showing's list.
            if (GetCurrentLevel >= (UserProfile.LastUnlokedLevel - 1) && RateUsPopupFrequency.Contains(GetCurrentLevel)
                && PlayerPrefs.GetInt("RateUsDone", 0) == 0)
            {
                StackManager.Instance.SpawnUIScreen("ReviewGame", false);
                RateUsPopupFrequency.Remove(GetCurrentLevel);
            }
            else if (Constants.isFacebookAvaiable && FacebookPopupFrequency.Contains(GetCurrentLevel) && FacebookManager.Instance.isFBInitialized)
            {
                if (!FacebookManager.Instance.isUserLoggedIn() && Constants.isFacebookAvaiable)
                {
                    StackManager.Instance.SpawnUIScreen("FacebookLogin", false);
                }
                else if (Constants.isFacebookAvaiable && Constants.isFacebookAvaiable)
                {
                    BragFriend();
                }
            }
            else if (Constants.isFacebookAvaiable && Constants.isFacebookAvaiable)
            {
                BragFriend();
            }
        }
        // The buttons stay locked until this point whenever OnEnable found a popup due.
        isLoadAllDetails = true;
    }

    public void BragFriend()
    {
        // Cleared first, so the AllowBrag test below reads 0.
        PlayerPrefs.SetInt("AllowBrag", 0);
        // The player's own entry in the friends list. When it is absent the index is -1 and
        // nothing happens.
        int meIndex = FacebookManager.Instance.lstPlayingFriendsData.FindIndex(f => f.id == FacebookManager.Instance.MeId);

        // A brag needs Facebook, the player's own entry, internet, a level above the last bragged
        // "BragLevel", and a level that is not the final one.
        if (Constants.isFacebookAvaiable && meIndex > -1 && UserProfile.instance.isInternetAvailable() && GetCurrentLevel > PlayerPrefs.GetInt("BragLevel", 0) && GetCurrentLevel != UserProfile.TotalLevels)
        {
            // Taken from the player's own entry (meIndex): its LastUnlockedLevel minus one. An own
            // value of 36, for example, gives 35, and the completed level must be at least 35.
            int lastFriendUnlockedLevel = FacebookManager.Instance.lstPlayingFriendsData[meIndex].LastUnlockedLevel - 1;
            if (FacebookManager.Instance.isUserLoggedIn() && GetCurrentLevel >= lastFriendUnlockedLevel && PlayerPrefs.GetInt("AllowBrag", 0) == 0)
            {
                // A list with only the player in it skips to the reset of "NumberOfBrag".
                if (FacebookManager.Instance.lstPlayingFriendsData.Count > 1)
                {
                    // Friends, other than the player, whose progress is at or beyond the completed
                    // level.
                    List<PlayingFriendsData> data = FacebookManager.Instance.lstPlayingFriendsData.FindAll(
                        f => f.LastUnlockedLevel >= GetCurrentLevel && f.id != FacebookManager.Instance.MeId);

                    if (data.Count > 0)
                    {
                        PlayerPrefs.SetInt("NumberOfBrag", 0);
                        // Friends stopped exactly at this level. If any exist, the
                        // ahead-of-friends screen opens for this level, and "BragLevel" is
                        // recorded so the same level cannot trigger it again.
                        List<PlayingFriendsData> emptydata = FacebookManager.Instance.lstPlayingFriendsData.FindAll(f => f.LastUnlockedLevel == GetCurrentLevel && f.id != FacebookManager.Instance.MeId);

                        if (emptydata.Count > 0)
                        {
                            GameObject g = StackManager.Instance.SpawnUIScreen("Facebook-AheadOfFriends", false);
                            g.GetComponent<FacebookAheadFriend>().SetAhedadFriendData(GetCurrentLevel);
                            PlayerPrefs.SetInt("BragLevel", GetCurrentLevel);
                        }
                    }
                    else
                    {
                        // No friend at or past this level: "BragLevel" is recorded only on the
                        // first such pass, and "NumberOfBrag" then stays 1 until a later level
                        // finds friends there.
                        if (PlayerPrefs.GetInt("NumberOfBrag", 0) == 0)
                        {
                            PlayerPrefs.SetInt("BragLevel", GetCurrentLevel);
                        }

                        PlayerPrefs.SetInt("NumberOfBrag", 1);
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("NumberOfBrag", 0);
                }
            }
        }
    }

    #region Implemented Methods

    /// <summary>
    /// Required by INavigationController; this screen does nothing when a transition finishes.
    /// </summary>
    public void OnCompleteTransition()
    {
    }
    #endregion

    #region ButtonMethodsAndMethodStructure

    public void OnLikeLevelButtonPressed()
    {
        // Sends a like (1) for the current level once per showing; the dislike handler below
        // shares the same flag and sends -1.
        if (!isLevelStatusReceived)
        {
            isLevelStatusReceived = true;
            UIAudioController.Instance.PlayButtonTapSound();
            UserProfile.instance.SetLevelLikeStatus(UserProfile.CurrentLevel, 1);
        }
    }

    public void OnDislikeLevelButtonPressed()
    {
        if (!isLevelStatusReceived)
        {
            isLevelStatusReceived = true;
            UIAudioController.Instance.PlayButtonTapSound();
            UserProfile.instance.SetLevelLikeStatus(UserProfile.CurrentLevel, -1);
        }
    }

    public void OnNextButtonPressed(Transform clickedButton)
    {
        // The button works only after the input lock ends and the popup decisions are done.
        if (InputController.canInput && isLoadAllDetails)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            playLevelWithoutEpisode = true;

            // With an episode screen, Next asks it for the boost screen and withholds the
            // level-unlock effect while fewer than 5 levels are unlocked. Without one,
            // "LaunchBoost" is set once.
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;

                if (UserProfile.LastUnlokedLevel < 5)
                {
                    EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
                }
            }
            else if (PlayerPrefs.GetInt("LaunchBoost") == 0)
            {
                PlayerPrefs.SetInt("LaunchBoost", 1);
            }

            int episodeLastLevel = UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, false))._lastLevelNumber;

            // CallBoost is false when this level ended its episode and was the newest
            // (LastUnlokedLevel already sits one past it), or when the episode is the game's last.
            // It is then forced false once more than 6 levels are unlocked, so the boost appears
            // only early on. For example, winning level 3 for the first time in mid-episode leaves
            // LastUnlokedLevel at 4, and CallBoost becomes true.
            if ((episodeLastLevel == UserProfile.CurrentLevel && UserProfile.CurrentLevel == (UserProfile.LastUnlokedLevel - 1)
               || (episodeLastLevel == UserProfile.TotalLevels)))
            {
                StackManager.Instance.CallBoost = false;
            }
            else
            {
                StackManager.Instance.CallBoost = true;
            }

            if (UserProfile.LastUnlokedLevel > 6)
            {
                StackManager.Instance.CallBoost = false;
            }

            pressedNext = true;

            // Advances the current level. Outside creator mode it never goes past TotalLevels;
            // creator mode advances without that bound and also sets LevelName.
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {
                if (!GamePlayUI.withCreator)
                {
                    if (UserProfile.CurrentLevel + 1 <= UserProfile.TotalLevels)
                    {
                        UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);

                        // After a replay, where no new level was unlocked, the episode number
                        // follows the new current level. After an unlock, the episode values
                        // UpdateLevelData set are kept.
                        if (!LevelUpdated && EpisodeScreenManager.instance != null)
                        {
                            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, false);
                        }
                    }
                }
                else
                {
                    UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
                    UserProfile.LevelName = UserProfile.CurrentLevel.ToString();
                }
            }
            else if (!GamePlayUI.withCreator)
            {
                if (UserProfile.CurrentLevel + 1 <= UserProfile.TotalLevels)
                {
                    UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
                    if (!LevelUpdated && EpisodeScreenManager.instance != null)
                    {
                        EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, false);
                    }
                }
            }
            else
            {
                UserProfile.SetCurrentLevel(UserProfile.CurrentLevel + 1);
                UserProfile.LevelName = UserProfile.CurrentLevel.ToString();
            }

            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            // The stars are snapped to rest first; the screen closes after 0.5 s, matching the
            // input lock.
            StopStarAnimation();
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnrateClick(Transform clickedButton)
    {
        if (InputController.canInput && isLoadAllDetails)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Pink_button_type_1);
            // Opens the store review page 0.5 s after the tap sound.
            Invoke("Onrate", 0.5f);
        }
    }

    void Onrate()
    {
        UserProfile.instance.OpenApplicationReviewPage();
    }

    public void OnShareButtonPressed(Button clickedButton)
    {
        if (InputController.canInput && isLoadAllDetails)
        {
            InputController.Instance.DisableInputForDelay(.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1);
            // Sharing starts 0.5 s after the tap, the same length as the input lock.
            Invoke("ShareButtonClickCalled", 0.5f);
        }
    }

    void ShareButtonClickCalled()
    {
        // Offline, the connection screen opens with isConnectionCalled false. Online, a logged-in
        // player shares at once and a logged-out one gets the connection screen; the pending share
        // is kept in isShareButtonClick.
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject g = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, .5f);
            g.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else
        {
            isShareButtonClick = true;

            if (FacebookManager.Instance.isUserLoggedIn())
            {
                ShareDialogCalled();
            }
            else
            {
                StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, .5f);
            }
        }
    }

    void OnLoginCompleted(bool isSuccess)
    {
        // Handler for the static login event. It opens the share dialog 0.5 s later only when
        // login succeeded after share was pressed here, and clears the flag either way.
        if (isSuccess && isShareButtonClick)
        {
            Invoke("ShareDialogCalled", 0.5f);
        }

        isShareButtonClick = false;
    }

    void ShareDialogCalled()
    {
        if (FacebookManager.Instance.isUserLoggedIn())
        {
            // Stays 1 until OnShareCompleted reports success; OnDisable logs a failed share if the
            // popup closes first.
            facebooksharestatus = 1;
            int objectiveType = (int)GamePlayUI.instance.thisLevelObjective;
            int reward = 1;
            List<int> rewards = new List<int>(new int[] { 1, 3, 4, 5, 6, 8, 9, 11, 14 });
            // The index runs from 0 to 8 and picks one banner number. Index 2, for example, gives
            // banner 4 and "level_completed_banner_4.jpg".
            int cRandom = UnityEngine.Random.Range(0, rewards.Count);

            if (cRandom > -1)
            {
                reward = rewards[cRandom];
            }

            string FB_Banner = FacebookManager.Instance.FBBanner_Path + "level_completed_banner_" + reward + ".jpg";
            FacebookManager.Instance.ShareMessage("Level " + GetCurrentLevel + " Completed", "I've completed Level " + GetCurrentLevel +
                " in Gummy Paradise by RV AppStudios!", FacebookManager.Instance.FBStoreLink, FB_Banner, OnShareCompleted);
        }
    }

    void OnShareCompleted(bool isDone)
    {
        // Marks the share done and records a successful level-complete share in the database.
        if (isDone)
        {
            facebooksharestatus = 2;
            DataBaseManager.Instance.InsertSharingData("LevelComplete", "Facebook", false, true);
        }
    }

    public bool OnBackButton()
    {
        // Before the popup decisions are done, this returns false and does nothing. Afterwards it
        // hides the hard-level particle, leaves the Facebook panel and returns true.
        if (isLoadAllDetails)
        {
            GetComponent<ResetHardLevelDesign>().txtHardParticle.SetActive(false);
            transform.Find("LevelComplete-Content/FacebookContainer").GetComponent<FacebookPanel>().ExitFacebookPanel();
            return true;
        }
        else
        {
            return false;
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput && isLoadAllDetails)
        {
            // Leaving through Close clears playLevelWithoutEpisode, but only when an episode
            // screen exists.
            if (EpisodeScreenManager.instance != null)
            {
                playLevelWithoutEpisode = false;
            }

            InputController.Instance.DisableInputForDelay(.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            StopStarAnimation();
            Invoke("OnClose", 0.5f);
        }
    }

    void OnClose()
    {
        // Hides the stars (a second call does nothing) before the stack manager closes this
        // screen.
        DisableStars();
        StackManager.Instance.OnBackButtonPressed(true);
    }
    #endregion

    void OnDisable()
    {
        // Resets everything one showing set up: stars, button gate, event subscriptions, vote flag
        // and the shared score state.
        DisableStars();
        isLoadAllDetails = false;
        // Puts the flying stars back at their start positions; star 1 starts at a different point
        // from stars 2 and 3.
        star1.Find("star-active").GetComponent<RectTransform>().anchoredPosition = new Vector2(-330f, -694f);
        star2.Find("star-active").GetComponent<RectTransform>().anchoredPosition = new Vector2(-900f, -1300f);
        star3.Find("star-active").GetComponent<RectTransform>().anchoredPosition = new Vector2(-900f, -1300f);
        StopCoroutine("StarAnimationnew");
        FacebookManager.OnLoginCompleted -= OnLoginCompleted;

        if (GamePlayUI.instance != null)
        {
            GamePlayUI.instance.ShowPauseButton(0f);
        }

        isLevelStatusReceived = false;
        star1.Find("star-active").gameObject.SetActive(false);
        star2.Find("star-active").gameObject.SetActive(false);
        star3.Find("star-active").gameObject.SetActive(false);

        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;
        // Clears GameProcess's high-score flag and level score so the next completion starts from
        // zero.
        GameProcess.instance.isHighScore = false;
        GameProcess.instance.TotalLevelScore = 0;

        // A share dialog that opened but never reported success is logged as an unsuccessful
        // share.
        if (facebooksharestatus == 1)
        {
            DataBaseManager.Instance.InsertSharingData("LevelComplete", "Facebook", false, false);
        }

        // Releases the orientation lock.
        OrientationDetector.Instance.UnlockOrientation(true);
    }
}
