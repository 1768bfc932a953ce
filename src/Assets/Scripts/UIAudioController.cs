/*
 * Plays UI sound effects and fades the UI background music, checking AudioManager's sound or music
 * flag before each one. Effects play as one-shots on the AudioSource of this object, so
 * overlapping taps do not cut each other off. The background track is a separate source assigned
 * in the inspector.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The attribute makes sure the AudioSource that Awake fetches exists on this object.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class UIAudioController : Singleton<UIAudioController>
{
    AudioSource thisAudioSource;

    public AudioSource UIBGSound;
    public AudioClip popupTransitionin;
    public AudioClip popupTransitionout;
    public AudioClip ButtonTapSound;

    public AudioClip Episode_Setting_Sound;
    
	/// <summary>
	/// initAudioStatus is called here, ahead of any play method that reads the AudioManager flags.
	/// </summary>
	void Awake ()
    {
        AudioManager.initAudioStatus();
        thisAudioSource = GetComponent<AudioSource>();
    }
    
	public void PlayButtonTapSound()
	{
		if(AudioManager.isSoundEnabled)
		{
            thisAudioSource.PlayOneShot (ButtonTapSound);
		}		 
	}

    public void PlaySoundClip(AudioClip clip)
    {
        if (AudioManager.isSoundEnabled && clip != null)
        {
            thisAudioSource.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Acts only while the track is playing: it starts a linear iTween fade toward volume 0 over
    /// 2.5 seconds and calls Stop.
    /// </summary>
    public void DisableBGSoundForUI()
    {
        if (UIBGSound.isPlaying)
        {
            iTween.AudioFrom(this.gameObject, iTween.Hash("audiosource", UIBGSound, "volume", 0f, "time", 2.5f, "easetype", iTween.EaseType.linear));
            UIBGSound.Stop();
        }
    }

    /// <summary>
    /// Starts at volume 0.3 and tweens linearly to 1 over 2.5 seconds; the isPlaying check keeps
    /// repeated calls from restarting the track.
    /// </summary>
    public void EnableBGSoundForUI()
    {
        if (AudioManager.isMusicEnabled && !UIBGSound.isPlaying)
        {
            UIBGSound.volume = 0.3f;
            iTween.AudioTo(this.gameObject, iTween.Hash("audiosource", UIBGSound, "volume", 1f, "time", 2.5f, "easetype", iTween.EaseType.linear));
            UIBGSound.Play();
        }
    }

    public void PlayPopupSound()
    {
        if (AudioManager.isSoundEnabled)
            transform.audioSource().PlayOneShot(popupTransitionin);
    }

    public void PlayDespawnSound()
    {
        if (AudioManager.isSoundEnabled)
            transform.audioSource().PlayOneShot(popupTransitionout);
    }

    /// <summary>
    /// Plays the tap sound only when PlayTapSound is true and sound is enabled, the same rule both
    /// OnButtonTap overloads use.
    /// </summary>
    public void OnEpisodeButtonClick(Transform ParticleParent, ButtonTypes buttonType, bool PlayTapSound = true)
    {
        if (PlayTapSound && LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            thisAudioSource.PlayOneShot(ButtonTapSound);
        }
    }

    public void OnButtonTap(Button clickedbutton, ButtonTypes buttonType = ButtonTypes.None, bool PlayTapSound = true)
    {
        if (PlayTapSound && LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            thisAudioSource.PlayOneShot(ButtonTapSound);
        }
    }

    public void OnButtonTap(Transform clickedbutton, ButtonTypes buttonType = ButtonTypes.None, bool PlayTapSound = true)
    {
        if (PlayTapSound && LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            thisAudioSource.PlayOneShot(ButtonTapSound);
        }
    }
}
