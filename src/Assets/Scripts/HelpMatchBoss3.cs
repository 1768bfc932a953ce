using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;

/// <summary>
/// Help match.
/// </summary>
public class HelpMatchBoss3 : MonoBehaviour
{

	Transform block;
	Transform candy;
	GameObject maskBg;
	GameObject helpRoot;
	Transform block1, block2;
	/// <summary>
	/// Decides what an OK tap does. "Start3" moves on to Start2, and any other value ends the help.
	/// Start4 sets it to "Start4".
	/// </summary>
	string callhelpNo = "Start3";
	Camera boardCam;
	List<GameObject> candyList = new List<GameObject> ();


	/// <summary>
	/// Set by an OK tap. The Start3 and Start4 steps idle on it until that tap arrives.
	/// </summary>
	bool taOKbtn;

	#region Frame loop functions

	/// <summary>
	/// Builds the overlay root, then waits for the gameplay screen before reading board cells.
	/// Input comes back 0.2 + 0.3 = 0.5 × TimeDecreaseFactor seconds after setup, e.g. 0.5 s when
	/// the factor is 1.
	/// </summary>
	IEnumerator Start ()
	{
		// Stays true for as long as this help exists. finishThisHelp clears it.
		GamePlayUI.instance.isHelpCompleted = true;
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject ("HelpMatchBoss3");
		helpRoot.AddComponent<RectTransform> ();
		helpRoot.transform.SetParent (GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3 (0, 0, -500f);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide> ();
		// The overlay gets its own Canvas with overrideSorting, so sortingOrder 2 applies to it
		// rather than the parent canvas order.
		helpRoot.AddComponent<Canvas> ();
		helpRoot.GetComponent<Canvas> ().overrideSorting = true;
		helpRoot.GetComponent<Canvas> ().sortingOrder = 2;

		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1f);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().sortingOrder = 0;
		// Keeps the anchored x and y and zeroes only z, so the background sits at helpRoot's
		// depth.
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f); 

