using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// Two-step match tutorial overlay. Step one marks blocks [0][3], [1][4], [2][4] and [3][4]. Step
/// two marks [4][4]. Ending it destroys helpRoot and this component, not the host object.
/// </summary>
public class HelpMatchWrapper : MonoBehaviour
{
	List<GameObject> candyList = new List<GameObject>();
	Transform block; 
	Transform candy; 
	GameObject maskBg;

	GameObject helpRoot;
	Transform block1,block2;
	Camera boardCam;

	IEnumerator Start ()
	{
		GamePlayUI.instance.isHelpCompleted=true;
		boardCam=GameProcess.instance.boardCam;

		helpRoot = new GameObject("HelpMatchWrapper");
		helpRoot.AddComponent<RectTransform>();
		helpRoot.transform.SetParent(GamePlayUI.instance.GamePlayUICanvas.transform);
		helpRoot.transform.localPosition = new Vector3(0,0,-500);
		helpRoot.transform.localScale = Vector3.one;

		helpRoot.AddComponent<PowerHide>();
		helpRoot.AddComponent<Canvas>();
		// A nested canvas needs overrideSorting for its sortingOrder of 2 to apply. Start2 raises
		// the objective canvas to the same order.
		helpRoot.GetComponent<Canvas>().overrideSorting=true;
		helpRoot.GetComponent<Canvas>().sortingOrder=2;


		GameObject blackBg= (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color=new Color(1f,1f,1f,1f);
		// Keeps the prefab's x and y and sets only z to 0.
		blackBg.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		 
		while (StackManager.Instance.PeekScreen().name != "GamePlay") yield return null;
		// Runs only once the GamePlay screen is on top of the stack.
		BlackBgHelp.instance.introPortraitPosition=new Vector3(-345f,-500f,-600f);
		BlackBgHelp.instance.introLandScapePosition=new Vector3(-110f,-378f,-1200f);

		candyList.Clear();
		// These indices must match blockViewlist below, so the pulsing candies are the blocks left
		// unmasked.
		candyList.Add (GamePlay.instance._BlockList[0][3]._Candy);
		candyList.Add (GamePlay.instance._BlockList[1][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList[2][4]._Candy);
		candyList.Add (GamePlay.instance._BlockList[3][4]._Candy);
		// Started by name so StopCoroutine("showMatch") in the finish methods can stop it.
		// showMatch also restarts itself by name.
		StartCoroutine ("showMatch");

		List<BlockManager>blockViewlist=new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[0][3]);
		blockViewlist.Add(GamePlay.instance._BlockList[1][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[2][4]);
		blockViewlist.Add(GamePlay.instance._BlockList[3][4]);

		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

		GameObject helpDialog= (GameObject)Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition=new Vector3(-120f,-380.0f,-7.6f);
		helpDialog.transform.localScale=Vector3.one;

		UnityEngine.UI.Text helpText=helpDialog.transform.Find("HelpText").GetComponent<UnityEngine.UI.Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_matchWrapper_4");

		BlackBgHelp.instance.PortraitPosition=new Vector2(120f,280f);
		BlackBgHelp.instance.LandScapePosition=new Vector2(120f,-245f);

		// Only these two orientations are handled. Any other keeps the localPosition set above.
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		// Delays scale with TimeDecreaseFactor. With a factor of 1, the hand animation starts
		// after 0.2 s and input returns 0.3 s later.
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.3f);

		InputController.Instance.EnableInput ();
	}
	
	public void finish1Start2 () 
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_"+UserProfile.CurrentLevel+"_Move_1_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine ("Start2");
	}
	
	IEnumerator Start2 () 
	{		
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().sortingOrder=0;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().overrideSorting=false;
		InputController.Instance.DisableInput ();
		// Destroy is deferred to the end of the frame, so the foreach below can still visit this
		// child safely.
		if (helpRoot.transform != null && helpRoot.transform.Find ("BlackBgHelp(Clone)") != null) {		
			Destroy (helpRoot.transform.Find ("BlackBgHelp(Clone)").gameObject);
		}

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.1f);

		foreach (Transform item in helpRoot.transform) {
			Destroy (item.gameObject);
		}

