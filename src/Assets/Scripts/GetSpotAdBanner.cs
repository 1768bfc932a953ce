/*
 * Shows the cross-promotion banner that was shown last, as either its big or small sprite, and
 * resizes the Image to fit it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetSpotAdBanner : MonoBehaviour
{
    public bool doGetBigBanner;
    private Image img_banner;
    void OnEnable ()
    {
        img_banner = GetComponent<Image>();
        // The 0.1 second delay means the banner is read a moment after enabling, not in the same
        // frame.
        Invoke("GetBanner", 0.1f);
    }
    void GetBanner()
    {
        if (doGetBigBanner)
        {
            img_banner.sprite = Singleton<CrossPromotionBannerManager>.Instance.LastShowedBanner.BigBanner;
        }
        else
        {
             img_banner.sprite = Singleton<CrossPromotionBannerManager>.Instance.LastShowedBanner.SmallBanner;
        }
        img_banner.SetNativeSize();
    }
}
