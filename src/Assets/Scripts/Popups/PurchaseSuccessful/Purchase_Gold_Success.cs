/*
 * Celebration popup after a gold purchase. It follows the gem version but reads the "gold" reward
 * through GetSkuDataForKey1 and uses the currency balance. Start shows the balance minus the
 * reward. After one second a coroutine plays sounds, triggers the reward animation, turns on
 * particles and stars, flashes a mask and shows the full balance. Both buttons pop the screen
 * stack; OK does so after the input-lock delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LannoLin;
using LannoLin.Controllers;
using System.Collections.Generic;
using System.Globalization;

public class Purchase_Gold_Success : MonoBehaviour
{
    #region -- Variables --
    public Transform RewardAnimation;
    public GameObject Coins_Particle;
    public AudioClip bagOpen;
    public AudioClip bagZoom;
    public AudioClip rewardSound;
    public AudioClip shakeSound;
    public AudioClip coinCollectSound;
    int PurchaseCoinValue;
    public Text txt_coin;
    /// <summary>
    /// Must name a product whose rewards include a "gold" entry.
    /// </summary>
    public string ProductId = string.Empty;

    int CurrBal;

    #endregion

    #region --Monobehaviour Callbacks--

    void Start()
    {
        var skudata = Singleton<InAppDataManager>.Instance.GetSkuDataForKey1(ProductId);
        List<PurchaseRewards> rewarddatalist= skudata.purchaserewardsdata;
        PurchaseCoinValue = rewarddatalist.Find(o => o.rewardtype == "gold").rewardvalue;
        // Example: a currency balance of 12000 after a 2000-gold pack shows "10,000" first and
        // "12,000" once the coroutine finishes.
        CurrBal = UserProfile.CurrencyBalance - PurchaseCoinValue;
        txt_coin.text = (UserProfile.CurrencyBalance - PurchaseCoinValue).ToString("##,#", CultureInfo.InvariantCulture);
        Invoke("startGirlAnim", 1);
        Singleton<FlurryController>.Instance.LogFlurryScreen("Coins_Purchase_Success");
    }

    /// <summary>
    /// Adds one eighth of the reward per call; integer division turns 2000 into 250. It falls back
    /// to the real balance when the next step would exceed it.
    /// </summary>
    void UpdateCoinData()
    {
        txt_coin.text = (CurrBal + (PurchaseCoinValue / 8)).ToString("##,#", CultureInfo.InvariantCulture);
        CurrBal = CurrBal + (PurchaseCoinValue / 8);
        if (CurrBal + (PurchaseCoinValue / 8) > UserProfile.CurrencyBalance)
        {
            txt_coin.text = UserProfile.CurrencyBalance.ToString("##,#", CultureInfo.InvariantCulture);
        }
    }

    void startGirlAnim()
    {
        // Started by name, so it can also be stopped by name.
        StartCoroutine("StartRewardAnimation");
    }

    IEnumerator StartRewardAnimation()
    {
        if (AudioManager.isSoundEnabled)
            this.transform.audioSource().PlayOneShot(shakeSound);
        yield return new WaitForSeconds(0.2f);
        RewardAnimation.GetComponent<Animator>().SetTrigger("StartAnimation");
        yield return new WaitForSeconds(0.8f);
        if (AudioManager.isSoundEnabled)
            this.transform.audioSource().PlayOneShot(rewardSound);
        Vector3 pos = transform.Find("btn-coins/Image-coins").position;
        // Stops the animator after 0.8 seconds of play, holding its pose, and the coin particles
        // start at the same moment.
        RewardAnimation.GetComponent<Animator>().enabled = false;
        Coins_Particle.SetActive(true);

        transform.Find("MainContent/Content/stars").gameObject.SetActive(true);
        if (AudioManager.isSoundEnabled)
            this.transform.audioSource().PlayOneShot(coinCollectSound);
        // The mask shows for 0.15 seconds, then 0.8 seconds pass before the final balance is
        // written.
        RewardAnimation.Find("mask-object").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        RewardAnimation.Find("mask-object").gameObject.SetActive(false);
        yield return new WaitForSeconds(0.8f);
        txt_coin.text = (UserProfile.CurrencyBalance).ToString("##,#", CultureInfo.InvariantCulture);
    }
    #endregion

    #region --User Actions--
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
    }

    public void OnOKPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);
            // OK closes after the input-lock interval; the close button closes at once.
            Invoke("OnClose", Constants.inputDisableDelay);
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