		// Each wait ends with input disabled again. This holds whatever enabled it, so taps stay
		// blocked until step two's overlay is built.
		InputController.Instance.DisableInput ();
		while (!InputController.canInput)
			yield return null;
		InputController.Instance.DisableInput ();
		while (GamePlayUI.instance.isGamePaused)
			yield return null;
		InputController.Instance.DisableInput ();
		// Restores the order of 2 that was dropped to 0 at the start of Start2.
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().overrideSorting=true;
		GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().sortingOrder=2;

		GameObject blackBg= (GameObject)Instantiate(GamePlayUI.instance.PrefabBlackBgHelp);
		blackBg.transform.SetParent(helpRoot.transform);
		blackBg.transform.Find("BlackBg").gameObject.SetActive(true);
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
		blackBg.transform.Find("BlackBg").GetComponent<SpriteRenderer>().color=new Color(1f,1f,1f,1f);
		blackBg.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(blackBg.GetComponent<RectTransform>().anchoredPosition.x, blackBg.GetComponent<RectTransform>().anchoredPosition.y, 0);
		
		BlackBgHelp.instance.introPortraitPosition=new Vector3(-345f,-500f,-600f);
		BlackBgHelp.instance.introLandScapePosition=new Vector3(-110f,-378f,-1200f);

		candyList.Clear();
		// Replacing candyList switches the running showMatch loop to this candy on its next pass.
		candyList.Add(GamePlay.instance._BlockList[4][4]._Candy);

		List<BlockManager>blockViewlist=new List<BlockManager>();
		blockViewlist.Add(GamePlay.instance._BlockList[4][4]);

		BlackBgHelp.instance.BlackBgBlock(blockViewlist);
		GamePlayUI.instance.HelpMatchCandyCount.Clear();
		GamePlayUI.instance.HelpMatchCandyCount.AddRange(blockViewlist);

