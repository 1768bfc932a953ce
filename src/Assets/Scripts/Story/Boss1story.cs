/*
 * Plays audio for a story sequence through its own AudioSource and two extra sources, each call
 * gated by the AudioManager sound or music setting, and closes the StoryBoard two levels up the
 * hierarchy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class Boss1story : MonoBehaviour
{
    public AudioSource Audio2, Audio1;
    public AudioSource currentAudio;
    
    // Use this for initialization
    void Awake()
    {
        // Without an AudioSource on this object, currentAudio keeps whatever the Inspector
        // assigned.
        if (GetComponent<AudioSource>() != null)
        {
            currentAudio = GetComponent<AudioSource>();
        }
    }

    public void PrintEvent(AudioClip Clip)
    {
        if (Clip != null && LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
               currentAudio.PlayOneShot(Clip);
        }
    }

    public void CallParentmethod()
    {
        // Needs a StoryBoard component on the grandparent transform, otherwise GetComponent
        // returns null and this call throws.
        transform.parent.parent.GetComponent<StoryBoard>().ClosePopup();
    }

    public void ShipFanVoice_Play()
    {
        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            if (Audio1 != null)
                Audio1.Play();
            if (Audio2 != null)
                Audio2.Play();
        }
    }
    public void ShipVoice_Play()
    {
        // With sound disabled nothing is stopped, so sources already playing keep going.
        if (LannoLin.Controllers.AudioManager.isSoundEnabled)
        {
            if (Audio1 != null)
                Audio1.Stop();
            if (Audio2 != null)
                Audio2.Stop();
        }
    }

    public void PlayBackGroundSound(AudioClip Clip)
    {
        // Checks the music setting rather than the sound setting.
        if (LannoLin.Controllers.AudioManager.isMusicEnabled)
        {
            currentAudio.Play();
        }
    }
}