		// Board cells are read below, so the step holds here until the top screen on the stack is
		// named "GamePlay".
		while (Singleton<LannoLin.Controllers.StackManager>.Instance.PeekScreen ().name != "GamePlay") {
			yield return null;
		}
		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f); 
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f); 

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		candyList.Clear ();
		// These cell indices belong to this level's board, and the grid must contain them. The
		// same cells go into blockViewlist, so the pulse and the hand animation point at the same
		// candies.
		candyList.Add (GamePlay.instance._BlockList [3] [5]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [4]._Candy);
		candyList.Add (GamePlay.instance._BlockList [5] [3]._Candy);
		// BossObjectiveContainer needs at least three children, each with an "img-objective"
		// child.
		candyList.Add (GamePlayUI.instance.BossObjectiveContainer.GetChild (0).Find ("img-objective").gameObject);
		candyList.Add (GamePlayUI.instance.BossObjectiveContainer.GetChild (1).Find ("img-objective").gameObject);
		candyList.Add (GamePlayUI.instance.BossObjectiveContainer.GetChild (2).Find ("img-objective").gameObject);
		// Started by name so that StopCoroutine("showMatch") in finishThisHelp can stop it.
		StartCoroutine ("showMatch");
		blockViewlist.Add (GamePlay.instance._BlockList [3] [5]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [4]);
		blockViewlist.Add (GamePlay.instance._BlockList [5] [3]);



		BlackBgHelp.instance.BlackBgBlock (blockViewlist); 
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		// Cleared before refilling, so only this step's cells are counted.
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist); 

		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, 300f); 
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, 245f); 


		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);
		Singleton<InputController>.Instance.EnableInput ();
	}

	public void finish1Start2 ()
	{
		// Analytics move numbers follow the step order, not the method names. This logs move 1,
		// the OK tap in Start3 logs move 2, finish2Start3 logs move 3 and finishThisHelp logs move
		// 4.
		Singleton<FlurryController>.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel + "_Move_1_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start3");
	}

	public IEnumerator Start3 ()
	{
		callhelpNo = "Start3";
		Singleton<InputController>.Instance.DisableInput ();
		// The old background goes first. A pause of 0.1 × TimeDecreaseFactor seconds follows
		// before the other children go, because Destroy only takes effect at the end of the frame.
		if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)")) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);

		// Destroy is deferred, so iterating the children while destroying them skips none.
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		// Input stays off until something else sets canInput. It is then held off for another 0.1
		// × TimeDecreaseFactor seconds before being enabled again.
		Singleton<InputController>.Instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}
		Singleton<InputController>.Instance.DisableInput ();
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);
		Singleton<InputController>.Instance.EnableInput ();

		BlackBgHelp.instance.BlackBgBlockDisable ();
		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1f);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().sortingOrder = 0;
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f); 


		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		// Only orientations other than LandscapeLeft and Portrait keep this position, because both
		// branches below overwrite anchoredPosition.
		helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x - 100f, 320f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Boss3_2");
			
		List<BlockManager> blockViewlist = new List<BlockManager> ();
		// Called with an empty list. The cells shown in this step are added one at a time through
		// ViewCandyBlock instead.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [4] [7]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [3] [7]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [4] [6]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [4] [8]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [1] [4]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [0] [4]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [1] [3]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [2] [4]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [2] [7]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [1] [7]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [2] [6]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [2] [8]);
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, -340f); 
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, -210f); 
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f); 
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-100f, 287f); 

		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
		// In landscape the tag is anchored to the bottom centre and flipped 180 degrees.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 (0.5f, 0f);
			TagRect.anchorMax = new Vector2 (0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler (0, 0, 180f);
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);

		// The OK button appears 0.5 × TimeDecreaseFactor seconds later. The step then idles until
		// the tap sets taOKbtn.
		Invoke ("GenerateOkBtn", 0.5f * GamePlay.TimeDecreaseFactor);
		while (!taOKbtn) {
			yield return null;
		}
	}

	/// <summary>
	/// Runs after the OK tap of the Start3 step. It adds no OK button and moves on only when
	/// finish2Start3 is called.
	/// </summary>
	IEnumerator Start2 ()
	{
		Singleton<InputController>.Instance.DisableInput ();
		if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)")) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);

		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		Singleton<InputController>.Instance.DisableInput ();
		GamePlayUI.instance.ShowOnFireButton (0f);
		Singleton<InputController>.Instance.DisableInput ();





		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1f);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().sortingOrder = 0;
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f); 

		BlackBgHelp.instance.introPortraitPosition = new Vector3 (-345f, -500f, -600f); 
		BlackBgHelp.instance.introLandScapePosition = new Vector3 (-110f, -378f, -1200f); 


		List<BlockManager> blockViewlist = new List<BlockManager> ();

		candyList.Clear ();
		candyList.Add (GamePlay.instance._BlockList [1] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [2] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [3] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [1]._Candy);
		candyList.Add (GamePlay.instance._BlockList [4] [2]._Candy);

		blockViewlist.Add (GamePlay.instance._BlockList [1] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [2] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [3] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [1]);
		blockViewlist.Add (GamePlay.instance._BlockList [4] [2]);
	
		BlackBgHelp.instance.BlackBgBlock (blockViewlist); 
		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange (blockViewlist); 

		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(-120f, -380f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Boss3_1");

		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, -340f); 
		BlackBgHelp.instance.LandScapePosition = new Vector2 (120f, -210f); 

		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.3f);
		Singleton<InputController>.Instance.EnableInput ();
	}

	public void finish2Start3 ()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel + "_Move_3_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();
		StartCoroutine ("Start4");
	}

	IEnumerator Start4()
	{
		// Makes the next OK tap end the help instead of starting Start2 again.
		callhelpNo = "Start4";
		// Clears the flag left set by the previous OK tap. Otherwise the wait at the end of this
		// step would pass at once.
		taOKbtn = false;
		Singleton<InputController>.Instance.DisableInput ();
		if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)")) {
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);

		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		Singleton<InputController>.Instance.DisableInput ();
		while (!InputController.canInput) {
			yield return null;
		}
		Singleton<InputController>.Instance.DisableInput ();
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.1f);
		Singleton<InputController>.Instance.EnableInput ();

		BlackBgHelp.instance.BlackBgBlockDisable ();
		GameObject blackBg = Instantiate (GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent (helpRoot.transform);
		blackBg.transform.Find ("BlackBg").gameObject.SetActive (true);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().enabled = true;
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1f);
		blackBg.transform.Find ("BlackBg").GetComponent<SpriteRenderer> ().sortingOrder = 0;
		blackBg.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (blackBg.GetComponent<RectTransform> ().anchoredPosition.x, blackBg.GetComponent<RectTransform> ().anchoredPosition.y, 0f); 


		GameObject helpDialog = Instantiate (GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent (helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3 (helpDialog.transform.localPosition.x - 100f, 320f, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find ("HelpText").GetComponent<Text> ();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_Boss3_3");

		List<BlockManager> blockViewlist = new List<BlockManager> ();
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [4][7]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [3][7]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [1][4]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [1][3]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [2][7]);
		BlackBgHelp.instance.ViewCandyBlock (GamePlay.instance._BlockList [2][8]);
		BlackBgHelp.instance.PortraitPosition = new Vector2 (120f, -340f); 
		BlackBgHelp.instance.LandScapePosition = new Vector2 (250f, -190f); 
		BlackBgHelp.instance.PortraitTagPosition = new Vector2 (36f, -10f); 
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2 (-100f, 287f); 

		RectTransform TagRect = helpDialog.transform.Find ("tag").GetComponent<RectTransform> ();
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2 (0.5f, 0f);
			TagRect.anchorMax = new Vector2 (0.5f, 0f);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler (0, 0, 180f);
		} else if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait) {
			helpDialog.transform.GetComponent<RectTransform> ().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}
		helpDialog.transform.Find ("tag").gameObject.SetActive (false);

	
		Invoke ("GenerateOkBtn", 0.5f * GamePlay.TimeDecreaseFactor);
		while (!taOKbtn) {
			yield return null;
		}
	}

	#endregion
	#region OkBtn Generate 
	/// <summary>
	/// Parents the button under the first "HelpBox1(Clone)" child. The earlier clearing, with
	/// yields in between, leaves only the current dialog. The instance keeps the name
	/// "btnPurple(Clone)" because the touch handler matches on that name.
	/// </summary>
	void GenerateOkBtn ()
	{
		GameObject ProtraitCandy = Instantiate (GamePlayUI.instance.PrefabbtnPurple);
		ProtraitCandy.transform.SetParent (helpRoot.transform.Find ("HelpBox1(Clone)").transform);
		ProtraitCandy.transform.localPosition = new Vector3 (-220f, -150f, -210f);
		ProtraitCandy.transform.localScale = new Vector3 (1.5f, 1.5f, 1f);

		GameObject btnbtnTxt = ProtraitCandy.transform.Find ("btnTxt").gameObject;
		Text btnTxt = btnbtnTxt.GetComponent<Text> ();
		btnTxt.gameObject.AddComponent<LocaleText_uGUI> ();
		btnTxt.setTextWithID ("ok");
	}

	/// <summary>
	/// The handler is subscribed only while the component is enabled. Destroying the component runs
	/// OnDisable, so no handler stays on the static gesture events.
	/// </summary>
	void OnEnable ()
	{
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}

	void OnDisable ()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	#endregion

	#region SkipBtn Generate 
	/// <summary>
	/// Renamed to "SkipBtn" because OnTouchUpEvent matches that exact name. Only LandscapeLeft and
	/// Portrait set a position, and other orientations keep the prefab's.
	/// </summary>
	void GenerateSkipBtn()
	{
		GameObject ProtraitCandy = Instantiate (GamePlayUI.instance.PrefabbtnSkip);
		ProtraitCandy.name = "SkipBtn";
		ProtraitCandy.transform.SetParent (helpRoot.transform);
		ProtraitCandy.transform.localScale = new Vector3 (1f,1f,1f);
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3 (0f, -470f, -210f);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3 (0f, -360f, -210f);
		if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			ProtraitCandy.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}
		else if(Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			ProtraitCandy.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}

		GameObject btnbtnTxt = ProtraitCandy.transform.Find ("btnTxt").gameObject;
		Text btnTxt = btnbtnTxt.GetComponent<Text> ();
		btnTxt.gameObject.AddComponent<LocaleText_uGUI> ();
		btnTxt.setTextWithID ("txt_skip");
	}
	#endregion

	void OnTouchUpEvent (Vector2 pos)
	{

		// Casts from boardCam up to 10 units, against layer 8 only (mask 1 << 8 = 256).
		Ray ray = boardCam.ScreenPointToRay (pos);
		RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 10, (1 << 8));
		if (hit.collider) {
			// Taps count only while InputController.canInput is true, so taps made while input is
			// disabled are ignored.
			if (hit.transform.name.Equals ("btnPurple(Clone)") && InputController.canInput) {
				taOKbtn = true;
				Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
				Singleton<UIAudioController>.Instance.OnButtonTap (hit.transform, ButtonTypes.None, true);
				// An OK tap in the Start3 step logs move 2 and starts Start2. Any later OK tap
				// ends the help after 0.5 × TimeDecreaseFactor seconds.
				if (callhelpNo == "Start3") {
					GamePlayUI.instance.HelpMatchCandyCount.Clear ();
					BlackBgHelp.instance.BlackBgBlockDisable ();
					Singleton<FlurryController>.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel + "_Move_2_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");
					StartCoroutine ("Start2");
				} else {
					Invoke ("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
				}
			}
			if (hit.transform.name.Equals ("SkipBtn") && InputController.canInput) {
				Singleton<UIAudioController>.Instance.PlayButtonTapSound ();
				// A skip clears the highlights at once, but finishThisHelp still runs, so move 4
				// is logged for a skip too.
				GamePlayUI.instance.HelpMatchCandyCount.Clear ();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				Invoke ("finishThisHelp", 0.5f * GamePlay.TimeDecreaseFactor);
			}
		}
	}

	void OnDisablefinishThisHelp ()
	{
		StopCoroutine ("showMatch");
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.isGamePaused = false;

		GamePlay.instance.helpMatchBoss3Stage = 0;
		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpMatchBoss3> ());
	}

	/// <summary>
	/// Ends the help after the last OK or a skip. Destroying helpRoot removes the whole overlay,
	/// and destroying this component unsubscribes the touch handler through OnDisable.
	/// </summary>
	public void finishThisHelp ()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen ("Level_" + UserProfile.CurrentLevel + "_Move_4_Completed", false, true, "Flurry;GoogleAnalytics;Firebase");

		GamePlayUI.instance.HelpMatchCandyCount.Clear ();
		BlackBgHelp.instance.BlackBgBlockDisable ();


		// Stops every coroutine named "showMatch" on this component, which ends the
		// self-restarting loop.
		StopCoroutine ("showMatch");
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlay.instance.helpMatchBoss3Stage = 0;
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpMatchBoss3> ());
	}

	/// <summary>
	/// Fires the highlight trigger on each listed object that has an Animator, then restarts
	/// itself, so triggers repeat every 2 + 3 = 5 seconds. Null entries and objects without an
	/// Animator are skipped. It reads candyList on every pass, so refilling the list changes what
	/// pulses.
	/// </summary>
	IEnumerator showMatch ()
	{
		yield return new WaitForSeconds (2f);
		if (candyList.Count > 0) {
			foreach(GameObject c in candyList)
			{
				if (c != null && c.GetComponent<Animator>() != null) {
					c.GetComponent<Animator> ().SetTrigger ("CandyHightLight");
				}
			}
		}
		yield return new WaitForSeconds (3f);
		StartCoroutine ("showMatch");
	}
}