		// Row 4, columns 1–3 and 5–7, go to ViewCandyBlock. Column 4 went through BlackBgBlock
		// above.
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][1]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][2]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][3]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][5]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][6]);
		BlackBgHelp.instance.ViewCandyBlock(GamePlay.instance._BlockList[4][7]);
		GameObject helpDialog= (GameObject)Instantiate(GamePlayUI.instance.PrefabHelpBox1);
		helpDialog.transform.SetParent(helpRoot.transform);
		helpDialog.transform.localPosition=new Vector3(-120f,-380.0f,-7.6f);
		helpDialog.transform.localScale=Vector3.one;

		UnityEngine.UI.Text helpText=helpDialog.transform.Find("HelpText").GetComponent<UnityEngine.UI.Text>();
		helpText.gameObject.AddComponent<LocaleText_uGUI> ();
		helpText.setTextWithID ("txt_help_matchWrapper_5");


		BlackBgHelp.instance.PortraitPosition=new Vector2(120f,280f);
		// Portrait matches step one, but landscape moves from -245 to 200.
		BlackBgHelp.instance.LandScapePosition=new Vector2(120f,200f);

		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.LandScapePosition;
		}
		else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.GetComponent<RectTransform>().anchoredPosition = BlackBgHelp.instance.PortraitPosition;
		}

		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.2f);
		StartCoroutine (BlackBgHelp.instance.HandAnim (blockViewlist));
		
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.3f);

		InputController.Instance.EnableInput ();
	}

	public void finish2Start3 () 
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("Level_"+UserProfile.CurrentLevel+"_Move_2_Completed",false,true,"Flurry;GoogleAnalytics;Firebase");
		BlackBgHelp.instance.BlackBgBlockDisable();
		StartCoroutine("finishThisHelp");
	}

	//events
	void OnEnable()
	{
		// Subscribed here and removed in OnDisable. OnDisable also runs when the component is
		// destroyed, so no handler outlives it.
		IT_Gesture.onTouchUpE += OnTouchUpEvent;
		IT_Gesture.onMouse1UpE += OnTouchUpEvent;
	}
	
	void OnDisable()
	{
		IT_Gesture.onTouchUpE -= OnTouchUpEvent;
		IT_Gesture.onMouse1UpE -= OnTouchUpEvent;
	}

	void GenerateSkipBtn () 
	{		
		GameObject skipBtn = (GameObject)Instantiate(GamePlayUI.instance.PrefabbtnSkip);
		skipBtn.name = "SkipBtn";
		skipBtn.transform.SetParent (helpRoot.transform);
		skipBtn.transform.localScale = new Vector3(1,1,1);

		btnSkip.instance.PortraitSkipBtnPosition=new Vector3(0f,-470f,-210f);
		btnSkip.instance.LandScapeSkipBtnPosition=new Vector3(0f,-360f,-210f);
		
		if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.LandScapeSkipBtnPosition;

		}
		else if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.Portrait)
		{
			skipBtn.transform.GetComponent<RectTransform>().anchoredPosition3D = btnSkip.instance.PortraitSkipBtnPosition;

		}
		GameObject btn = skipBtn.transform.Find ("btnTxt").gameObject;
		UnityEngine.UI.Text btnText=btn.GetComponent<UnityEngine.UI.Text>();
		btnText.gameObject.AddComponent<LocaleText_uGUI> ();
		btnText.setTextWithID ("txt_skip");
	}

	void OnTouchUpEvent(Vector2 pos)
	{		
		Ray ray = boardCam.ScreenPointToRay(pos);
		// The ray has a length of 10, and 256 is 1 << 8, so only colliders on layer 8 are hit.
		RaycastHit2D hitInfo = Physics2D.Raycast(ray.origin, ray.direction, 10, 256);
		
		if (hitInfo.collider != null)
		{
			// Compared by exact name, including the "(Clone)" suffix Unity adds on Instantiate.
			// Renaming the prefab stops this branch.
			if(hitInfo.transform.name.Equals("btnPurple(Clone)"))
			{
				if(InputController.canInput)
				{
					InputController.Instance.DisableInputForDelay (0.5f);
					InputController.Instance.EnableInput();
					UIAudioController.Instance.PlayButtonTapSound();
				}
			}

			// Must match the name given in GenerateSkipBtn.
			if(hitInfo.transform.name.Equals("SkipBtn"))
			{
				if(InputController.canInput)
				{
					UIAudioController.Instance.PlayButtonTapSound();
					GamePlayUI.instance.HelpMatchCandyCount.Clear();
					BlackBgHelp.instance.BlackBgBlockDisable();
					// Invoked by name, so finishThisHelp must keep that name. The 0.5 s delay
					// scales with TimeDecreaseFactor.
					Invoke("finishThisHelp",0.5f*GamePlay.TimeDecreaseFactor);
				}
			}
		}
	}

	void OnDisablefinishThisHelp(){
		StopCoroutine ("showMatch");
		GamePlayUI.instance.isHelpOnScreen = false;
		GamePlayUI.instance.isGamePaused=false;
		GamePlay.instance.helpMatchWrapperStage = 0;
		Destroy (helpRoot);
		Destroy (transform.GetComponent<HelpMatchWrapper> ());

	}
	public void finishThisHelp ()
	{
		StopCoroutine ("showMatch");
		GamePlay.instance.helpMatchWrapperStage = 0;
		GamePlayUI.instance.isHelpCompleted=false;
		GamePlayUI.instance.disablehelpOnScreen();
		GamePlayUI.instance.isGamePaused = false;
		
		Destroy(helpRoot);
		Destroy(transform.GetComponent<HelpMatchWrapper>());

	}
	
	/// <summary>
	/// The first highlight comes after 2 s, then one every 5 s. These waits are not scaled by
	/// TimeDecreaseFactor. Candies already destroyed compare equal to null and are skipped.
	/// </summary>
	IEnumerator showMatch()
	{
		yield return new WaitForSeconds (2.0f);
		
		if(candyList.Count>0)
		{
			foreach (GameObject item in candyList) {
				if(item!=null && item.GetComponent<Animator> () != null)
				{
					item.GetComponent<Animator> ().SetTrigger ("CandyHightLight");
				}
			}		
		}
		yield return new WaitForSeconds (3.0f);
		StartCoroutine ("showMatch");
		
	}	
}
