/*
 * Places friends' profile pictures above the level buttons on the episode map, but only for
 * friends whose last unlocked level falls inside the current episode. FacebookEpisodeFriendsData
 * subscribes to the friends-level fetch event and the logout event while enabled. Each refresh
 * destroys the frames it built before and then creates one frame per distinct level.
 * FacebookImageUpdator is attached to a frame's image when that friend's picture is not downloaded
 * yet. It listens for download completion and swaps in the sprite when the friend id matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class FacebookEpisodeFriendsData : MonoBehaviour
{
    public GameObject MultipleFriendsFrame;
    public GameObject SingleFriendFrame;

    /// <summary>
    /// Frames that the last refresh parented under level buttons; DestroyAllObjects destroys them
    /// before each rebuild and on logout.
    /// </summary>
    private List<GameObject> fb_Display = new List<GameObject>();

	/// <summary>
	/// Subscribes only when the Facebook feature flag is on, and OnDisable unsubscribes under the
	/// same flag, so each subscription is matched by an unsubscription.
	/// </summary>
	void OnEnable () 
	{
		if(Constants.isFacebookAvaiable)
		{
            DataBaseManager.OnFriendsLastUnlockedLevelFetched += HandleOnFriendsLastUnlockedLevelFetched;
            FacebookManager.OnLogoutCompleted += OnLogoutCompleted;
		}
	}

    void OnLogoutCompleted(bool obj)
    {
        DestroyAllObjects();
    }
	
    void OnDisable()
    {

        if (Constants.isFacebookAvaiable)
        {
            DataBaseManager.OnFriendsLastUnlockedLevelFetched -= HandleOnFriendsLastUnlockedLevelFetched;
            FacebookManager.OnLogoutCompleted -= OnLogoutCompleted;
        }
    }
    void DestroyAllObjects()
    {
        if(fb_Display.Count>0)
        {
            foreach (var item in fb_Display)
            {
                Destroy (item);    
            }

        }
    }

    /// <summary>
    /// Public entry that builds the frames on demand instead of waiting for the fetch event.
    /// </summary>
    public void ShowFriendsData()
    {
        if(Constants.isFacebookAvaiable)
        {
            HandleOnFriendsLastUnlockedLevelFetched();
        }
    }
    /// <summary>
    /// Each rebuild clears the old frames and hides the moving object's multiple-friend marker
    /// first, so stale frames never outlive a refresh. Frames are built only if the user is logged
    /// in and the playing-friends list has more than one entry.
    /// </summary>
    void HandleOnFriendsLastUnlockedLevelFetched()
    {
        DestroyAllObjects();
        EpisodeScreenManager.instance._movingObject.GetComponent<EpisodeScreenFrameMove>().DisableMultipleFriend();
        if(Constants.isFacebookAvaiable && (Singleton<FacebookManager>.Instance.isUserLoggedIn()) && Singleton<FacebookManager>.Instance.lstPlayingFriendsData.Count > 1)
        {

            List<PlayingFriendsData> friendsData = new List<PlayingFriendsData>();

            // Level range of the current episode: with 20 levels per episode and episode 3,
            // StartLevel is 41 and EndLevel is 60.
            int StartLevel = (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber-1) * UserProfile.EpisodeTotalLevels + 1;
            int EndLevel = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber * UserProfile.EpisodeTotalLevels;
            // Keeps friends in that range and drops the entry whose id is the user's own.
            List<PlayingFriendsData> _mylist = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindAll(f => f.LastUnlockedLevel >= StartLevel && f.LastUnlockedLevel <= EndLevel && f.id != Singleton<FacebookManager>.Instance.MeId);
           
            friendsData.Clear();
            foreach (var item in _mylist)
            {
                friendsData.Add(new PlayingFriendsData(item.id, item.name, item.LastUnlockedLevel));
            }
            if (friendsData.Count > 0)
            {
                // Sorting puts friends on the same level next to each other, so the _pre check
                // creates one frame per level. _pre starts at 0, and levels are at least 1, so the
                // first friend always creates a frame.
                friendsData = friendsData.OrderBy(data => data.LastUnlockedLevel).ToList();
                GameObject _frame;
                int _pre = 0;
                int _epNumber = 0;
                foreach (var mlist in friendsData)
                {
                    if (_pre != mlist.LastUnlockedLevel)
                    {
                        _pre = mlist.LastUnlockedLevel;
                        if (_pre < UserProfile.TotalLevels)
                        {
                            // Rounds up to the episode number: with 20 levels per episode, level
                            // 40 gives 2 and level 41 gives 2 + 1 = 3. At or above TotalLevels,
                            // plain division is used.
                            int _extra = (_pre % UserProfile.EpisodeTotalLevels == 0) ? 0 : 1;
                            _epNumber = _pre / UserProfile.EpisodeTotalLevels + _extra;
                        }
                        else
                        {
                            _epNumber = _pre / UserProfile.EpisodeTotalLevels;
                        }
                        // Counts the friends sharing this level; more than one selects the
                        // multiple-friends frame. The frame's name records that count and the
                        // level, and the picture comes from the first friend in the sorted group.
                        int _extraFrame = friendsData.FindAll(data => data.LastUnlockedLevel == mlist.LastUnlockedLevel).Count;
                        if (_extraFrame > 1)
                        {
                            _frame = Instantiate (MultipleFriendsFrame);
                            _frame.gameObject.SetActive(false);
                            _frame.name = "FBLevelFRImg_" + _extraFrame + "_" + _pre;

                            if (mlist.isImageDownloaded)
                            {
                                          
                                _frame.transform.Find("user_fb_Image").GetComponent<Image>().sprite = mlist.sprite;
                            }
                            else
                            {
                                
                                _frame.transform.Find("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = mlist.id;
    
                            }


                        }
                        else
                        {
                            // For a lone friend, the frame type depends on whether the level
                            // equals the player's own last unlocked level.
                            if (_pre == UserProfile.LastUnlokedLevel)
                            {
                                _frame = Instantiate (MultipleFriendsFrame);

                            }
                            else
                            {
                                _frame = Instantiate (SingleFriendFrame);
                            }
                            _frame.gameObject.SetActive(false);
                            _frame.name = "FBLevelFRImg_1_" + _pre;

                            if (mlist.isImageDownloaded)
                            {
                                _frame.transform.Find("user_fb_Image").GetComponent<Image>().sprite = mlist.sprite;
                            }
                            else
                            {
                                _frame.transform.Find("user_fb_Image").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = mlist.id;

                            }


                        }
                        _frame.transform.Find("user_fb_Image").gameObject.SetActive(true);

                        // Position of the level within its episode, used to find the child named
                        // "Level-N". With 20 levels per episode, level 45 in episode 3 gives 45 -
                        // 20 * 2 = 5; levels in the first episode use the level number directly.
                        int _location = 1;
                        if (_pre > UserProfile.EpisodeTotalLevels)
                        {
                            _location = _pre - UserProfile.EpisodeTotalLevels * (_epNumber - 1);
                        }
                        else
                        {
                            _location = _pre;
                        }

                        //For Last Unlocked Level Box
                        if (UserProfile.LastUnlokedLevel == _pre)
                        {
                            // On the player's current level, the moving object's multiple-friend
                            // marker is shown instead, so the new frame is destroyed and not
                            // tracked.
                            EpisodeScreenManager.instance._movingObject.GetComponent<EpisodeScreenFrameMove> ().EnableMultipleFriend();
                            Destroy (_frame);
                            _frame = null;
                        }

                        else if (EpisodeScreenManager.instance._container_episodeLevel != null)
                        {
                            // Parents the frame under the matching level button without keeping
                            // its world transform, and moves it to first sibling so it draws
                            // behind the button. It is then placed 100 units up through
                            // anchoredPosition3D and only afterwards activated.
                            _frame.transform.SetParent(EpisodeScreenManager.instance._container_episodeLevel.transform.Find("Level-" + _location), false); 
                            _frame.GetComponent<RectTransform>().SetAsFirstSibling();
                            _frame.transform.localScale = Vector3.one;
                            _frame.transform.position = EpisodeScreenManager.instance._container_episodeLevel.transform.Find("Level-" + _location).transform.position; 
                            _frame.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, 100, 0);
                            _frame.gameObject.SetActive(true);

                            // Tracked so the next refresh or a logout destroys it.
                            fb_Display.Add(_frame);
                            _frame = null;
                        }
                        else
                        {
                            // With no level container in the scene, the frame has nowhere to go
                            // and is discarded.
                            Destroy (_frame);
                            _frame = null;
                        }
                        

                    }

                }
            }
        }
        

        
    }
}

/// <summary>
/// Sets an Image's sprite from FacebookManager's friend list once the picture for Fb_Id reports as
/// downloaded.
/// </summary>
public class FacebookImageUpdator : MonoBehaviour {

    /// <summary>
    /// When true, a successful update also hides the "frame/image" child of the parent.
    /// </summary>
    [HideInInspector]
    public bool isMapProgress = false;
    public string Fb_Id = string.Empty;
    /// <summary>
    /// Subscribes first and then checks at once, in case the picture finished before this component
    /// was enabled. When it is added through AddComponent on an active object, OnEnable runs before
    /// Fb_Id is assigned, so the immediate check only helps on later re-enables.
    /// </summary>
    void OnEnable()
    {
        FacebookManager.OnImageDownloadCompleted +=OnImageDownloadCompleted;
        if(Fb_Id!=string.Empty)
        {
            OnImageDownloadCompleted(Fb_Id);
        }
    }
    private void OnDisable()
    {
        FacebookManager.OnImageDownloadCompleted -=OnImageDownloadCompleted;
    }
    /// <summary>
    /// Ignores completions for other ids. It looks up the friend by id in the shared list and
    /// copies the sprite only if that entry is marked downloaded.
    /// </summary>
    void OnImageDownloadCompleted(string uid)
    {
        if(Fb_Id == uid)
        {
            int index = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == uid);
            if(index>-1)
            {
                if(Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index].isImageDownloaded)
                {
                    GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[index].sprite;
                    if (isMapProgress)
                    {
                        transform.parent.Find("frame/image").gameObject.SetActive(false);
                    }                  

                }
            }

        }
        
    }
   


}
