/// <summary>
/// Where a cross-promotion banner was clicked (TryOtherGameScreen.clickedfrom, counted in gp_crossplatform banners data).
/// </summary>
public class AdsManager
{
    /// <summary>
    /// Uses the default numbering 0, 1, 2, so reordering changes each value's underlying int.
    /// </summary>
    public enum BannerClickedFrom
    {
        EpisodeBanner,
        LevelComplete,
        LifeController
    }
}
