/*
 * On enable, plays the jelly-time animation on its child and fades in the BlackBg child; FadeAlpha
 * fades BlackBg out, and PlaySounds plays a clip only when sound is enabled.
 */
using UnityEngine;
using LannoLin.Controllers;

public class jelly_time : MonoBehaviour 
{
	public RuntimeAnimatorController landscapeAnimator;

	void Awake () 
	{


	}

	void OnEnable()
	{
		transform.Find ("jelly_time_anim").GetComponent<Animator> ().Play ("jelyy_time_anim");
		transform.Find ("BlackBg").gameObject.FadeInAlpha (0.3f, 0.7f);
	}

	public void PlaySounds(AudioClip soundToPlay)
	{
		if (AudioManager.isSoundEnabled) 
		{
			transform.audioSource ().PlayOneShot (soundToPlay);
		}
	}
    public void FadeAlpha()
    {
        transform.Find("BlackBg").gameObject.FadeOutAlpha(0.3f, 0f, false);
    }
}
