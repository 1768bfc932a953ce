/*
 * Shows the tournament result popup and pays out rank rewards. Start reads the user's rank and
 * total score from TournamentController, looks up that rank in the inspector-filled
 * Tournament_Reward table, reveals one icon per reward and sets the badge. Claiming waits half a
 * second, checks the connection, shows a loading bar and calls the controller's claim. Only on
 * success are the same table rewards granted and the popup closed. A rank of 0 shows no reward
 * icons or badge and grants nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// One row of the reward table, pairing a rank with the powers it earns; it is serializable so the
/// list can be edited in the inspector.
/// </summary>
[Serializable]
public class TournamentRewardDetails
{
    public int Rank;
    [SerializeField]
    public List<Rewards> RewardList = new List<Rewards>();

    public TournamentRewardDetails(int _Rank, List<Rewards> _RewardList)
    {
        Rank = _Rank;
        RewardList = _RewardList;
    }
    [Serializable]
    public class Rewards
    {
        /// <summary>
        /// PowerId 20 is treated as hours of infinite lives, and for any other id Count is added to
        /// the stored power count.
        /// </summary>
        public int PowerId;
        public int Count;
    }
}
public class Tournament_winner : MonoBehaviour
{
    int CurrentRank;
    int blastCount;
    public List<Sprite> BadgeSprites;
    [SerializeField]
    public List<TournamentRewardDetails> Tournament_Reward = new List<TournamentRewardDetails>();
    public Transform ObjectsContainer;
    public Transform badge;

    public AudioClip a_winner;
    public GameObject loadingBar;

    IEnumerator Start() { 
              
        Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(1f);
        CurrentRank = Singleton<TournamentController>.Instance.UserRank;
        blastCount = Singleton<TournamentController>.Instance.TournamentTotalScore;
        if (CurrentRank != 0)
        {
            // Only the first entry with a matching rank is used; if none matches, no reward icons
            // appear but the badge is still set.
            TournamentRewardDetails o = Tournament_Reward.Find(k => k.Rank == CurrentRank);
            if (o != null)
            {
                foreach (TournamentRewardDetails.Rewards r in o.RewardList)
                {
                    // Each PowerId needs a child named Reward- followed by the id under
                    // ObjectsContainer, because the result is used without a null check.
                    Transform powerIcon = ObjectsContainer.Find("Reward-" + r.PowerId);
                    powerIcon.gameObject.SetActive(true);
                    if (r.PowerId == 20)
                    {
                        powerIcon.Find("icon/text").GetComponent<Text>().text = r.Count + "h";
                    }
                    else
                    {
                        powerIcon.Find("icon/text").GetComponent<Text>().text = r.Count.ToString();
                    }
                }
            }
            // Ranks 1 to 3 have their own badge sprites at index rank minus one, and rank 4 and
            // above use the last sprite.
            if (CurrentRank < 4)
            {
                badge.GetComponent<Image>().sprite = BadgeSprites[CurrentRank - 1];
            }
            else
            {
                badge.GetComponent<Image>().sprite = BadgeSprites[BadgeSprites.Count - 1];
            }
            badge.Find("txt-badge").GetComponent<Text>().text = CurrentRank.ToString();
            badge.parent.Find("reward-panel/txt-blastCount").GetComponent<Text>().text = blastCount.ToString();
            badge.gameObject.SetActive(true);
        }
        // Rank 0 also passes this test, so the container shrinks to 0.8 for ranks 0, 1 and 2.
        if(CurrentRank<3)
        {
            ObjectsContainer.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        yield return new WaitForSeconds(1f);                   
    }
    public void OnClosePressed(Transform clickedButton)
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
    }

    public void OnClaimPressed(Button clickedButton)
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2, true);
            // Delayed to match the half-second input block, so the tap sound plays before the
            // claim starts.
            Invoke("OnClaim", 0.5f);
        }
    }
    void ShowLoading()
    {
        if (loadingBar != null)
        {
            // Fallback that hides the bar after 15 seconds if the claim never answers;
            // FinishLoading cancels it.
            Invoke("FinishLoading", 15f);
            loadingBar.gameObject.SetActive(true);
        }
    }
    void FinishLoading()
    {
        if (loadingBar != null)
        {
            loadingBar.gameObject.SetActive(false);
            CancelInvoke("FinishLoading");
        }
    }
    void OnClaim()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            // Re-enables input, shows the connection error and stops without sending a claim.
            Singleton<LannoLin.Controllers.InputController>.Instance.EnableInput();
            Singleton<LannoLin.Controllers.StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
            return;
        }
        ShowLoading();
        // The callback hides the loading bar first, whatever the outcome.
        Singleton<TournamentController>.Instance.CallClaim((status) =>
         {
             FinishLoading();
             if (status == DataBaseManager.RequestStatus.Success)
             {
                 if (CurrentRank != 0)
                 {
                     // Rewards are looked up again in the table, using the rank read in Start.
                     TournamentRewardDetails o = Tournament_Reward.Find(k => k.Rank == CurrentRank);
                     if (o != null)
                     {
                         foreach (TournamentRewardDetails.Rewards r in o.RewardList)
                         {
                             // Hours become seconds for the infinite-life timer, so a Count of 2
                             // starts a 7200-second timer. Other powers are added to the stored
                             // count, with false passed as the third argument.
                             if (r.PowerId != 20)
                                 UserProfile.instance.SetPowerCount(r.PowerId, UserProfile.instance.GetPowerCount(r.PowerId) + r.Count, false);
                             else
                                 Singleton<LifeController>.Instance.StartInfiniteTimer(r.Count * 60 * 60);
                         }
                     }
                 }
                 Singleton<LannoLin.Controllers.StackManager>.Instance.OnBackButtonPressed(true);
             }
             else
             {
                 Singleton<LannoLin.Controllers.StackManager>.Instance.ShowMessage("txt_error", "msg_internet", false);
             }
         }
        );
    }

    private void OnEnable()
    {
        // Pauses gameplay while the popup is shown, when a gameplay UI exists.
        if (GamePlayUI.instance)
        {
            GamePlayUI.instance.isGamePaused = true;
        }

    }

    private void OnDisable()
    {
       
    }

    private void OnClose()
    {
        Singleton<LannoLin.Controllers.StackManager>.Instance.OnBackButtonPressed(true);

    }
}
