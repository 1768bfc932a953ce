/*
 * Celebration popup after a gem purchase. Start looks up the product's "gems" reward and shows the
 * balance as it was before the reward. One second later a coroutine plays sounds, triggers the
 * reward animation, shows particles and stars, flashes a mask and finally shows the full current
 * balance. On disable it can open the rescue screen, and it also pops a shop screen that is left
 * on top of the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using LannoLin;
using LannoLin.Controllers;
using System.Collections.Generic;
using System.Globalization;

public class PurchaseSuccess : MonoBehaviour
{
    #region -- Variables --
    public Transform RewardAnimation;
    public GameObject Gems_Particle;
    public AudioClip bagOpen;
    public AudioClip bagZoom;
    public AudioClip rewardSound;
    public AudioClip shakeSound;
    public AudioClip coinCollectSound;
    int PurchaseCoinValue;
    public Text txt_coin;
    /// <summary>
    /// Key passed to InAppDataManager; it must name a product whose rewards include a "gems" entry.
    /// </summary>
    public string ProductId = string.Empty;
    [HideInInspector]
    public bool doOpenRescue = false;

    /// <summary>
    /// Running displayed balance used by UpdateCoinData.
    /// </summary>
    int CurrBal;

    #endregion

    #region --Monobehaviour Callbacks--

    void OnDisable()
    {
        if (doOpenRescue)
        {
            GamePlayUI.instance.OpenRescueScreen();
        }
        // If the screen now on top is a shop, it is closed too, so the player also returns past
        // the shop.
        if (Singleton<StackManager>.Instance.PeekScreen() != null)
        {
            string name = Singleton<StackManager>.Instance.PeekScreen().name;
            if (name.Contains("ShopScreen"))
            {
                Singleton<StackManager>.Instance.OnBackButtonPressed();
            }
        }
    }

    void Start()
    {
        var skudata=Singleton<InAppDataManager>.Instance.GetSkuDataForKey(ProductId);
        List<PurchaseRewards> rewarddatalist = skudata.purchaserewardsdata;
        PurchaseCoinValue = rewarddatalist.Find(o => o.rewardtype == "gems").rewardvalue;
        // Example: a balance of 1500 after buying a 500-gem pack shows "1,000" until the coroutine
        // ends and then "1,500". The "##,#" format with the invariant culture groups thousands
        // with commas.
        CurrBal = UserProfile.GemsBalance - PurchaseCoinValue;
        txt_coin.text = (UserProfile.GemsBalance - PurchaseCoinValue).ToString("##,#", CultureInfo.InvariantCulture);
        Invoke("startGirlAnim", 1);
        Singleton<FlurryController>.Instance.LogFlurryScreen("Gems_Purchase_Success");
    }

    /// <summary>
    /// Steps the displayed balance by an eighth of the reward per call; integer division turns 500
    /// into 62. When the next step would pass the real balance, the real balance is shown instead,
    /// so the text never overshoots.
    /// </summary>
    void UpdateCoinData()
    {
        txt_coin.text = (CurrBal + (PurchaseCoinValue / 8)).ToString("##,#", CultureInfo.InvariantCulture);
        CurrBal = CurrBal + (PurchaseCoinValue / 8);
        if (CurrBal + (PurchaseCoinValue / 8) > UserProfile.GemsBalance)
        {
            txt_coin.text = UserProfile.GemsBalance.ToString("##,#", CultureInfo.InvariantCulture);
        }
    }

    void startGirlAnim()
    {
        // Started by name, so StopCoroutine with the same string can stop it.
        StartCoroutine("StartRewardAnimation");
    }

    IEnumerator StartRewardAnimation()
    {
        if(AudioManager.isSoundEnabled)
            this.transform.audioSource().PlayOneShot(shakeSound);
        yield return new WaitForSeconds(0.2f);
        RewardAnimation.GetComponent<Animator>().SetTrigger("StartAnimation");
        yield return new WaitForSeconds(0.8f);
        Gems_Particle.SetActive(true);
        if (AudioManager.isSoundEnabled)
            this.transform.audioSource().PlayOneShot(coinCollectSound);
        if (AudioManager.isSoundEnabled)
            this.transform.audioSource().PlayOneShot(rewardSound);
        Vector3 pos = transform.Find("btn-gems/Image-coins").position;
        // The animator is disabled after its trigger has had 0.8 seconds to play, which holds its
        // current pose.
        RewardAnimation.GetComponent<Animator>().enabled = false;

        transform.Find("MainContent/Content/stars").gameObject.SetActive(true);
        // The mask object is shown for 0.15 seconds as a short flash, and the final balance
        // follows 0.8 seconds later.
        RewardAnimation.Find("mask-object").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        RewardAnimation.Find("mask-object").gameObject.SetActive(false);
        yield return new WaitForSeconds(0.8f);
        txt_coin.text = (UserProfile.GemsBalance).ToString("##,#", CultureInfo.InvariantCulture);
    }
    #endregion

    #region --User Actions--
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay*2);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
    }

    public void OnOKPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay*2);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.None);
            // OK closes after 0.1 seconds, while input stays locked for twice the usual delay.
            Invoke("OnClose", 0.1f);
        }
    }
    #endregion

    #region --General Actions--

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }

    #endregion
}
