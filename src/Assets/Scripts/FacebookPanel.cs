/*
 * Builds and runs a friends leaderboard panel for the current level. OnEnable clears old rows and
 * subscribes to login, friends-list, score and user-change events. It then shows either a connect
 * prompt or the friends list, and after a short delay shows the portrait or landscape layout.
 * CheckFriendsData rebuilds the rows, either at once from FacebookManager's cached level records
 * or after asking DataBaseManager for scores, whose completion event calls it again. Each row
 * button stores a list index in its GameObject name, and the delayed invite and send-life handlers
 * parse that index back to choose the friend who gets an app request.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Holds a friend who can be invited. FillFriendsData shows the cached sprite when
/// isImageDownloaded is set; otherwise it hands the id to a FacebookImageUpdator on the row's
/// picture.
/// </summary>
public class InvitableFriendsData
{
    public string id { get; set; }
    public string name { get; set; }
    public bool is_silhouette { get; set; }
    public string url { get; set; }

    public bool isImageDownloaded = false;
    public Sprite sprite;

    public InvitableFriendsData(string _id, string _name, bool _is_silhouette, string _url)
    {
        this.id = _id;
        this.name = _name;
        this.is_silhouette = _is_silhouette;
        this.url = _url;
    }
}

/// <summary>
/// Holds a friend who already plays, matched by id against the FB_Id of FriendsLevelData records
/// when the ranked rows are built.
/// </summary>
public class PlayingFriendsData
{
    public string id { get; set; }
    public string name { get; set; }
    public string url { get; set; }
    public int LastUnlockedLevel { get; set; }

    public bool isImageDownloaded = false;
    public Sprite sprite;

    public bool canSendLife = false;
    public string uniqueId = string.Empty;
    /// <summary>
    /// Time of the last "send_life" request from the local player to this friend, as returned by
    /// GameDataManager; it is used only inside the constructor.
    /// </summary>
    private double storeTimeStamp = default(double);

    /// <summary>
    /// Works out canSendLife for every friend except the local player, whose entry keeps the
    /// default false.
    /// </summary>
    public PlayingFriendsData(string _id, string _name, string _url)
    {
        this.id = _id;
        this.name = _name;
        this.url = _url;
        string LocalPlayerId = Singleton<FacebookManager>.Instance.MeId; 

        // When the stored ServerUserId is missing or equals its default, the local id becomes that
        // same default string, so the comparison and timestamp lookup below use it instead of
        // MeId.
        if (PlayerPrefs.GetString("ServerUserId", "1111111") == "1111111")
        {
            LocalPlayerId = "1111111";
        }

        if (LocalPlayerId != this.id)
        {
            canSendLife = false;
            storeTimeStamp = Singleton<GameDataManager>.Instance.Get_RequestTimeStamp(LocalPlayerId, this.id, "send_life");
            // A life can be sent once the current timestamp has passed the stored one plus the
            // hours window. For example, stored 1000 plus window 3600 gives 4600, and a current
            // value of 5000 leaves 400 > 0, so canSendLife becomes true.
            if (Singleton<FacebookManager>.Instance.currentFbTimestamp - (storeTimeStamp + Singleton<FacebookManager>.Instance.hours) > 0.0)
            {
                canSendLife = true;
            }
        }
    }

    /// <summary>
    /// Sets only the id, name and level; url stays null and canSendLife stays false, so rows built
    /// from entries made this way never show an active life button.
    /// </summary>
    public PlayingFriendsData(string _id, string _name, int _lastlevel)
    {
        this.id = _id;
        this.name = _name;
        this.LastUnlockedLevel = _lastlevel;
    }
}

/// <summary>
/// Plain holder for one incoming app request and its sender; nothing in this panel reads it.
/// </summary>
public class AppRequestsData
{
    public string request_id { get; set; }
    public string sender_uid { get; set; }
    public string data { get; set; }
    public string senderName { get; set; }
    public string requestType { get; set; }
    public string dataValue { get; set; }
    public AppRequestsData(string _request_id, string _sender_uid, string _data, string _senderName, string _requestType, string _dataValue)
    {
        this.request_id = _request_id;
        this.sender_uid = _sender_uid;
        this.data = _data;
        this.senderName = _senderName;
        this.requestType = _requestType;
        this.dataValue = _dataValue;
    }
}

/// <summary>
/// Pairs a user id with a picture URL; nothing in this panel reads it.
/// </summary>
public class ImageUrlDownload
{
    public string uid;
    public string userUrl;

    public ImageUrlDownload(string _uid, string _userUrl)
    {
        this.uid = _uid;
        this.userUrl = _userUrl;
    }
}

/// <summary>
/// Keeps the portrait and landscape containers in step, because the login state and row contents
/// can change while either layout is showing.
/// </summary>
public class FacebookPanel : MonoBehaviour
{
    public GameObject go_Landscape;
    public GameObject go_Portrait;

    // Panel Portrait
    public GameObject FacebookConnectContainer;
    public GameObject FacebookFriendsListContainer;
    public Transform FacebookFriendsPanel;
    public Transform FacebookFriendsPanelTemplate;

    // Panel Landscape
    public GameObject FacebookConnectContainer_Landscape;
    public GameObject FacebookFriendsListContainer_Landscape;

    // Other stuff
    public GameObject BtnInvite;
    public GameObject BtnInvite_Lanscape;
    /// <summary>
    /// Remembers the button that was tapped between the tap handler and its Invoke half a second
    /// later. OnSuccessfulMessageSent and OnSuccessfulInvite read or clear it.
    /// </summary>
    Transform lifeButton;
    Transform inviteButton;

    public Text txtScore;
    public Text txtScore_Landscape;

    /// <summary>
    /// Cached in OnEnable; the orientation code switches its constraint between a fixed column
    /// count and a fixed row count.
    /// </summary>
    GridLayoutGroup gridlayout;
    /// <summary>
    /// When FacebookManager holds fewer than two playing friends, adds 15 generated friends (ids
    /// "1230" to "12314") at level 15. Each gets 15 level records for levels 1 to 15, with random
    /// scores from 2500 to 15823, because the int Random.Range upper bound is exclusive.
    /// </summary>
    void AddFriendDetails()
    {
        if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Count < 2)
        {
            for (int i = 0; i < 15; i++)
            {
                PlayingFriendsData _data = new PlayingFriendsData("123" + i,
                                                    "abc" + i,
                                                    15);
                Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Add(_data);

                for (int j = 0; j < 15; j++)
                {
                    Singleton<FacebookManager>.Instance.lstFriendsLevelData.Add(new FriendsLevelData("123" + i, j+1, UnityEngine.Random.Range(2500, 15824), "123" + i));
                }
            }
        }
    }

    #region OPEN / CLOSE PANELS

    /// <summary>
    /// Does all setup only when Constants.isFacebookAvaiable is true; otherwise it deactivates its
    /// own GameObject.
    /// </summary>
    void OnEnable()
    {
      
        if (Constants.isFacebookAvaiable)
        {
            // Destroys only active children, so inactive children under the list are kept. Destroy
            // is deferred to the end of the frame.
            foreach (Transform _child in FacebookFriendsPanel)
            if (_child.gameObject.activeSelf)
                Destroy(_child.gameObject);

            gridlayout = FacebookFriendsPanel.GetComponent<GridLayoutGroup>();

            #region ADD EVENTS

            // These subscriptions are removed in OnDisable, but only when FacebookManager.Instance
            // is not null and Facebook is available.
            DataBaseManager.OnFriendsLevelScoreCompleted += OnFriendsScoreFetched;
            DataBaseManager.OnUserChanged += OnUserChanged;
            FacebookManager.OnLoginCompleted += OnLoginCompleted;
            FacebookManager.OnPlayingFriendsListReceived += OnPlayingFriendsListReceivedEvent;

            #endregion

            // Sets container and invite-button visibility before any rows are built, because
            // FillFriendsData only builds rows while a list container is active.
            UpdateFacebookData();

            if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
            {
                CheckFriendsData(false);
            }
            else
            {
                LevelData _level = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
                txtScore.text = "0";
                txtScore_Landscape.text = "0";
                // Shows the local best score for the current level. The zero case keeps the "0"
                // set above, because the "##,#" format prints an empty string for zero.
                if (_level != null && _level.LevelScore > 0)
                {
                    txtScore.text = _level.LevelScore.ToString("##,#", CultureInfo.InvariantCulture);
                    txtScore_Landscape.text = _level.LevelScore.ToString("##,#", CultureInfo.InvariantCulture);
                }
            }           
             // Delays the layout choice and the orientation subscription by 0.3 seconds.
             Invoke("DisplayFacebookPanel", .3f);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows only the landscape root for LandscapeLeft; every other orientation, LandscapeRight
    /// included, gets the portrait root.
    /// </summary>
    void DisplayFacebookPanel()
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            go_Landscape.SetActive(true);
            go_Portrait.SetActive(false);
            // Resets the hidden root's position so its entry animation starts from a known place.
            // Portrait goes to (0, 0) and landscape to (300, -20).
            go_Portrait.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            // Moves the single shared row list into the visible container's "FriendList-Panel"
            // child. That child's parent is expected to hold the ScrollRect rebound below.
            FacebookFriendsPanel.SetParent(FacebookFriendsListContainer_Landscape.transform.Find("FriendList-Panel"), false);
            gridlayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        }
        else
        {
            go_Portrait.SetActive(true);
            go_Landscape.SetActive(false);
            go_Landscape.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(300f, -20f);
            FacebookFriendsPanel.SetParent(FacebookFriendsListContainer.transform.Find("FriendList-Panel"), false);
            gridlayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        }

        // Subscribed here rather than in OnEnable, so rotations before this delayed call do not
        // reach the handler.
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;


        FacebookFriendsPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        // Rebinds the ScrollRect to the list after the reparenting, because the list now sits
        // under a different scroll view.
        FacebookFriendsPanel.parent.GetComponent<ScrollRect>().content = FacebookFriendsPanel.GetComponent<RectTransform>();

        // Restarts the tween with id "0" on both roots; only the active root is visible.
        go_Portrait.GetComponent<DOTweenAnimation>().DORestartById("0");
        go_Landscape.GetComponent<DOTweenAnimation>().DORestartById("0");
    }

    public void ExitFacebookPanel()
    {
        go_Portrait.GetComponent<DOTweenAnimation>().DORestartById("Exits");
        go_Landscape.GetComponent<DOTweenAnimation>().DORestartById("Exits");
        // Plays the "Exits" tweens, then hides both roots 0.04 seconds later.
        Invoke("disablePanel", 0.04f);
    }

    void disablePanel()
    {
        go_Portrait.SetActive(false);
        go_Landscape.SetActive(false);
    }

    /// <summary>
    /// When the user changes, pops the top screen from StackManager. If that top screen is
    /// "Facebook-Connection" it pops twice, closing the connection screen and the screen beneath
    /// it. It then clears the episode's unlock and boost flags.
    /// </summary>
    void OnUserChanged(bool isChange)
    {
        if (isChange)
        {
            GameObject go = Singleton<StackManager>.Instance.PeekScreen();
            if (go != null)
            {
                if (go.name == "Facebook-Connection")
                {
                    Singleton<StackManager>.Instance.OnBackButtonPressed(true);
                }
                Singleton<StackManager>.Instance.OnBackButtonPressed(true);

                EpisodeScreenManager.instance.EpisodeData._unlockLevel = false;
                EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;

            }            
        }
    }

    /// <summary>
    /// Clears the rows on every disable, but unsubscribes only under the same condition that
    /// OnEnable needed to subscribe.
    /// </summary>
    void OnDisable()
    {
        foreach (Transform _child in FacebookFriendsPanel)
        if (_child.gameObject.activeSelf)
            Destroy(_child.gameObject);
        FacebookFriendsPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        if (Singleton<FacebookManager>.Instance != null && Constants.isFacebookAvaiable)
        {
            go_Landscape.SetActive(false);
            go_Portrait.SetActive(false);
            FacebookManager.OnLoginCompleted -= OnLoginCompleted;
            FacebookManager.OnPlayingFriendsListReceived -= OnPlayingFriendsListReceivedEvent;
            DataBaseManager.OnFriendsLevelScoreCompleted -= OnFriendsScoreFetched;
            DataBaseManager.OnUserChanged -= OnUserChanged;

            OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;
        }
    }
    #endregion

    #region Main

    void Start()
    {
        
    }

    /// <summary>
    /// Repeats the layout choice of DisplayFacebookPanel without resetting root positions or
    /// restarting tweens. It decides by the detector's current orientation and ignores the
    /// argument.
    /// </summary>
    public void HandleOnOrientationChangedLevelComplete(ScreenOrientation obj)
    {
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            go_Portrait.SetActive(false);
            go_Landscape.SetActive(true);
            FacebookFriendsPanel.SetParent(FacebookFriendsListContainer_Landscape.transform.Find("FriendList-Panel"), false);
            gridlayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        }
        else
        {
            go_Landscape.SetActive(false);
            go_Portrait.SetActive(true);
            FacebookFriendsPanel.SetParent(FacebookFriendsListContainer.transform.Find("FriendList-Panel"), false);
            gridlayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        }

        FacebookFriendsPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        FacebookFriendsPanel.parent.GetComponent<ScrollRect>().content = FacebookFriendsPanel.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Runs only while InputController.canInput is true and blocks input for 0.5 seconds, so a
    /// second tap cannot queue another connection screen.
    /// </summary>
    public void OnConnectButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect, true);
            Invoke("OnConnectButton", 0.5f);
        }
    }

    /// <summary>
    /// Spawns the connection screen either way. When offline, it sets isConnectionCalled to false
    /// on that screen's LoginToFacebook.
    /// </summary>
    void OnConnectButton()
    {
        if (!UserProfile.instance.isInternetAvailable()){
            GameObject go = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            go.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
    }

    /// <summary>
    /// Refreshes container visibility after any login attempt, whether or not it succeeded. The
    /// rows are rebuilt later, when the friends-list event arrives.
    /// </summary>
    void OnLoginCompleted(bool isSuccess)
    {
        
        UpdateFacebookData();
    }

    void OnPlayingFriendsListReceivedEvent(List<PlayingFriendsData> InvitableFriendsList)
    {
        // With AWSSync, the rows wait for DataBaseManager's score event, which reaches
        // CheckFriendsData through OnFriendsScoreFetched. Without it, the rows are filled from the
        // cached records now.
        if (Constants.AWSSync)
        {
            Singleton<DataBaseManager>.Instance.GetUserFriendsLevelsScore(UserProfile.CurrentLevel);
        }
        else
        {
            CheckFriendsData(false);
        }
    }

    void OnFriendsScoreFetched(bool result)
    {
        CheckFriendsData(result);
    }

    /// <summary>
    /// Every caller in this class passes no argument, so the visibility block always runs. The rows
    /// are cleared afterwards in every case.
    /// </summary>
    void UpdateFacebookData(bool doFillData = false)
    {   
       
        if (!doFillData)
        {
            // Offline, only the connect prompt shows in both layouts and both invite buttons are
            // hidden, whatever the login state.
            if (!UserProfile.instance.isInternetAvailable())
            {
                FacebookConnectContainer.SetActive(true);
                FacebookFriendsListContainer.SetActive(false);

                FacebookConnectContainer_Landscape.SetActive(true);
                FacebookFriendsListContainer_Landscape.SetActive(false);

                BtnInvite.SetActive(false);
                BtnInvite_Lanscape.SetActive(false);
            }
            else
            {
                bool isLoggedIn = Singleton<FacebookManager>.Instance.isUserLoggedIn();

                FacebookConnectContainer.SetActive(!isLoggedIn);
                FacebookFriendsListContainer.SetActive(isLoggedIn);

                FacebookConnectContainer_Landscape.SetActive(!isLoggedIn);
                FacebookFriendsListContainer_Landscape.SetActive(isLoggedIn);

                // When inviting is unavailable, the invite buttons are hidden and the portrait
                // list's offsetMax is set to (0, 10).
                if (Singleton<FacebookManager>.Instance.isInviteFriendAvaiable)
                {
                    BtnInvite_Lanscape.SetActive(isLoggedIn);
                    BtnInvite.SetActive(isLoggedIn);
                }
                else
                {
                    FacebookFriendsListContainer.transform.Find("FriendList-Panel").GetComponent<RectTransform>().offsetMax = new Vector2(0f,10f);
                    BtnInvite.SetActive(false);
                    BtnInvite_Lanscape.SetActive(false);
                }
            }
        }
        foreach (Transform _child in FacebookFriendsPanel)
            if (_child.gameObject.activeSelf)
                Destroy(_child.gameObject);
    }

    /// <summary>
    /// Clears the rows, then builds them or fetches scores first. The choice depends on whether
    /// friend records already exist for this level.
    /// </summary>
    void CheckFriendsData(bool doFillData)
    {
        foreach (Transform _child in FacebookFriendsPanel)
            if (_child.gameObject.activeSelf)
                Destroy(_child.gameObject);
        // Counts only other players' records for the current level; the local player's own record
        // does not count.
        List<FriendsLevelData> lstData = Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindAll(f => f.FB_Id != Singleton<FacebookManager>.Instance.MeId && f.LevelNo == UserProfile.CurrentLevel);
        
        if (doFillData || lstData.Count > 0)
        {
            FillFriendsData();
        }
        else
        {
            // Requests scores only when this level is not in lstFetchedLevelNo and AWSSync is set.
            // Otherwise it fills with whatever is cached, which may be nothing.
            int index = Singleton<FacebookManager>.Instance.lstFetchedLevelNo.FindIndex(f => f == UserProfile.CurrentLevel);
            if (index < 0)
            {
                if (Constants.AWSSync)
                {
                    Singleton<DataBaseManager>.Instance.GetUserFriendsLevelsScore(UserProfile.CurrentLevel); 
                }
                else
                {
                    FillFriendsData();
                }
            }
            else
            {
                FillFriendsData();
            }
        }
    }

    /// <summary>
    /// Builds the rows only while a friends list container is active. Either way, it resets the
    /// list position and the portrait container's position to (0, -2).
    /// </summary>
    void FillFriendsData()
    {
        if (FacebookFriendsListContainer.gameObject.activeSelf || FacebookFriendsListContainer_Landscape.gameObject.activeSelf)
        {
            int Order = 1;
           

            // Sorts all records for the current level by score from highest to lowest, the local
            // player's records included.
            List<FriendsLevelData> lstOrderedFriendsLevelData = Singleton<FacebookManager>.Instance.lstFriendsLevelData.FindAll(f => f.LevelNo == UserProfile.CurrentLevel).OrderByDescending(data => data.LevelScore).ToList<FriendsLevelData>();
            // GroupBy keeps the order in which each id first appears, so players stay ranked by
            // their best score. For example, A:900, B:700, A:500 gives A 900 first and B 700
            // second.
            List<FriendsLevelData> uniquePlayersLevelData = lstOrderedFriendsLevelData.GroupBy(f => f.FB_Id).Select(x => x.OrderByDescending(y => y.LevelScore).FirstOrDefault()).ToList<FriendsLevelData>();

        

            // With two or more distinct players, one ranked row is built per player. With one
            // player or none, the single-row branch below runs.
            if (uniquePlayersLevelData.Count > 1)
            {
                foreach (FriendsLevelData _data in uniquePlayersLevelData)
                {
                    Transform Panel = GameObject.Instantiate(FacebookFriendsPanelTemplate);
                    Panel.SetParent(FacebookFriendsPanel, false);
                    Panel.localScale = Vector3.one;
                    Panel.gameObject.SetActive(true);

                    // Looks up the player's profile by id. If no profile is found, the row keeps
                    // the template's name and picture and shows only the score and rank.
                    int index_friend = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == _data.FB_Id);
                    if (index_friend > -1)
                    {
                        if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index_friend].isImageDownloaded)
                        {
                            Panel.Find("Friend-image/Image-Profilepic").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index_friend].sprite;
                        }
                        else
                        {
                            // When the picture is not cached yet, the profile id is handed to a
                            // FacebookImageUpdator on the picture object.
                            Panel.Find("Friend-image/Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index_friend].id;
                        }

                        // Shows only the first word of the name, cut to six characters plus "...".
                        // For example, "Abcdefgh Ij" becomes "Abcdef...".
                        string friendName = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index_friend].name.Split(' ')[0];
                        if (friendName.Length > 6)
                        {
                            friendName = friendName.Substring(0, 6) + "...";
                        }

                        Panel.Find("Text-name").GetComponent<Text>().text = friendName;

                        // The local player's row shows neither life image. A friend shows the
                        // active life image only while canSendLife holds, and the disabled one
                        // otherwise.
                        if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index_friend].canSendLife && _data.FB_Id != Singleton<FacebookManager>.Instance.MeId)
                        {
                            Panel.Find("Image-Life").gameObject.SetActive(true);
                            // The rename stores the index into lstPlayingFriendsData, which
                            // SendMessages parses back from "LifeButton_3" as 3. That list must
                            // keep its order until the tap is handled.
                            Panel.Find("Image-Life").name = "LifeButton_" + index_friend;
                        }
                        else if (_data.FB_Id != Singleton<FacebookManager>.Instance.MeId)
                        {
                            Panel.Find("Image-Life-Disable").gameObject.SetActive(true);
                        }
                    }

                    // The "##,#" format prints an empty string for zero, so zero or negative
                    // scores are written as "0".
                    if (_data.LevelScore > 0)
                    {
                        Panel.Find("Text-score").GetComponent<Text>().text = _data.LevelScore.ToString("##,#", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        Panel.Find("Text-score").GetComponent<Text>().text = "0";
                    }

                    // Only the first row, the highest score, gets the crown.
                    if (Order == 1)
                    {
                        Panel.Find("Image-Crown").gameObject.SetActive(true);
                    }
                    Panel.Find("Text-rank").gameObject.SetActive(true);
                    Panel.Find("Text-rank").GetComponent<Text>().text = Order.ToString() + ".";

                    Order++;

                }
            }
            else
            {
                // Builds exactly one row, ranked "1." with no crown. Invite rows may follow it.
                Transform Panel = GameObject.Instantiate(FacebookFriendsPanelTemplate);
                Panel.SetParent(FacebookFriendsPanel, false);
                Panel.localScale = Vector3.one;
                Panel.gameObject.SetActive(true);

                if (uniquePlayersLevelData.Count > 0) {

                    int index_friend = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == uniquePlayersLevelData[0].FB_Id);

                    if (index_friend > -1)
                    {
                        if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index_friend].isImageDownloaded)
                        {
                            Panel.Find("Friend-image/Image-Profilepic").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index_friend].sprite;
                        }
                        else
                        {
                            Panel.Find("Friend-image/Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index_friend].id;
                        }

                        string friendName = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index_friend].name.Split(' ')[0];
                        if (friendName.Length > 6)
                        {
                            friendName = friendName.Substring(0, 6) + "...";
                        }

                        Panel.Find("Text-name").GetComponent<Text>().text = friendName;

                        // Repeats the emptiness check already made above, then formats the score
                        // the same way as in the ranked rows.
                        if (uniquePlayersLevelData.Count > 0 && uniquePlayersLevelData[0].LevelScore > 0)
                        {
                            Panel.Find("Text-score").GetComponent<Text>().text = uniquePlayersLevelData[0].LevelScore.ToString("##,#", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            Panel.Find("Text-score").GetComponent<Text>().text = "0";
                        }
                    }
                }
                else
                {
                    // With no records at all, the single row shows the localized "txtYou" text and
                    // the local score for this level. That score uses plain ToString, without
                    // digit grouping.
                    Panel.Find("Text-name").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txtYou");
                    LevelData _level = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
                    Panel.Find("Text-score").GetComponent<Text>().text = _level != null ? _level.LevelScore.ToString() : "0";
                }
                Panel.Find("Image-Crown").gameObject.SetActive(false);
                Panel.Find("Text-rank").gameObject.SetActive(true);
                Panel.Find("Text-rank").GetComponent<Text>().text = Order.ToString() + ".";
 
                // Invite rows are added only in the single-row case, and only when inviting is
                // enabled and the invitable list is not empty.
                if (Singleton<FacebookManager>.Instance.isInviteFriendAvaiable && Singleton<FacebookManager>.Instance.lstInvitableFriendsData.Count > 0)
                {
                    foreach (InvitableFriendsData _data in Singleton<FacebookManager>.Instance.lstInvitableFriendsData)
                    {
                        Transform Panel1 = GameObject.Instantiate(FacebookFriendsPanelTemplate);
                        Panel1.SetParent(FacebookFriendsPanel, false);
                        Panel1.localScale = Vector3.one;
                        Panel1.gameObject.SetActive(true);


                        // Shortens names with the same first-word, six-character rule as the
                        // ranked rows.
                        string friendName1 = _data.name.Split(' ')[0];
                        if (friendName1.Length > 6)
                        {
                            friendName1 = friendName1.Substring(0, 6) + "...";
                        }

                        Panel1.Find("Text-Invite-name").GetComponent<Text>().text = friendName1;
                        Panel1.Find("Text-Invite-name").gameObject.SetActive(true);

                        // Finds the first entry with this id, so duplicate ids share one index.
                        // The index is always found here, because _data comes from the same list.
                        int index_friend = Singleton<FacebookManager>.Instance.lstInvitableFriendsData.FindIndex(f => f.id == _data.id);
                        if (index_friend > -1)
                        {
                            if (_data.isImageDownloaded)
                            {
                                Panel1.Find("Friend-image/Image-Profilepic").GetComponent<Image>().sprite = _data.sprite;
                            }
                            else
                            {
                                Panel1.Find("Friend-image/Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = _data.id;
                            }
                        }

                        Panel1.Find("Image-Invite").gameObject.SetActive(true);
                        // Encodes the index into lstInvitableFriendsData, which OnSmallInviteClick
                        // parses from the name.
                        Panel1.Find("Image-Invite").name = "Invite_" + index_friend;

                        // Invite rows show only the invite name, the picture and the invite
                        // button; score and normal name are hidden.
                        Panel1.Find("Text-score").gameObject.SetActive(false);
                        Panel1.Find("Text-name").gameObject.SetActive(false);
                    }
                }
            }
        }
        FacebookFriendsPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        FacebookFriendsListContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -2f);
    }

    /// <summary>
    /// Uses the same input gate and 0.5-second delay as the connect button.
    /// </summary>
    public void OnInviteButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Circlebutton_orange, true);
            Invoke("OnInviteClick", 0.5f);
        }
    }

    /// <summary>
    /// Offline, it opens the connection screen; online, it opens the "Facebook-InviteFriends"
    /// screen.
    /// </summary>
    void OnInviteClick()
    {
        if (!UserProfile.instance.isInternetAvailable()) {
            GameObject go = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            go.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        } else
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-InviteFriends", false, true);
    }

    /// <summary>
    /// Remembers the tapped row button, so the delayed handler can read the friend index from its
    /// name.
    /// </summary>
    public void OnSmallInviteButtonClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            inviteButton = clickedButton;
            Invoke("OnSmallInviteClick", 0.5f);
        }
    }

    /// <summary>
    /// Does nothing if no button is stored. The stored button is cleared only after a successful
    /// invite, so it survives an offline attempt or a failed request.
    /// </summary>
    void OnSmallInviteClick()
    {
        if (inviteButton != null)
        {
            if (!UserProfile.instance.isInternetAvailable()) {
                GameObject go = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
                go.GetComponent<LoginToFacebook>().isConnectionCalled = false;
            } else {
                // Takes the text after the first underscore, for example "Invite_4" gives 4, and
                // uses it to index lstInvitableFriendsData.
                int friend_index = int.Parse(inviteButton.name.Split('_')[1]);
                string title = "Invite Friends!";
                string message = Singleton<FacebookManager>.Instance.MeName.Split(' ')[0] + " has invited you to play Gummy Paradise!";
                Singleton<FacebookManager>.Instance.SendAppRequest(title, message, "invite", Singleton<FacebookManager>.Instance.lstInvitableFriendsData[friend_index].id, OnSuccessfulInvite);
            }
        }
    }

    /// <summary>
    /// Clears the stored button only when the request was sent. On failure, the stored button is
    /// kept.
    /// </summary>
    void OnSuccessfulInvite(bool isRequestSent , List<object> lstFriendIds)
    {
        if (isRequestSent)
        {
            inviteButton = null;
        }
    }
    

    /// <summary>
    /// Stores the tapped life button, so the send can run after the 0.5-second delay.
    /// </summary>
    public void SendLifeButtonClicked(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            lifeButton = clickedButton;
            Invoke("OnSendLifeClick", 0.5f);
        }
    }

    /// <summary>
    /// Offline, opens the connection screen with isConnectionCalled false; online, sends the life
    /// request.
    /// </summary>
    void OnSendLifeClick()
    {
        if (!UserProfile.instance.isInternetAvailable()) {
            GameObject go = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            go.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else
            SendMessages();
    }

    /// <summary>
    /// Sends a "send_life" app request to the friend whose index is encoded in the button name,
    /// with OnSuccessfulMessageSent as the callback.
    /// </summary>
    void SendMessages()
    {
        if (lifeButton != null)
        {
            // "LifeButton_3" splits into "LifeButton" and "3", so index 3 picks the entry in
            // lstPlayingFriendsData.
            int friend_index = int.Parse(lifeButton.name.Split('_')[1]);
            string id = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[friend_index].id;
            string title = "Send Life!";
            string message = Singleton<FacebookManager>.Instance.MeName.Split(' ')[0] + " Sent You A Life In Gummy Paradise!";
            Singleton<FacebookManager>.Instance.SendAppRequest(title, message, "send_life", id, OnSuccessfulMessageSent);
        }
    }

    /// <summary>
    /// On success, swaps the row's active life image for its disabled sibling and clears the stored
    /// button. On failure, the row is left unchanged.
    /// </summary>
    void OnSuccessfulMessageSent(bool isMessageSent , List<object> lstFriendIds)
    {
        if (isMessageSent)
        {
            lifeButton.gameObject.SetActive(false);
            // Looks up the sibling through the parent, because the life button itself was renamed
            // when the row was built.
            lifeButton.parent.Find("Image-Life-Disable").gameObject.SetActive(true);
            lifeButton = null;
        }
    }
    #endregion
}
