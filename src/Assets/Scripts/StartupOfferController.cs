using LannoLin.Controllers;
using UnityEngine;

/// <summary>
/// The starter offer ("StartupScreen"): offered to users who never purchased, once per level result,
/// on the episode map and on the shop, until it has been shown MaxOfferShowCount times.
/// </summary>
public class StartupOfferController : Singleton<StartupOfferController>
{
    [HideInInspector]
    public int MaxOfferShowCount = 2;

    [HideInInspector]
    public bool isStartupOfferAvailable = false;

    [HideInInspector]
    public bool doShowPopup = false;

    [HideInInspector]
    public bool doShowOnEpisodeScreen = false;

    [HideInInspector]
    public bool doShowOnShopScreen = false;

    void Start()
    {
        CheckforStartupOffer();
    }

    /// <summary>
    /// At each session start: the offer is there for non-paying users while the catalogue has it.
    /// </summary>
    public void CheckforStartupOffer()
    {
        // The show count lives in PlayerPrefs, so it persists across sessions. The catalogue match
        // is a substring test on the sku.
        isStartupOfferAvailable = UserProfile.GetTotalInAppCount() == 0
            && GetOfferShowCount() < MaxOfferShowCount
            && Singleton<InAppDataManager>.Instance.InAppData.Exists(f => f.sku.Contains("startupoffer"));
        doShowOnEpisodeScreen = isStartupOfferAvailable;
        doShowOnShopScreen = isStartupOfferAvailable;
    }

    /// <summary>
    /// Availability is not checked here; callers gate on the doShow flags. Each call uses up one of
    /// the MaxOfferShowCount showings.
    /// </summary>
    public void ShowStartupOffer(bool isFromEpisodeScreen = true)
    {
        // Only the flag of the calling screen is cleared, so the offer can still show once on the
        // other screen.
        doShowPopup = false;
        if (isFromEpisodeScreen)
        {
            doShowOnEpisodeScreen = false;
        }
        else
        {
            doShowOnShopScreen = false;
        }
        PlayerPrefs.SetInt("StartupOfferShowCount", GetOfferShowCount() + 1);
        Singleton<StackManager>.Instance.SpawnUIScreen("StartupScreen", false, true);
        // The logged source follows the same flag that was cleared above.
        Singleton<DataBaseManager>.Instance.InsertStarterOfferData(isFromEpisodeScreen ? "EpisodeScreen" : "ShopScreen", 0);
    }

    public int GetOfferShowCount()
    {
        return PlayerPrefs.GetInt("StartupOfferShowCount", 0);
    }
}
