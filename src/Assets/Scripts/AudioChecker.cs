/*
 * Ties the music and sound switches in AudioManager to audio availability reported by an Android
 * native plugin. On creation it checks availability and may turn enabled channels off. On focus
 * loss it mutes the global listener volume and gives up audio focus; on regaining focus it
 * restores the volume and turns off any channel that is no longer available.
 */
using UnityEngine;
using LannoLin.Controllers;

public class AudioChecker : MonoBehaviour
{

    AndroidJavaClass AudioPlugin;
    AndroidJavaObject AudioActivity;

    public static AudioChecker instance;
    public AudioListener audioListener;
	// Use this for initialization

    void Awake()
    {
        // The first instance is kept, but every copy's Awake still runs InitAudioChecker, which
        // applies SetStatus through that first instance.
        if (instance == null)
        {
            instance = this;
        }
        InitAudioChecker();
    }
    void OnEnable() {

        // Looks up the listener by the object name "Camera-Main" only when none was assigned.
        if (audioListener == null && GameObject.Find("Camera-Main") != null)
        {
            audioListener = GameObject.Find("Camera-Main").GetComponent<AudioListener>();
        }
	}

   void InitAudioChecker()
    {

        if (AudioPlugin == null && Application.platform == RuntimePlatform.Android)
        {
            AudioPlugin = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AudioActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        instance.SetStatus();
           
    }

    public bool checkForPermanentMusicStatus()
    {
        // Off Android, or before the plugin is set up, both checks report true, so enabled
        // channels stay on.
        if (AudioPlugin != null && AudioActivity != null)
        {
            bool IsMusicAvailable = AudioPlugin.CallStatic<bool>("requestForAudioAvailablePermenant", AudioActivity);
            return IsMusicAvailable;
        }

        return true;
    }

    public bool CheckForAudioAvailableTrancient()
    {
        if (AudioPlugin != null && AudioActivity != null)
        {
            bool IsMusicAvailable = AudioPlugin.CallStatic<bool>("requestForAudioAvailableTrancient", AudioActivity);
            return IsMusicAvailable;
        }

        return true;
       
    }
    public void SetAbandonAudioFocus()
    {
        if (AudioPlugin != null && AudioActivity != null)
        {
			AudioPlugin.CallStatic("setabandonAudioFocus", AudioActivity);
        }
    }

    public void SetStatus()
    {
        
        if (AudioManager.isMusicEnabled)
        {                   
				// Only already-enabled channels are rechecked, so this can turn music or sound off
				// but never on; because the Set methods save to PlayerPrefs, an unavailable result
				// also changes the stored setting.
				AudioManager.SetMusicStatus(checkForPermanentMusicStatus());
            
        }

        if (AudioManager.isSoundEnabled)
        {                      
				AudioManager.SetSoundStatus(CheckForAudioAvailableTrancient());
        }
    }
    public void SetStatusFromFocus()
    {
        if (AudioManager.isMusicEnabled)
        {
            // Writes only when a channel is unavailable, so regaining focus never re-enables a
            // channel or fires a change event for one that stays on.
            bool isMusicAvailable=checkForPermanentMusicStatus();
            if (!isMusicAvailable)
            {
                AudioManager.SetMusicStatus(isMusicAvailable);
            }
        }

        if (AudioManager.isSoundEnabled)
        {
            bool isSoundAvailable=CheckForAudioAvailableTrancient();
            if (!isSoundAvailable)
            {
                AudioManager.SetSoundStatus(isSoundAvailable);
            }
        }
    }

    void OnApplicationFocus (bool focus)
	{ 
        if (!focus)
        {
            
            // Sets the global listener volume, independent of the AudioManager flags.
            AudioListener.volume = 0;
            SetAbandonAudioFocus();
        }
        else
        {    
            AudioListener.volume = 1;
            SetStatusFromFocus();
        }
            
	}
    public void releaseSoundFocus()
    {
        SetAbandonAudioFocus();

    }


}
