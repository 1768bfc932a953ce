/*
 * Plays a loading sound through the LoginToFacebook object's AudioSource whenever the Spine
 * animation WiFi_Connect_to_FB_Try completes and sound is enabled; Start scales playback speed and
 * hooks the handler, and OnDestroy unhooks it.
 */
using Firebase.Analytics;
using LannoLin.Controllers;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Cat_FBAnimationController : MonoBehaviour
{
	private SkeletonAnimation skeletonAnimation;

	private void Start()
	{
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		skeletonAnimation.timeScale = Time.timeScale * GamePlay.SpeedIncreaseFactor;
		skeletonAnimation.state.Complete += CatAnimationsCompleteCallbacks;
	}

	private void OnDestroy()
	{
		skeletonAnimation.state.Complete -= CatAnimationsCompleteCallbacks;
	}

	private void CatAnimationsCompleteCallbacks(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// If this clip loops, it completes once per loop, so the sound restarts each cycle.
		if (state.ToString().Equals("WiFi_Connect_to_FB_Try") && AudioManager.isSoundEnabled)
		{
			LoginToFacebook.instance.GetComponent<AudioSource>().clip = LoginToFacebook.instance.SoundLoading;
			LoginToFacebook.instance.GetComponent<AudioSource>().Play();
		}
	}
}
