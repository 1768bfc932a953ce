using UnityEngine;

// Wobbles the jelly now and then, as long as the jelly layer stays on its block.
public class jellyHintAnim : MonoBehaviour {

	Animator jellyAnimator;

	void Start () {
		jellyAnimator = GetComponent<Animator> ();
		Invoke ("PlayJellyHint", Random.Range (5f, 10f) * GamePlay.TimeDecreaseFactor);
	}

	void PlayJellyHint () {
		if (jellyAnimator != null) {
			jellyAnimator.SetTrigger ("JellyHint");
		}
		Invoke ("PlayJellyHint", Random.Range (5f, 10f) * GamePlay.TimeDecreaseFactor);
	}
}
