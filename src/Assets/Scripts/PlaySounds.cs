/*
 * Plays SoundClip as looping background music while enabled and music is on. A paused source is
 * resumed rather than restarted, the source is paused on disable, and the component follows
 * AudioManager's music on/off event.
 */
using UnityEngine;
using LannoLin.Controllers;

public class PlaySounds : MonoBehaviour {
	public AudioClip SoundClip;
	public bool isBGSound = true;
	
	void OnEnable(){
        AudioManager.OnMusicStatusChangedEvent += OnMusicChangeEvent;
		if(isBGSound && AudioManager.isMusicEnabled){
			transform.audioSource().loop = true;
			if(transform.audioSource().isPlaying){
				transform.audioSource().UnPause();
			}else{
				transform.audioSource().clip = SoundClip;
				transform.audioSource().Play();
			}
		}	
	}

    /// <summary>
    /// Turning music off stops any source, background or not; turning it on restarts SoundClip from
    /// the beginning, but only for background sounds.
    /// </summary>
    void OnMusicChangeEvent(bool obj)
    {
		if(obj==false){
			transform.audioSource().Stop();
		}else if(isBGSound){
			transform.audioSource().loop = true;
			transform.audioSource().clip = SoundClip;
			transform.audioSource().Play();
		}
    }

	void OnDisable(){		
		AudioManager.OnMusicStatusChangedEvent -= OnMusicChangeEvent;
        if(AudioManager.isMusicEnabled){
			transform.audioSource().Pause();
		}	
	}	
}
