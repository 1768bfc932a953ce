/*
 * Holds the global music and sound on/off flags, saves them to PlayerPrefs and announces every
 * change through two static events. Other code reads isMusicEnabled and isSoundEnabled and changes
 * them only through the Set or Toggle methods, which keep the flag, the saved value and the event
 * in step.
 */
namespace LannoLin.Controllers
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Music sound manager
    /// </summary>
    public static class AudioManager
    {
        public static event Action<bool> OnSoundStatusChangedEvent;
        public static event Action<bool> OnMusicStatusChangedEvent;

        /// <summary>
        /// Both flags start on until initAudioStatus loads the saved values.
        /// </summary>
        static bool SoundStatus=true, MusicStatus=true;

		
        /// <summary>
        /// Initialise Audio State
        /// </summary>
        public static void initAudioStatus()
        {
            // Saved values are inverted, with 0 meaning on and 1 off, so an unsaved key (default
            // 0) starts enabled; loading also rewrites the key and raises the events.
            SetSoundStatus(PlayerPrefs.GetInt("isSoundEnabled", 0) == 0 ? true : false);
            SetMusicStatus(PlayerPrefs.GetInt("isMusicEnabled", 0) == 0 ? true : false);
        }

		/// <summary>
		/// Gets is sound enabled state
		/// </summary>
		public static bool isSoundEnabled { get { return SoundStatus; } }

		/// <summary>
		/// Gets is music enabled state
		/// </summary>
		public static bool isMusicEnabled { get { return MusicStatus; } }

        /// <summary>
        /// Toggles the sound state
        /// </summary>
        public static void ToggleSoundStatus()
        {
				if (isSoundEnabled)
				{
					SetSoundStatus (false);
				}
				else
				{
					SetSoundStatus (true);
				}
			
        }

		/// <summary>
		/// Toggle Music Status
		/// </summary>
		public static void ToggleMusicStatus()
		{
                if (isMusicEnabled)
                {
                    SetMusicStatus(false);
                }
                else
                {
                    SetMusicStatus(true);
                }
			
		}
        public static void SetMusicStatus(bool Status)
        {
		
            MusicStatus=Status;
            PlayerPrefs.SetInt("isMusicEnabled", Status==true?0:1);
            // The event fires on every call, even when the value did not change.
            if (OnMusicStatusChangedEvent != null)
            {
                OnMusicStatusChangedEvent(isMusicEnabled);
            }
		

        }

        public static void SetSoundStatus(bool Status)
        {
		
            SoundStatus=Status;
            PlayerPrefs.SetInt("isSoundEnabled", Status==true?0:1);
            if (OnSoundStatusChangedEvent != null)
            {
                OnSoundStatusChangedEvent(isSoundEnabled);
            }

		
		
        }
	
      

    }
}
