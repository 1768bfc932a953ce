/*
 * Shows the player's Facebook picture in a frame on the episode screen when they are logged in and
 * the image is downloaded, and the plain frame otherwise. OnEnable applies the current state at
 * once, then listens to FacebookManager for image downloads and logouts while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovingFreamEpisodeScreen : MonoBehaviour {

	void Start () {
	}

    void OnEnable()
    {
        // Without Facebook the events are never subscribed, matching the same check in OnDisable.
        if (Constants.isFacebookAvaiable)
        {
            FacebookManager.OnImageDownloadCompleted += OnImageDownloadCompleted;
            FacebookManager.OnLogoutCompleted += OnLogoutCompleted;
            if (Singleton<FacebookManager>.Instance.isUserLoggedIn())
            {
                OnImageDownloadCompleted(Singleton<FacebookManager>.Instance.MeId);
            }
            else
            {
                OnLogoutCompleted(true);
            }
        }
        else
        {
            OnLogoutCompleted(true);
        }
    }

    void OnLogoutCompleted(bool status)
    {
        transform.Find("Content/regular-frame").gameObject.SetActive(true);
        transform.Find("Content/Frame").gameObject.SetActive(false);
        transform.Find("Content/user_fb_Image").gameObject.SetActive(false);
    }

    void OnDisable()
    {
        if (Constants.isFacebookAvaiable)
        {
            FacebookManager.OnImageDownloadCompleted -= OnImageDownloadCompleted;
            FacebookManager.OnLogoutCompleted -= OnLogoutCompleted;
        }
    }

    void OnImageDownloadCompleted(string uid)
    {
        // Downloads for other users are ignored; if the player's own entry is missing or its image
        // is not yet downloaded, the frame is left as it was.
        if (Singleton<FacebookManager>.Instance.MeId == uid)
        {
            int index = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == Singleton<FacebookManager>.Instance.MeId);
            if (index > -1)
            {
                if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index].isImageDownloaded)
                {
                    transform.Find("Content/regular-frame").gameObject.SetActive(false);
                    transform.Find("Content/Frame").gameObject.SetActive(true);
                    transform.Find("Content/user_fb_Image").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index].sprite;
                    transform.Find("Content/user_fb_Image").gameObject.SetActive(true);
                }
            }
        }
    }
}
