/*
 * Runs a scripted tutorial over the live board. OpenHelp must come first: it builds helpRoot, a
 * separate canvas drawn over the game UI, and starts the showMatch loop. ShowStep and ClearStep
 * then alternate, and every dialog and dark overlay a step creates lives under helpRoot. Between
 * steps the InputController lock keeps the player's moves to the lit blocks, and ShowStep refills
 * candyList, which showMatch reads on each pass. finishThisHelp ends the help, and each subclass
 * supplies ResetStage for its own stage counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

// The steps of an in-level help: each darkens the board but for the blocks the player may play and shows its text.
public abstract class HelpMatchSteps : MonoBehaviour {

	/// <summary>
	/// Parent of every object a step creates; ClearStep empties it and finishThisHelp destroys it.
	/// </summary>
	protected GameObject helpRoot;
	List<GameObject> candyList = new List<GameObject> ();

	// Puts up the help's root over the game screen once it is on top, then highlights the candies of each step.
	protected IEnumerator OpenHelp () {
		GamePlayUI.instance.isHelpCompleted = true;

		helpRoot = new GameObject (GetType ().Name);
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0f, 0f, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		helpRoot.AddComponent<Canvas> ();
		// With overrideSorting on, this nested canvas uses its own sortingOrder of 2 instead of
		// inheriting the parent canvas's order.
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;

		while (StackManager.Instance.PeekScreen ().name != "GamePlay")
			yield return null;

		// Started by name so that finishThisHelp can stop it with StopCoroutine(string).
		StartCoroutine ("showMatch");
	}

	// Clears the last step and waits until the board has settled after the player's move.
	protected IEnumerator ClearStep (int move) {
		FlurryController.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel + "_Move_" + move + "_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		// DisableInput also stops any pending EnableInputAfterDelay, so a delayed unlock from an
		// earlier tap cannot reopen input during the clean-up.
		InputController.Instance.DisableInput ();
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
		InputController.Instance.DisableInput ();
		// canInput turns true only when other code unlocks input after the move. The input is
		// locked again at once, so the player cannot act before the next ShowStep calls
		// EnableInput.
		while (!InputController.canInput) {
			yield return null;
		}
		InputController.Instance.DisableInput ();
		while (GamePlayUI.instance.isGamePaused) {
			yield return null;
		}
		InputController.Instance.DisableInput ();
	}

	// Darkens the board but for the given blocks ({row, column}), which the player may play, and shows the help text.
	protected IEnumerator ShowStep (int[,] blocks, string textId) {
		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);

		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f);

		candyList.Clear ();
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		// Each row of blocks is one {row, column} pair and GetLength(0) is the number of pairs, so
		// new int[0, 2] gives no blocks. Example: {{3, 2}} lights only _BlockList[3][2].
		for (int i = 0; i < blocks.GetLength (0); i++) {
			BlockManager b = GamePlay.instance._BlockList [blocks [i, 0]] [blocks [i, 1]];
			blockViewlist.Add (b);
			candyList.Add (b._Candy);
		}
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID (textId);
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 300f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (-155f, 0f);
		// In any other orientation the dialog keeps the local position set above.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;

		// The hand animation starts 0.2 × TimeDecreaseFactor seconds after the step appears, and
		// input reopens 0.3 × later. With a factor of 1 that is 0.5 s in all.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);
		if (blockViewlist.Count > 0)
			StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);
		InputController.Instance.EnableInput ();
	}

	// Puts the help's stage in GamePlay back to none.
	protected abstract void ResetStage ();

	protected void finishThisHelp () {
		// StopCoroutine with a name stops only coroutines started under that name, and showMatch
		// is started by name both here and in its own loop.
		StopCoroutine ("showMatch");
		ResetStage ();
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		GamePlayUI.instance.ResumeGame ();
		Destroy (helpRoot);
		// Removes only this component; the GameObject it sits on stays.
		Destroy (this);
	}

	/// <summary>
	/// Repeats every 5 seconds (a 2 s wait, the trigger, then a 3 s wait) by starting a fresh copy
	/// of itself, and these waits are not multiplied by TimeDecreaseFactor.
	/// </summary>
	protected IEnumerator showMatch () {
		yield return new WaitForSeconds (2f);
		foreach (GameObject candy in candyList) {
			if (candy != null && candy.GetComponent<Animator> () != null) {
				candy.GetComponent<Animator> ().SetTrigger ("CandyHightLight");
			}
		}
		yield return new WaitForSeconds (3f);
		StartCoroutine ("showMatch");
	}
}
