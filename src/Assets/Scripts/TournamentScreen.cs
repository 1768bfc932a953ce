/*
 * Builds the tournament leaderboard each time the screen opens. Enabling it asks
 * TournamentController for the player list, shows a loading bar with a timed fallback, and waits
 * for the list-fetched event, which hides the bar and calls FillData. FillData destroys the rows
 * it cloned last time and then fills one row per entry. It clones UserContainer as a template for
 * other players and reuses PlayerContainer for the local player, whose rank and total score also
 * go into PlayerDetails. A failed data fetch pops the screen off the stack, and both event
 * handlers are attached in OnEnable and removed in OnDisable.
 */
#region NameSpaceRegion
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
#endregion
public class TournamentScreen : MonoBehaviour
{
    /// <summary>
    /// PlayerContainer is the single fixed row for the local player, and UserContainer is a
    /// template copied for every other player, with its copies placed under its parent.
    /// PlayerDetails holds the picture, rank text and total score for the local player.
    /// </summary>
    public Transform PlayerContainer,PlayerDetails,UserContainer;
    /// <summary>
    /// Indexed by rank minus one for ranks 1 to 4, so each list needs at least four sprites; the
    /// last sprite of each list serves the lower ranks.
    /// </summary>
    public List<Sprite> BadgeImages,GiftBoxImages;
    public GameObject loadingBar;
    /// <summary>
    /// Rows cloned by the last FillData call, kept so the next call can destroy them before
    /// rebuilding.
    /// </summary>
    List<GameObject> lstObjects = new List<GameObject>();

