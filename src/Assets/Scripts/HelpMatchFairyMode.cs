/*
 * Shows a one-screen help dialog over the gameplay UI and waits for the player to tap its OK
 * button. Start builds a root object under the gameplay canvas and puts a dimming background and a
 * localized help box inside it. It then schedules the OK button for 0.5 ×
 * GamePlay.TimeDecreaseFactor seconds later and yields until taOKbtn turns true. OnTouchUpEvent
 * raycasts from the board camera to find button taps; an OK tap sets that flag and schedules
 * finishThisHelp. finishThisHelp resets the shared gameplay flags and destroys both the root and
 * this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;


public class HelpMatchFairyMode : MonoBehaviour {

    private Transform block;
    private Transform candy;
    private GameObject maskBg;
    private GameObject helpRoot;
    private Transform block1;
    private Transform block2;
	private Camera boardCam;
	/// <summary>
	/// Set only by OnTouchUpEvent on an OK tap; the last loop in Start yields every frame until it
	/// turns true, so Start stays alive as long as the dialog does.
	/// </summary>
	private bool taOKbtn;

	List<GameObject> candyList = new List<GameObject>();

	// Use this for initialization
	IEnumerator Start () {
		// Stays true for as long as this help is up; finishThisHelp sets it back to false.
		GamePlayUI.instance.isHelpCompleted = true;
		boardCam = GameProcess.instance.boardCam;
		helpRoot = new GameObject("HelpMatchFairyMode");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0, 0, -500);
		helpRoot.transform.localScale = Vector3.one;
		helpRoot.AddComponent<PowerHide>();
		// A nested Canvas with overrideSorting lets the help layer use its own sortingOrder of 2
		// instead of the parent canvas order, and the local z of -500 set above pulls it forward
		// in depth.
		helpRoot.AddComponent<Canvas>();
		helpRoot.GetComponent<Canvas>().overrideSorting = true;
		helpRoot.GetComponent<Canvas>().sortingOrder = 2;

		// Input is held off for 0.1 × TimeDecreaseFactor seconds before the dialog is built; with
		// a factor of 1 that is a tenth of a second.
		InputController.Instance.DisableInput();
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);
		InputController.Instance.EnableInput();

		GameObject blackBg = Instantiate(GamePlayUI.instance.PrefabBlackBgHelp) as GameObject;
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
		// Keeps the prefab's anchored x and y but sets its z to 0 inside the help root.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x,blackBg.GetComponent<RectTransform>().anchoredPosition.y,0);

		GameObject helpDialog = Instantiate(GamePlayUI.instance.PrefabHelpBox1) as GameObject;
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition = new Vector3(helpDialog.transform.localPosition.x - 100, 320, -7.6f);
		helpDialog.transform.localScale = Vector3.one;
		Text helpText = helpDialog.transform.Find("HelpText").GetComponent<Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI>();
		helpText.setTextWithID("txt_fairyhelp");

		List<BlockManager> blockViewlist = new List<BlockManager>();
		// An empty list is passed, so no board block is named to BlackBgHelp here;
		// BlackBgBlockDisable in OnTouchUpEvent is the matching call.
		BlackBgHelp.instance.BlackBgBlock (blockViewlist);

		BlackBgHelp.instance.PortraitPosition = new Vector2(120, 0);
		BlackBgHelp.instance.LandScapePosition = new Vector2(120, 0);

		BlackBgHelp.instance.PortraitTagPosition = new Vector2(36, -10);
		BlackBgHelp.instance.LandScapeTagPosition = new Vector2(-100, 287);

		RectTransform TagRect = helpDialog.transform.Find("tag").GetComponent<RectTransform>();


		// Only Landscape and Portrait are handled, so any other orientation value leaves the box
		// at the local position set above; Landscape also anchors the tag at bottom centre and
		// turns it 180 degrees.
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
			TagRect.anchorMin = new Vector2(0.5f,0);
			TagRect.anchorMax = new Vector2(0.5f,0);
			TagRect.anchoredPosition = BlackBgHelp.instance.LandScapeTagPosition;
			TagRect.localRotation = Quaternion.Euler(0,0,180);
		}else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){

			helpDialog.GetComponent<RectTransform>().pivot = new Vector2(0.5f,0.5f);
			helpDialog.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f,0.5f);
			helpDialog.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f,0.5f);
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// The tag is hidden in every orientation, then the box is resized to 420 by 300 and the
		// text raised to y 35.
		helpDialog.transform.Find("tag").gameObject.SetActive(false);
		helpDialog.GetComponent<RectTransform>().sizeDelta = new Vector2(420, 300);
		helpText.GetComponent<RectTransform>().anchoredPosition = new Vector2(helpText.GetComponent<RectTransform>().anchoredPosition.x, 35);




		// Invoke runs GenerateOkBtn by name after 0.5 × TimeDecreaseFactor seconds, and the loop
		// below keeps Start running until the OK tap.
		Invoke("GenerateOkBtn", 0.5f*GamePlay.TimeDecreaseFactor);
		InputController.Instance.EnableInput();
		while(!taOKbtn)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The same handler serves both touch release and the mouse-up event; OnDisable removes both,
	/// so a destroyed component leaves no handler behind.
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
	private void GenerateOkBtn()
	{
		GameObject okBtn = Instantiate(GamePlayUI.instance.PrefabbtnPurple) as GameObject;
		// Find depends on Instantiate naming the box after its prefab plus "(Clone)"; if the
		// prefab is renamed, this lookup returns null. The button's own clone name,
		// btnPurple(Clone), is what OnTouchUpEvent matches.
		okBtn.transform.SetParent(this.helpRoot.transform.Find("HelpBox1(Clone)").transform);
		okBtn.transform.localPosition = new Vector3(0,-85,-210);
		okBtn.transform.localScale = new Vector3(1.5f,1.5f,1);
		GameObject btnTxtObj = okBtn.transform.Find("btnTxt").gameObject;
		Text okText = btnTxtObj.GetComponent<Text>();
		okText.gameObject.AddComponent<LocaleText_uGUI>();
		okText.setTextWithID("ok");
	}
	private void GenerateSkipBtn()
	{
		GameObject skipBtn = Instantiate(GamePlayUI.instance.PrefabbtnSkip) as GameObject;
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent(helpRoot.transform);
		skipBtn.transform.localScale = new Vector3(1,1,1);
		
		btnSkip.instance.PortraitSkipBtnPosition = new Vector3(0,-490,-210);
		btnSkip.instance.LandScapeSkipBtnPosition = new Vector3(0,-350,-210);
		
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
		{
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;
		}else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait){
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;
		}
		
		GameObject btnTxtObj = skipBtn.transform.Find("btnTxt").gameObject;
		Text skipText = btnTxtObj.GetComponent<Text>();
		skipText.gameObject.AddComponent<LocaleText_uGUI>();
		skipText.setTextWithID("txt_skip");
	}

	void OnTouchUpEvent(Vector2 pos) 
	{
		// Casts a 2D ray from the tap point through the board camera, up to 10 units, with layer
		// mask 256 so only layer 8 colliders are hit; buttons are then told apart by GameObject
		// name.
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction, 10.0f, 256);

		if(hit2D.collider != null)
		{
			if(hit2D.transform.name.Equals("btnPurple(Clone)")&& InputController.canInput)
			{
				taOKbtn = true;

				BlackBgHelp.instance.BlackBgBlockDisable();
				InputController.Instance.DisableInput();
				UIAudioController.Instance.PlayButtonTapSound();
				UIAudioController.Instance.OnButtonTap(hit2D.transform, ButtonTypes.None, true);
				Invoke("finishThisHelp",0.5f*GamePlay.TimeDecreaseFactor);
			}
			
			// The skip branch also empties GamePlayUI's HelpMatchCandyCount before closing; it
			// leaves taOKbtn false, but Start's coroutine ends once the component is destroyed.
			if (hit2D.transform.name.Equals("SkipBtn")&& InputController.canInput)
			{
				
				UIAudioController.Instance.PlayButtonTapSound();
				GamePlayUI.instance.HelpMatchCandyCount.Clear();
				BlackBgHelp.instance.BlackBgBlockDisable ();
				
				Invoke("finishThisHelp",0.5f*GamePlay.TimeDecreaseFactor);
			}
		}
	}
	/// <summary>
	/// Resets the fairy-mode help stage to 0 and clears the help and pause flags, then destroys the
	/// root along with every dialog object under it, and this component; destroying the component
	/// runs OnDisable, which unsubscribes the gesture handlers.
	/// </summary>
	public void finishThisHelp()
	{
		StopCoroutine("showMatch");
		GamePlay.instance.helpMatchFairyModeStage = 0;
		GamePlayUI.instance.isHelpCompleted = false;
		GamePlayUI.instance.disablehelpOnScreen ();
		GamePlayUI.instance.isGamePaused = false;
		Destroy(helpRoot);
		Destroy(gameObject.GetComponent<HelpMatchFairyMode>());
	}
	IEnumerator showMatch(){
		
		yield return new WaitForSeconds(2f);
		if (candyList.Count > 0)
		{
			foreach (GameObject candy in candyList)
			{
				if (candy != null && candy.GetComponent<Animator>() != null)
				{
					candy.GetComponent<Animator>().SetTrigger("CandyHightLight");
				}
			}
		}
		
		yield return new WaitForSeconds(3f);
		StartCoroutine("showMatch");
	}
}
