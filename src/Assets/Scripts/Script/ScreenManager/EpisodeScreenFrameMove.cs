/*
 * Moves a marker frame along an episode map, plays the level-unlock animations, and switches the
 * frame between a plain border and the signed-in Facebook user's photo. MoveToPath and
 * SetPositionForFrame read progress from UserProfile and EpisodeScreenManager.instance, and both
 * hand level objects to SetLevelUnlockParticle, which places the manager's shared p_levelUnlock
 * effect and swaps a level's enable/disable children. Curvedpath, fetched in Start, carries the
 * frame to the next target. OnEnable subscribes to FacebookManager events and OnDisable removes
 * them, so the photo and logout handlers run only while this object is enabled.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections.Generic;
using System.Linq;
public class EpisodeScreenFrameMove : MonoBehaviour
{
    /// <summary>
    /// Only MoveToPath reads this: after the curve transit starts it waits duration - 0.8f, which
    /// is 0.4 seconds at 1.2, before the unlock step.
    /// </summary>
    float duration = 1.2f;
    public iTween.EaseType easeType;
    public AudioClip LevelUnlock1, LevelUnlock2;
    public Sprite NoPhoto;
    /// <summary>
    /// Stays null until Start runs, so MoveToPath must not reach the transit step before then.
    /// </summary>
    EpisodeFrameCurve Curvedpath = null;

    // Use this for initialization
    void Start()
    {
        Curvedpath = GetComponent<EpisodeFrameCurve>();
    }
    /// <summary>
    /// Reports visibility only while the episode screen is active, and reuses the logout handler so
    /// a logged-out user sees the plain frame.
    /// </summary>
    void OnBecameVisible()
    {
        if (EpisodeScreenManager.instance.gameObject.activeSelf) {
            EpisodeScreenManager.instance.FrameBecameVisible();
           
            if (!(FacebookManager.Instance.isUserLoggedIn())) {
                OnLogoutCompleted(true);               
            }
        }       
    }
    void OnBecameInvisible()
    {
        if (EpisodeScreenManager.instance.gameObject.activeSelf)
        {
            EpisodeScreenManager.instance.FrameBecameInvisible();      
        }    
    }

    /// <summary>
    /// Level 1 unlocks in place with no path move; any other level animates the previous level's
    /// star, moves the frame toward the new level or the treasure box, then plays the unlock on
    /// arrival.
    /// </summary>
    IEnumerator MoveToPath(int CurrentUnlockedLevel)
    {

        bool MovePath = true, IsTreasurBoxAnim = false;

        if (UserProfile.instance.AllEpisodeLastLevelDetails != null && CurrentUnlockedLevel == 1)
        {
            Transform LevelObject = transform.parent.Find("Level-" + CurrentUnlockedLevel);
            LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
            yield return new WaitForSeconds(1.5f);
            yield return EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation",LevelObject.Find("enable/star"));
            yield return StartCoroutine(SetLevelUnlockParticle(LevelObject, true));
            EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 60, 0);
            EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            MovePath = false;
        }
        
        // The treasure box is the target when the level is one past the episode's last level; with
        // a 15-level episode, level 16 sends the frame to TreasureBox and skips the unlock effect.
        if (CurrentUnlockedLevel == (UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber)._totalLevelsInEpisode + 1))
      {
         IsTreasurBoxAnim = true;
      }
        if (MovePath)
        {
            // The move runs from Level-(n-1) to Level-n; for level 5 that is Level-4 to Level-5.
            Transform LevelObject = transform.parent.Find("Level-" + (CurrentUnlockedLevel - 1));
            Transform NextLevelObject = IsTreasurBoxAnim ? transform.parent.Find("TreasureBox") : transform.parent.Find("Level-" + CurrentUnlockedLevel);
            PlayerPrefs.SetInt("IntroAnimation", 2);
         if (PlayerPrefs.GetInt("IntroAnimation", 0) > 1)
         {
          LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
          yield return new WaitForSeconds(1.5f);
                // Not yielded, so the star animation plays while the particle call with false
                // runs; that call waits 0 seconds but still switches the previous level to its
                // enabled look.
                EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation", LevelObject.Find("enable/star"));
                yield return StartCoroutine(SetLevelUnlockParticle(LevelObject,false));
         }
         PlayerPrefs.SetInt("IntroAnimation", 2);
            if (NextLevelObject != null)
            {
                // The curve starts the move and this coroutine keeps running; the wait below sets
                // how long the unlock lags behind the transit start.
                Curvedpath.TransitObject(NextLevelObject.gameObject);
               
            }
            yield return new WaitForSeconds(duration - 0.8f);
            // When a whole episode is being unlocked, the sound and level particle are skipped.
            if (!EpisodeScreenManager.instance.EpisodeData._unlockEpisode)
            {
                LevelObject = transform.parent.Find("Level-" + CurrentUnlockedLevel);
                
                if (AudioManager.isSoundEnabled)
                    transform.audio_playOneShot(LevelUnlock2);

                 if (!IsTreasurBoxAnim)
                yield return StartCoroutine(SetLevelUnlockParticle(LevelObject, true));
            }
           
             if (!IsTreasurBoxAnim)
             {
            // The current-level marker gets a fixed offset of 60 up within its parent's anchored
            // space.
            EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 60, 0);
            EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);

             }
        }
    }

    /// <summary>
    /// Always turns the shared effect off first, so a call with false leaves it hidden while still
    /// marking the level as enabled.
    /// </summary>
    public IEnumerator SetLevelUnlockParticle(Transform  LevelToSetParticle, bool EnableLevelUnlockParticle)
    {

        EpisodeScreenManager.instance.p_levelUnlock.gameObject.SetActive(false);
        if (EnableLevelUnlockParticle)
        {
            EpisodeScreenManager.instance.p_levelUnlock.gameObject.SetActive(true);
        }
        if (LevelToSetParticle != null)
        {
            // Takes the level's world x and y with z fixed at -2, then shifts the anchored
            // position 80 units up so the effect sits above the level icon.
            EpisodeScreenManager.instance.p_levelUnlock.transform.position = new Vector3(LevelToSetParticle.position.x, LevelToSetParticle.position.y, -2f);
            Vector2 temp = EpisodeScreenManager.instance.p_levelUnlock.GetComponent<RectTransform>().anchoredPosition;
            EpisodeScreenManager.instance.p_levelUnlock.GetComponent<RectTransform>().anchoredPosition = new Vector2(temp.x, temp.y + 80);
            LevelToSetParticle.Find("enable").gameObject.SetActive(true);
            LevelToSetParticle.Find("disable").gameObject.SetActive(false);
            // Reads the number from the level's name: for "Level-7", Split('-')[1] is "7", so it
            // turns on the sibling path Level-7/txt-level-7.
            LevelToSetParticle.parent.Find("Level-" + LevelToSetParticle.name.Split('-')[1] + "/txt-level-" + LevelToSetParticle.name.Split('-')[1]).gameObject.SetActive(true);
        }
        // Holds the caller for 2 seconds only when the effect is shown.
        yield return new WaitForSeconds(EnableLevelUnlockParticle ? 2f : 0);
       
    }

    /// <summary>
    /// Converts the global level number into a level number within the episode by subtracting the
    /// levels of all earlier episodes.
    /// </summary>
    private IEnumerator SetPositionForFrame(int CurrentUnlockedLevel)
    {
        if (UserProfile.instance.AllEpisodeLastLevelDetails != null)
        {
            int previousLevels = UserProfile.instance.AllEpisodeLastLevelDetails.Where(details => details._episodeNumber < EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber)
                                                     .Sum(details => details._totalLevelsInEpisode);

            // Example: episodes 1 and 2 have 20 and 25 levels, and in episode 3 global level 46
            // gives 46 - 45 = 1, so the first-level branch runs.
            int currentUnlockedLevelNumber = CurrentUnlockedLevel - previousLevels;
            if (currentUnlockedLevelNumber == 1)
            {
                Transform LevelObject = transform.parent.Find("Level-" + currentUnlockedLevelNumber);
                // Snaps the frame straight onto Level-1 with no path animation.
                transform.position = LevelObject.position;

                LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
                yield return new WaitForSeconds(1.5f);
                // Star, sound and particle play only while a level is being unlocked; otherwise
                // the star is simply shown.
                if (EpisodeScreenManager.instance.EpisodeData._unlockLevel)
                {
                    yield return EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation",LevelObject.Find("enable/star"));
                    if (AudioManager.isSoundEnabled)
                        transform.audio_playOneShot(LevelUnlock2);

                    yield return StartCoroutine(SetLevelUnlockParticle(LevelObject, true));
                }
                EpisodeScreenManager.instance.p_currentLevel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 60, 0);
                EpisodeScreenManager.instance.p_currentLevel.gameObject.SetActive(true);
            }
            else
            {
                if (!EpisodeScreenManager.instance.EpisodeData._unlockLevel)
                {
                    // Copies the anchored position directly, so the frame and the level objects
                    // must share the same parent space for the frame to land on the level.
                    Transform LevelObject = transform.parent.Find("Level-" + currentUnlockedLevelNumber);
                    ((RectTransform)transform).anchoredPosition = ((RectTransform)LevelObject).anchoredPosition;
                    LevelObject.Find("enable").Find("star").gameObject.SetActive(true);
                }
            }
        }
    }

    void OnProgress(float progress)
    {

    }

    void OnComplete()
    {

    }

	/// <summary>
	/// Calls the handler once right away with the user's own id, so a photo downloaded before
	/// enabling still appears without waiting for the event.
	/// </summary>
	void OnEnable() {
		FacebookManager.OnImageDownloadCompleted += OnImageDownloadCompleted;
		FacebookManager.OnLogoutCompleted += OnLogoutCompleted;
		OnImageDownloadCompleted(FacebookManager.Instance.MeId);
	}

    /// <summary>
    /// The status argument is ignored; any logout restores the plain frame and hides the photo and
    /// its border.
    /// </summary>
    private void OnLogoutCompleted(bool status)
    {
        transform.Find("Content/regular-frame").gameObject.SetActive(true);
        transform.Find("Content/Frame").gameObject.SetActive(false);
        transform.Find("Content/user_fb_Image").gameObject.SetActive(false);
    }

	void OnDisable() {
		FacebookManager.OnImageDownloadCompleted -= OnImageDownloadCompleted;
		FacebookManager.OnLogoutCompleted -= OnLogoutCompleted;
	}

	/// <summary>
	/// Acts only for the local user's id, and only when that user's entry in the playing-friends
	/// list reports a downloaded image.
	/// </summary>
	void OnImageDownloadCompleted(string uid) {
		if (FacebookManager.Instance.MeId == uid) {
			int idx = FacebookManager.Instance.lstPlayingFriendsData.FindIndex (f => f.id == FacebookManager.Instance.MeId);
			if (idx > -1 && FacebookManager.Instance.lstPlayingFriendsData[idx].isImageDownloaded && transform.Find("Content/regular-frame") != null) {
				transform.Find("Content/regular-frame").gameObject.SetActive (false);
				transform.Find("Content/Frame").gameObject.SetActive (true);
				transform.Find ("Content/user_fb_Image").GetComponent<UnityEngine.UI.Image> ().sprite = FacebookManager.Instance.lstPlayingFriendsData [idx].sprite;
				transform.Find ("Content/user_fb_Image").gameObject.SetActive (true);
			}
		}
	}


	/// <summary>
	/// Switches to the multi-friend border only when the photo border is showing, so the plain
	/// frame of a logged-out user stays as it is.
	/// </summary>
	public void EnableMultipleFriend(){
		if (transform.Find("Content/Frame").gameObject.activeSelf) {
			transform.Find ("Content/Frame").gameObject.SetActive (false);
			transform.Find ("Content/Frame-multi").gameObject.SetActive (true);
		}
	}
	/// <summary>
	/// The reverse swap runs only when the multi-friend border is currently showing.
	/// </summary>
	public void DisableMultipleFriend(){
		if (transform.Find("Content/Frame-multi").gameObject.activeSelf) {
			transform.Find ("Content/Frame").gameObject.SetActive (true);
			transform.Find ("Content/Frame-multi").gameObject.SetActive (false);
		}
	}
}
