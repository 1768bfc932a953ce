/*
 * Cross-promotion popup for another game. Start reads the title and id of the last banner shown by
 * CrossPromotionBannerManager, picks a store link by title and logs the screen view. Download
 * marks the title as clicked in PlayerPrefs, removes the banner, closes the popup and opens the
 * link; closing instead leaves clickstatus at 0. Whenever the popup is disabled, it reports the
 * title, banner id, source and click status to DataBaseManager.
 */
using System;
using UnityEngine;

public class TryOtherGameScreen:MonoBehaviour
{
    public GameObject BtnSpotAd;
    /// <summary>
    /// Stays 0 until the download button is used, then becomes 1; it is sent in OnDisable.
    /// </summary>
    private int clickstatus;

    [HideInInspector]
    public string clickedfrom="EpisodeBanner";

    string url = "market://details?id=com.lannolin.match3_balloon_puzzle_game&referrer=utm_source%3Dspotad%26utm_campaign%3Dicecreamparadise";
    int bannerId = 1;
    string gametitle = "BP";
	void Start () {
       
	    gametitle = Singleton<CrossPromotionBannerManager>.Instance.LastShowedBanner.GameTitle.ToUpper();
        // The banner id text is parsed with 0 passed as the fallback.
        bannerId = ExtentionMenthods.TryParseInt(Singleton<CrossPromotionBannerManager>.Instance.LastShowedBanner.BannerId, 0);
        // The title is upper-cased above, and titles other than BP and ICP keep the link set in
        // the field.
        if (gametitle=="BP")
        {
            url = "market://details?id=com.lannolin.match3_balloon_puzzle_game&referrer=utm_source%3Dspotad%26utm_campaign%3Dicecreamparadise";
        }
        else if (gametitle == "ICP")
        {
            url = "market://details?id=com.lannolin.ice.cream.paradise.match3&referrer=utm_source%3Dspotad%26utm_campaign%3Dicecreamparadise";
        }
	    Singleton<FlurryController>.Instance.LogFlurryScreen("Spot_Ad_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
	}

    public void OnDownloadPressed(Transform clickedButton)
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            Invoke("OnDownload", 0.5f);
        }
    }
    void OnDownload()
    {
        if(BtnSpotAd!=null)
        BtnSpotAd.SetActive(false);
        PlayerPrefs.SetInt("Clicked_" + gametitle, 1);
        // Set before the popup closes, so the report sent on disable can carry the click.
        clickstatus = 1;
        Singleton<CrossPromotionBannerManager>.Instance.RemoveClickedBanner();
        OnClose();
        Application.OpenURL(url);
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
    private void OnClose()
    {
        Singleton<LannoLin.Controllers.StackManager>.Instance.OnBackButtonPressed(true);

    }

    void OnDisable()
    {
        Singleton<DataBaseManager>.Instance.UpdateCrossPlatformAdsData(gametitle, bannerId, clickedfrom, clickstatus);
    }
}