    private void FillData()
    {
        // Cancels the pending timed DisableLoading that EnableLoading scheduled, since the list
        // has now arrived.
        CancelInvoke("DisableLoading");

        foreach(GameObject o in lstObjects)
        {
            Destroy(o);
        }
        lstObjects.Clear();
        // With a null or empty list the old clones are still destroyed but nothing new is drawn,
        // and PlayerContainer keeps whatever it showed before.
        if (Singleton<TournamentController>.Instance.lstTournamentPlayersDetails != null && Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count>0)
        {
            // num is the rank written on the row and tIndex points into the list of distinct
            // scores; both start at first place.
            int num=1;
            int tIndex = 0;
            if (Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count > 1)
            {
                // Distinct keeps first-occurrence order, so the walk below relies on the list
                // being ordered with equal scores next to each other.
                List<int> lstDifferentScores = Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();

                for (int i=0; i<Singleton<TournamentController>.Instance.lstTournamentPlayersDetails.Count; i++)
                {
                    Transform obj;
                    TournamentPlayersDetails o = Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[i];
                    // Competition ranking: a row that shares the current distinct score keeps the
                    // previous rank, and a new score takes the row's position plus one. Scores 50,
                    // 50, 30, 30, 10 give ranks 1, 1, 3, 3, 5.
                    if (lstDifferentScores[tIndex] == Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[i].Score)
                    {
                     num = num;
                    }
                    else {
                        tIndex++;
                        num = (i + 1);
                    }
                    // Other players get a fresh copy of the template, recorded in lstObjects, with
                    // unit scale and zero anchored position set after reparenting.
                    if (o.Unique_Id != UserProfile.uniqueId)
                    {
                        obj = Instantiate(UserContainer.gameObject).transform;
                        lstObjects.Add(obj.gameObject);
                        obj.SetParent(UserContainer.parent);
                        obj.localScale = Vector3.one;
                        obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    }
                    else
                    {
                        // The local player's row is not cloned, so the cleanup above never
                        // destroys it; it is moved to the end of its parent's children.
                        obj = PlayerContainer;
                        // A profile picture is shown only when the player is logged in and their
                        // own id is in the friends data. A downloaded sprite is used at once;
                        // otherwise a FacebookImageUpdator is added with the player's id, and in
                        // both cases the default image is hidden.
                        if(Singleton<FacebookManager>.Instance.isUserLoggedIn())
                        {
                            int x = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == Singleton<FacebookManager>.Instance.MeId);
                            if (x > -1)
                            {
                                if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[x].isImageDownloaded)
                                {
                                    PlayerDetails.Find("img-frame/user-img").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[x].sprite;
                                }
                                else
                                {
                                    PlayerDetails.Find("img-frame/user-img").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = Singleton<FacebookManager>.Instance.MeId;
                                }
                                PlayerDetails.Find("img-frame").GetComponent<Image>().enabled = true;
                                PlayerDetails.Find("img-frame/user-img").gameObject.SetActive(true);
                                PlayerDetails.Find("img-frame/default-img").gameObject.SetActive(false);
                            }
                        }
                        // PlayerDetails shows the shared rank followed by a dot, and the
                        // controller's total score rather than this entry's score.
                        PlayerDetails.Find("txt-userNumber").GetComponent<Text>().text = num + ".";
                        PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<TournamentController>.Instance.TournamentTotalScore.ToString();
                        obj.SetAsLastSibling();
                    }
                    obj.gameObject.SetActive(true);
                    // Re-enabled on every row because ranks above 10 switch the gift frame off
                    // below.
                    obj.Find("img-frame").gameObject.SetActive(true);
                    // Ranks 1 to 4 use their own badge and gift sprites. Ranks 5 to 10 use the
                    // last badge and the last gift, shrunk to 0.9, and rank 11 and beyond keep the
                    // last badge and hide the gift; for example, rank 7 gets BadgeImages[Count-1]
                    // and GiftBoxImages[Count-1].
                    if (num < 5)
                    {
                        obj.Find("badge").GetComponent<Image>().sprite = BadgeImages[num-1];
                        obj.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[num - 1];
                        obj.Find("img-frame").GetComponent<Image>().SetNativeSize();
                    }
                    else
                    {
                        obj.Find("badge").GetComponent<Image>().sprite = BadgeImages[BadgeImages.Count-1];
                        if (num < 11)
                        {
                            obj.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                            obj.Find("img-frame").GetComponent<Image>().SetNativeSize();
                            obj.Find("img-frame").transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                        }
                        else
                        {
                            obj.Find("img-frame").gameObject.SetActive(false);

                        }
                    }
                    obj.Find("badge/txt-badge").GetComponent<Text>().text = num.ToString();
                    obj.Find("txt-name").GetComponent<Text>().text = o.Name;


                    obj.Find("reward-panel/txt-reward").GetComponent<Text>().text = o.Score.ToString();
                }
            }
            else
            {
                // With a single entry, that entry is drawn in the local player's row under the
                // name from UserProfile rather than the entry's name. num stays 1, so the first
                // badge and gift sprites are used.
                Transform obj = PlayerContainer;
                if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
                {
                    int x = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == Singleton<FacebookManager>.Instance.MeId);
                    if (x > -1)
                    {
                        if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[x].isImageDownloaded)
                        {
                            PlayerDetails.Find("img-frame/user-img").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[x].sprite;
                        }
                        else
                        {
                         PlayerDetails.Find("img-frame/user-img").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = Singleton<FacebookManager>.Instance.MeId;
                        }
                        PlayerDetails.Find("img-frame").GetComponent<Image>().enabled = true;
                        PlayerDetails.Find("img-frame/user-img").gameObject.SetActive(true);
                        PlayerDetails.Find("img-frame/default-img").gameObject.SetActive(false);
                    }
                }
                PlayerDetails.Find("txt-userNumber").GetComponent<Text>().text = num + ".";
                PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<TournamentController>.Instance.TournamentTotalScore.ToString();
                obj.SetAsLastSibling();
                obj.gameObject.SetActive(true);
                obj.Find("img-frame").gameObject.SetActive(true);
                if (num < 5)
                {
                    obj.Find("badge").GetComponent<Image>().sprite = BadgeImages[num - 1];
                    obj.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[num - 1];
                }
                else
                {
                    obj.Find("badge").GetComponent<Image>().sprite = BadgeImages[BadgeImages.Count-1];
                    obj.Find("img-frame").gameObject.SetActive(false);
                }
                obj.Find("badge/txt-badge").GetComponent<Text>().text = num.ToString();
                obj.Find("txt-name").GetComponent<Text>().text = UserProfile.UserName;
                // The score still comes from the single list entry.
                obj.Find("reward-panel/txt-reward").GetComponent<Text>().text =  Singleton<TournamentController>.Instance.lstTournamentPlayersDetails[0].Score.ToString();
            }
        }
    }

    public void OnCloseButtonClick(Transform clickedButton)
    {
        // Taps are ignored while input is blocked, and blocking it again for half a second stops a
        // second tap from closing another screen.
        if (LannoLin.Controllers.InputController.canInput)
        {
           Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
       
    }
    private void OnClose()
    {
        // Pops this screen through the stack manager.
        Singleton<LannoLin.Controllers.StackManager>.Instance.OnBackButtonPressed(true);

    }

    private void OnEnable()
    {
        // Input is blocked for a second while the screen opens and the list request goes out.
        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(1f);
        Singleton<TournamentController>.Instance.GetUsersList();
        EnableLoading();
        TournamentController.OnTournamentUserListFetched += TournamentController_OnTournamentUserListFetched;
        TournamentController.OnTournamentDataFetched += TournamentController_OnTournamentDataFetched;
    }

    /// <summary>
    /// A false result closes the screen; a true one leaves it waiting for the user-list event.
    /// </summary>
    private void TournamentController_OnTournamentDataFetched(bool obj)
    {
        if(!obj)
        {
            Singleton<LannoLin.Controllers.StackManager>.Instance.OnBackButtonPressed(true);
        }
    }

    private void TournamentController_OnTournamentUserListFetched()
    {
        DisableLoading();
        FillData();
    }

    /// <summary>
    /// The tournament events are static, so removing the handlers stops them from calling into this
    /// screen while it is disabled.
    /// </summary>
    private void OnDisable()
    {
        TournamentController.OnTournamentUserListFetched -= TournamentController_OnTournamentUserListFetched;
        TournamentController.OnTournamentDataFetched -= TournamentController_OnTournamentDataFetched;
    }

    void EnableLoading()
    {
        if (loadingBar != null)
        {
            loadingBar.SetActive(true);
        }
        // Hides the bar after UserProfile.DefaultThresoldTime seconds even if no list arrives;
        // FillData cancels this timer when the list does arrive.
        Invoke("DisableLoading", UserProfile.DefaultThresoldTime);
    }

    /// <summary>
    /// Null-checked so the screen still works with no loading bar assigned.
    /// </summary>
    void DisableLoading()
    {
        if (loadingBar != null)
        {
            loadingBar.SetActive(false);
        }
    }
}
