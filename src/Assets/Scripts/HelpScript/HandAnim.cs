/*
 * Loops a hand object through a drag from one block to another, followed by a short release move.
 * StartHandAnim stores the targets and offsets and starts handDragAnim, which snaps the hand to
 * block1 plus the offset and tweens it to block2. Each tween's oncomplete names the other step, so
 * the loop continues until the hand is gone.
 */
using UnityEngine;
using System.Collections;

public class HandAnim : MonoBehaviour {

	private GameObject hand;
	private float xValue, yValue, releaseX, releaseY;

	private Transform block1, block2;


	public void StartHandAnim (Transform block1, Transform block2, GameObject hand, float xValue = 0, float yValue = 0, float releaseX = 0, float releaseY = 0)
	{
		this.hand = hand;
		this.xValue = xValue;
		this.yValue = yValue;
		this.releaseX = releaseX;
		this.releaseY = releaseY; 


		this.block1 = block1;
		this.block2 = block2;
		StartCoroutine (handDragAnim());
	}

	void handReleaseAnim ()
	{
		if (hand != null) {
			iTween.MoveTo (hand, iTween.Hash ("x", hand.transform.localPosition.x + releaseX, "y", hand.transform.localPosition.y + releaseY, "time", GamePlay.TimeDecreaseFactor * 0.5f, "easeType", iTween.EaseType.linear, "oncompletetarget", this.gameObject, "oncomplete", "handDragAnim", "ignoretimescale", true));
		}
	}

	IEnumerator handDragAnim ()
	{
		// Multiplying by Time.timeScale cancels the scaling that WaitForSeconds applies. For
		// example, factor 1 at timeScale 0.5 waits 0.25 scaled seconds, which is still 0.5 real
		// seconds, matching tweens that ignore time scale.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.5f * Time.timeScale);
		if (hand != null) {
			hand.transform.localPosition = new Vector3 (block1.transform.localPosition.x+xValue,block1.transform.localPosition.y+yValue, -8);
			iTween.MoveTo (hand, iTween.Hash ("x", block2.transform.localPosition.x + xValue, "y", block2.transform.localPosition.y + yValue, "time",GamePlay.TimeDecreaseFactor * 1.0f, "easeType", iTween.EaseType.linear,  "oncompletetarget",this.gameObject,"oncomplete","handReleaseAnim","ignoretimescale", true));
		}
	}

}
