/*
 * Animator state behaviour that stops the star reveal at the number of stars earned. Entering a
 * state tagged star1, star2 or star3 whose number equals LevelComplete.levData.LevelStar sets
 * StarValue to 0. On every state exit, the object's clip plays if sound is on, and once StarValue
 * is 0 the animator is disabled and the three active stars are reset to their rest pose.
 */
using UnityEngine;
using LannoLin.Controllers;
//THis will handle the switch between animators
public class LevelCompleteStarAnimation : StateMachineBehaviour {

	public override void OnStateEnter(Animator animator,AnimatorStateInfo stateInfo,int layerIndex){

		// With LevelStar 2, the star1 state leaves StarValue unchanged, the star2 state sets it to
		// 0, and the exit from star2 then freezes the animator.
		if (stateInfo.IsTag ("star1") && LevelComplete.levData.LevelStar == 1) {

			animator.SetInteger ("StarValue", 0);
		} 
		if (stateInfo.IsTag ("star2") && LevelComplete.levData.LevelStar == 2) {
			animator.SetInteger ("StarValue", 0);
		}
		if (stateInfo.IsTag ("star3") && LevelComplete.levData.LevelStar == 3) {
			animator.SetInteger ("StarValue", 0);
		} 
	}
	public override void OnStateExit(Animator animator,AnimatorStateInfo stateInfo,int layerIndex){
		if (AudioManager.isSoundEnabled && animator.transform.audioSource() != null) {
			animator.transform.audioSource().PlayOneShot(animator.transform.audioSource().clip);
		}
		if (animator.GetInteger ("StarValue") == 0) {
			// The animator is disabled before the reset, so it cannot overwrite the zero rotation
			// and unit scale given to each active star.
			animator.enabled = false;
				animator.transform.Find ("star-1/star-active").localEulerAngles = Vector3.zero;
				animator.transform.Find ("star-2/star-active").localEulerAngles = Vector3.zero;
				animator.transform.Find ("star-3/star-active").localEulerAngles = Vector3.zero;
				animator.transform.Find ("star-1/star-active").localScale = Vector3.one;
				animator.transform.Find ("star-2/star-active").localScale = Vector3.one;
				animator.transform.Find ("star-3/star-active").localScale = Vector3.one;
		}
	}

}
