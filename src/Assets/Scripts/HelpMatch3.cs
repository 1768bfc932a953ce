/*
 * Three-step match tutorial: Start opens the help and lights row 2, columns 2 to 4, and each
 * public finish method starts the next step by coroutine name. The last step shows text only, then
 * ends the help.
 */
using UnityEngine;
using System.Collections;

public class HelpMatch3 : HelpMatchSteps {

	IEnumerator Start () {
		yield return StartCoroutine (OpenHelp ());
		yield return StartCoroutine (ShowStep (new int[,] { { 2, 2 }, { 2, 3 }, { 2, 4 } }, "txt_help_match3_1"));
	}

	public void finish1Start2 () {
		StartCoroutine ("Start2");
	}

	IEnumerator Start2 () {
		yield return StartCoroutine (ClearStep (1));
		yield return StartCoroutine (ShowStep (new int[,] { { 4, 2 }, { 4, 3 }, { 4, 4 } }, "txt_help_match3_2"));
	}

	public void finish2Start3 () {
		StartCoroutine ("Start3");
	}

	// The last step only tells the goal, then the player plays on alone.
	IEnumerator Start3 () {
		yield return StartCoroutine (ClearStep (2));
		// A 0-by-2 array has no rows, so no block is lit and no hand is shown; the text stays up
		// for 2.5 × TimeDecreaseFactor seconds before the help closes.
		yield return StartCoroutine (ShowStep (new int[0, 2], "txt_help_match3_3"));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 2.5f);
		finishThisHelp ();
	}

	protected override void ResetStage () {
		GamePlay.instance.helpMatch3Stage = 0;
	}
}
