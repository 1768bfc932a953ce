/*
 * Four-step bird tutorial on HelpMatchSteps: each public finishNStartM clears the last step and
 * lights the next blocks, in the order row 1, row 4, the single block (3, 2), then row 2. No
 * ClearStep follows step 4, so finish4Start5 does that step's logging and clean-up itself and ends
 * the help.
 */
using UnityEngine;
using System.Collections;

public class HelpMatchBird : HelpMatchSteps {

	IEnumerator Start () {
		yield return StartCoroutine (OpenHelp ());
		yield return StartCoroutine (ShowStep (new int[,] { { 1, 2 }, { 1, 3 }, { 1, 4 } }, "txt_help_bird_1"));
	}

	public void finish1Start2 () {
		StartCoroutine ("Start2");
	}

	IEnumerator Start2 () {
		yield return StartCoroutine (ClearStep (1));
		yield return StartCoroutine (ShowStep (new int[,] { { 4, 1 }, { 4, 2 }, { 4, 3 } }, "txt_help_bird_2"));
	}

	public void finish2Start3 () {
		StartCoroutine ("Start3");
	}

	// The player taps the bird's block ("3_2").
	IEnumerator Start3 () {
		yield return StartCoroutine (ClearStep (2));
		yield return StartCoroutine (ShowStep (new int[,] { { 3, 2 } }, "txt_help_bird_3"));
	}

	public void finish3Start4 () {
		StartCoroutine ("Start4");
	}

	IEnumerator Start4 () {
		yield return StartCoroutine (ClearStep (3));
		yield return StartCoroutine (ShowStep (new int[,] { { 2, 1 }, { 2, 2 }, { 2, 3 } }, "txt_help_bird_4"));
	}

	public void finish4Start5 () {
		// Same event name, flags and targets that ClearStep uses, here for move 4, with no wait
		// for the board since no step follows.
		FlurryController.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel + "_Move_4_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		finishThisHelp ();
	}

	protected override void ResetStage () {
		GamePlay.instance.helpMatchBirdStage = 0;
	}
}
