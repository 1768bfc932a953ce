/*
 * Runs a scripted tutorial over the game board. It builds an overlay canvas under the gameplay UI,
 * dims everything except chosen blocks, shows a localized hint box with a hand animation, and
 * keeps pulsing the candies on those blocks. Each step is a coroutine that waits for the gameplay
 * screen or for input to return, then fills candyList and a block list and hands the block list to
 * BlackBgHelp and GamePlayUI.HelpMatchCandyCount. The public finish methods log an analytics
 * event, clear the dimming and start the next step or the teardown by name. candyList is shared
 * with the repeating showMatch loop, so each step's refill changes which candies the next pulse
 * highlights.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LannoLin.Controllers;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class HelpMatch5 : MonoBehaviour {

	#region PrivateMembers

	Transform block, candy;
	GameObject maskBg;
	/// <summary>
	/// Parent of every overlay object this component creates; step coroutines destroy its children
	/// between steps, and the finish methods destroy it whole.
	/// </summary>
	GameObject helpRoot;

	Transform block1, block2;

	/// <summary>
	/// Taken from GameProcess in Start and used only by OnTouchUpEvent to turn screen touches into
	/// rays.
	/// </summary>
	private Camera boardCam;

	/// <summary>
	/// Read by showMatch on every pulse and refilled by each step, so the highlighted candies
	/// follow the current step without restarting the loop.
	/// </summary>
	List<GameObject> candyList = new List<GameObject> ();
	#endregion

	/// <summary>
	/// Builds the overlay before waiting for the gameplay screen, then marks eleven blocks, starts
	/// the highlight loop, shows the hint and re-enables input last.
	/// </summary>
	private IEnumerator Start ()
	{
        // finishThisHelp sets this flag back to false.
        GamePlayUI.instance.isHelpCompleted = true;
        boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject ("HelpMatch5");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0f, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		// A separate Canvas with overrideSorting makes sortingOrder 2 apply to the overlay
		// regardless of the parent canvas's order.
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		// The prefab's BlackBg child is forced active, its renderer enabled and its tint set to
		// opaque white, so the sprite draws with its own colours at full alpha.
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
		// Keeps the anchored x and y and zeroes only z.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		// Polls once per frame by screen name; if "GamePlay" never reaches the top of the stack,
		// the step never proceeds.
		while (StackManager.Instance.PeekScreen().name != "GamePlay")
		{
			yield return null;
		}
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378f, -1200f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		candyList.Clear ();
		// The eleven cells trace a U: first index 1 to 5 at second index 2, across to [5][4], then
		// back up 4 to 1 at second index 4.
		candyList.Add (GamePlay.instance._BlockList[1][2]._Candy);
		candyList.Add (GamePlay.instance._BlockList[2][2]._Candy);
		candyList.Add (GamePlay.instance._BlockList[3][2]._Candy);
		candyList.Add (GamePlay.instance._BlockList[4][2]._Candy);
		candyList.Add (GamePlay.instance._BlockList[5][2]._Candy);
		candyList.Add (GamePlay.instance._BlockList[5][3]._Candy);
		candyList.Add (GamePlay.instance._BlockList[5][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList[4][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList[3][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList[1][4]._Candy);

		// Started by name on purpose: Unity's StopCoroutine(string) in the finish methods only
		// stops coroutines that were started with the string overload.
		StartCoroutine ("showMatch");
		// Same eleven cells in the same order as candyList, so entry i in both lists refers to one
		// board cell.
		blockViewlist.Add (GamePlay.instance._BlockList[1][2]);
		blockViewlist.Add (GamePlay.instance._BlockList[2][2]);
		blockViewlist.Add (GamePlay.instance._BlockList[3][2]);
		blockViewlist.Add (GamePlay.instance._BlockList[4][2]);
		blockViewlist.Add (GamePlay.instance._BlockList[5][2]);
		blockViewlist.Add (GamePlay.instance._BlockList[5][3]);
		blockViewlist.Add (GamePlay.instance._BlockList[5][4]);
		blockViewlist.Add (GamePlay.instance._BlockList[4][4]);
		blockViewlist.Add (GamePlay.instance._BlockList[3][4]);
		blockViewlist.Add (GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add (GamePlay.instance._BlockList[1][4]);

		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// HelpMatchCandyCount is reset to exactly the highlighted blocks; each finish method
		// clears it again.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_match10_1");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 270f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (180f, -300f);
		// Only LandscapeLeft and Portrait are handled; any other orientation leaves the box at the
		// localPosition set above.
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// With a factor of 1, the hint appears at once, the hand animation starts at 0.2 s, and
		// input comes back at 0.5 s.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);

        InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Names the button "SkipBtn" so that OnTouchUpEvent can recognise a hit on it by transform
	/// name.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject SkipBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		SkipBtn.name = "SkipBtn";
		SkipBtn.transform.SetParent (helpRoot.transform);
		SkipBtn.transform.localScale = new Vector3(1, 1, 1);
		// Writes both layouts into the btnSkip singleton, then applies the one that matches the
		// current orientation.
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0.0f, -470f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0f, -360f, -210f);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			SkipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			SkipBtn.transform.GetComponent<RectTransform> ().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject btnTxt = SkipBtn.transform.Find ("btnTxt").gameObject;
		Text btntext = btnTxt.GetComponent<Text>();
		btntext.gameObject.AddComponent<LocaleText_uGUI>();
		btntext.setTextWithID ("txt_skip");
	}

	/// <summary>
	/// Logs "Level_&lt;current level&gt;_Move_1_Completed" and removes the dimming; the step it
	/// starts by name is Start4.
	/// </summary>
	public void finish1Start2()
	{
		FlurryController.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel.ToString () + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start4");
	}

	/// <summary>
	/// Same three-phase shape as Start3 and Start4: tear down the previous overlay, wait for input
	/// and an unpaused game, then rebuild the overlay around new blocks.
	/// </summary>
	private IEnumerator Start2 ()
	{
		// Lowers the objective panel's canvas while the overlay is being rebuilt; it is raised
		// again once the new step is ready.
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting=false;
		InputController.Instance.DisableInput ();
		if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		// Destroy takes effect at the end of the frame, so iterating helpRoot's children while
		// destroying them does not skip any child.
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);
		foreach (Transform childTransform in helpRoot.transform)
		{
			GameObject.Destroy(childTransform.gameObject);
		}

		// Input is disabled here and this coroutine never enables it, so the loop only ends when
		// other code sets canInput back to true.
		InputController.Instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}
		InputController.Instance.DisableInput ();
		while (GamePlayUI.instance.isGamePaused) {
			yield return null;
		}

		// Puts the objective panel on the same sorting order, 2, as the help canvas.
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting=true;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder=2;
		InputController.Instance.DisableInput ();

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378f, -1200f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		candyList.Clear ();
		// Four cells: [0][6], [1][6], [2][6] and the diagonal neighbour [3][5].
		candyList.Add (GamePlay.instance._BlockList[0][6]._Candy);
		candyList.Add (GamePlay.instance._BlockList[1][6]._Candy);
		candyList.Add (GamePlay.instance._BlockList[2][6]._Candy);
		candyList.Add (GamePlay.instance._BlockList[3][5]._Candy);
		blockViewlist.Add (GamePlay.instance._BlockList[0][6]);
		blockViewlist.Add (GamePlay.instance._BlockList[1][6]);
		blockViewlist.Add (GamePlay.instance._BlockList[2][6]);
		blockViewlist.Add (GamePlay.instance._BlockList[3][5]);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID ("txt_help_match5_2");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, 245f);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);

        InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Unlike the other finish methods, it logs no analytics event.
	/// </summary>
	public void finish2Start3()
	{
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start3");
	}
	/// <summary>
	/// Matches Start2 except for an extra 0.4 × factor pause after the game unpauses and before the
	/// overlay returns, and a single-block target.
	/// </summary>
	private IEnumerator Start3 ()
	{
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;
		InputController.Instance.DisableInput ();
		if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);
		foreach (Transform childTransform in helpRoot.transform)
		{
			GameObject.Destroy(childTransform.gameObject);
		}

		InputController.Instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}
		InputController.Instance.DisableInput ();
		while (GamePlayUI.instance.isGamePaused) {
			yield return null;
		}

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.4f);

		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = true;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 2;

		InputController.Instance.DisableInput ();

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378f, -1200f);

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		candyList.Clear ();

		// Prefers [5][4] when it holds a candy tagged "4"; for example, if [5][4] is empty or has
		// another tag, [5][2] is used instead.
		BlockManager bm = null;
		if (GamePlay.instance._BlockList[5][4]._Candy != null && GamePlay.instance._BlockList[5][4]._Candy.tag == "4") {
			bm = GamePlay.instance._BlockList[5][4];
		} else {
			bm = GamePlay.instance._BlockList[5][2];
		}
		candyList.Add (bm._Candy);
		blockViewlist.Add (bm);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);

		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_match10_2");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, 245f);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);

        InputController.Instance.EnableInput();
    }

	/// <summary>
	/// Logs "Move_2_Completed" and, unlike the other finish methods, also disables input before
	/// handing off.
	/// </summary>
	public void finish3Start4()
	{
		FlurryController.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel.ToString () + "_Move_2_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		InputController.Instance.DisableInput ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("finishThisHelp");
	}
	/// <summary>
	/// Sets helpMatch5Stage to 6 during teardown, then highlights the chosen block together with
	/// its left neighbour.
	/// </summary>
	private IEnumerator Start4 ()
	{
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;
		InputController.Instance.DisableInput ();
		if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);
		// The finish methods reset helpMatch5Stage to 0.
		GamePlay.instance.helpMatch5Stage = 6;
		foreach (Transform childTransform in helpRoot.transform)
		{
			GameObject.Destroy(childTransform.gameObject);
		}

		InputController.Instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}
		InputController.Instance.DisableInput ();
		while (GamePlayUI.instance.isGamePaused) {
			yield return null;
		}

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.4f);

		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting=true;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder=2;
		InputController.Instance.DisableInput ();
		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f);
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f);
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110, -378f, -1200f);

		// Uses the same block choice as Start3, so both steps point at the same cell when the
		// board is unchanged between them.
		BlockManager bm = null;
		if (GamePlay.instance._BlockList[5][4]._Candy != null && GamePlay.instance._BlockList[5][4]._Candy.tag == "4") {
			bm = GamePlay.instance._BlockList[5][4];
		} else {
			bm = GamePlay.instance._BlockList[5][2];
		}
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		candyList.Clear ();

		candyList.Add (bm._Candy);
		// Reads bm._LeftAdjacentBlock with no null check, so the chosen block must have a left
		// neighbour.
		candyList.Add (bm._LeftAdjacentBlock._Candy);
		blockViewlist.Add (bm);
		blockViewlist.Add (bm._LeftAdjacentBlock);
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist);
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		// The hint text key differs from the "txt_help_match…" pattern the other steps use.
		helpText.setTextWithID ("txtRainbowHelp2");
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 200f);
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, 245f);
		if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}else if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);

        InputController.Instance.EnableInput();
	}

	/// <summary>
	/// Logs "Move_3_Completed", clears the dimming and hands off to the teardown by name.
	/// </summary>
	public void finish4Start5()
	{
		FlurryController.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel.ToString () + "_Move_3_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("finishThisHelp");
	}
	/// <summary>
	/// The subscription is paired with OnDisable, so touches stop reaching this handler once the
	/// component is disabled or destroyed.
	/// </summary>
	private void OnEnable()
	{
		IT_Gesture.onTouchUpE +=  OnTouchUpEvent;
		IT_Gesture.onMouse1UpE +=  OnTouchUpEvent;
	}

	/// <summary>
	/// Also runs when finishThisHelp destroys this component, which removes both handlers.
	/// </summary>
	private void OnDisable()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	/// <summary>
	/// Handles release events from both touch and mouse, and acts only on hits whose transform name
	/// matches.
	/// </summary>
	private void OnTouchUpEvent(Vector2 pos)
	{
		Ray ray = boardCam.ScreenPointToRay(new Vector3(pos.x, pos.y));

		// Casts from the board camera along the touch ray for at most 10 units and hits colliders
		// on layer 8 only.
		RaycastHit2D hitObject = Physics2D.Raycast(ray.origin, ray.direction,10f,1<<8);
		if(hitObject.collider!=null)
		{
			if(hitObject.transform.name.Equals("btnPurple(Clone)") && InputController.canInput)
			{
				// Blocks input for 0.5 s, then enables it again at once, and plays the tap sound.
				InputController.Instance.DisableInputForDelay(0.5f);
				InputController.Instance.EnableInput ();
				UIAudioController.Instance.PlayButtonTapSound();
			}
			// Both checks are separate ifs, but the names differ, so a single hit triggers at most
			// one of them.
			if (hitObject.transform.name.Equals ("SkipBtn") && InputController.canInput) {
				UIAudioController.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				// The teardown is delayed by 0.5 × factor through Invoke, which also finds the
				// method by name.
				Invoke ("finishThisHelp", 0.5f*GamePlay.TimeDecreaseFactor);
			}
		}
	}

	/// <summary>
	/// Differs from finishThisHelp: it clears isHelpOnScreen directly and leaves isHelpCompleted
	/// untouched.
	/// </summary>
	private void OnDisablefinishThisHelp ()
	{
		StopCoroutine ("showMatch");
		GamePlay.instance.helpMatch5Stage = 0;
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.isGamePaused = false;
		Destroy (helpRoot);
		// Destroys only this component, not its GameObject; helpRoot was created separately and is
		// destroyed on the line above.
		Destroy (GetComponent<HelpMatch5>());
	}

	/// <summary>
	/// Ends the tutorial: stops the highlight loop, resets the stage, clears the completed and
	/// paused flags, and removes the overlay and this component.
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine ("showMatch");
		GamePlay.instance.helpMatch5Stage = 0;
		// Undoes the true set at the start of Start.
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		Destroy (helpRoot);
		Destroy (GetComponent<HelpMatch5>());
	}

	/// <summary>
	/// Fires first after 2 s, then every 5 s (at 2, 7, 12 s…), because each run waits 3 more
	/// seconds and then restarts itself.
	/// </summary>
	private IEnumerator showMatch()
	{
		yield return new WaitForSeconds(2f);
		if (candyList.Count > 0) {
			foreach (var item in candyList) {
				// Unity's overloaded null check also skips candies that have been destroyed since
				// the list was filled.
				if (item != null && item.GetComponent<Animator> () != null) {
					item.GetComponent<Animator>().SetTrigger("CandyHightLight");
				}
			}
		}
		yield return new WaitForSeconds(3f);
		// Restarting by name keeps each new run stoppable through StopCoroutine("showMatch").
		StartCoroutine ("showMatch");
	}
}
