/*
 * Adapts the UI to orientation on enable and on each orientation event. It sets the CanvasScaler
 * match factor, then, once the game is loaded and a gameplay screen is in front, scales the
 * GamePlay board by its row and column counts. Only one instance is kept, and later copies destroy
 * their GameObject. It reads state from OrientationDetector, GamePlay and GamePlayUI, so those
 * must exist whenever it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class OrientationChangedTrigger : MonoBehaviour {
	public static OrientationChangedTrigger instance;

	void Awake(){
		if(instance == null){
			instance = this;
		}else{
			Destroy(gameObject);
		}
	}

	void OnEnable () {
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
		// Applied at once, so the layout matches the orientation already in effect and not only
		// later changes.
		HandleOnOrientationChanged (OrientationDetector.Instance.currentOrientation);
	}

	void OnDisable () {
		OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
    }

	void HandleOnOrientationChanged (ScreenOrientation obj)
	{
		// CanvasScaler blends between matching width at 0 and height at 1. Landscape uses 0.7,
		// portrait uses 1.0, and extra tall portrait screens match width at 0.0.
		if(obj==ScreenOrientation.LandscapeLeft){
			GetComponent<CanvasScaler>().matchWidthOrHeight = 0.7f;
		}else if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
			GetComponent<CanvasScaler>().matchWidthOrHeight = 1.0f;
		}else{
			GetComponent<CanvasScaler>().matchWidthOrHeight = 0.0f;
		}

		if (MainScene.isGameLoaded) {
			// The top of the screen stack is used unless an active GamePlay object exists, which
			// then takes priority, so the board is rescaled even when another screen is stacked
			// above it.
			GameObject SceneInStackManager = StackManager.Instance.PeekScreen();
			if (transform != null && GameObject.Find("GamePlay")!=null && GameObject.Find("GamePlay").gameObject.activeInHierarchy) {
				SceneInStackManager = GameObject.Find("GamePlay").gameObject;
			}
			if (SceneInStackManager != null) {
				// Only these three screen names trigger rescaling; any other screen leaves the
				// board untouched.
				switch (SceneInStackManager.name) {
				case "QuitConfirm-Level":
				case "GamePauseScreen":
				case "GamePlay":
					if (obj == ScreenOrientation.LandscapeLeft){
						if(GamePlay.instance != null){
							// Landscape tests for exactly 9 or 8 on either side. For example, a 7
							// by 9 board scales to 1.2 and a 6 by 6 board to 1.7, while a board
							// matching no test, such as 10 by 10, falls to 1.45 for Rabbit levels
							// or 1.55 otherwise.
							if (GamePlay.instance.TotalColumnCount == 9 || GamePlay.instance.TotalRowCount == 9) {
								GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.2f, 1.2f, 1f);
							} else if (GamePlay.instance.TotalColumnCount == 8 || GamePlay.instance.TotalRowCount == 8) {
								if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Rabbit) {
									GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.35f, 1.35f, 1f);
								} else {
									GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.4f, 1.4f, 1f);
								}
							} else if (GamePlay.instance.TotalColumnCount <= 6 && GamePlay.instance.TotalRowCount <= 6) {
								GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.7f, 1.7f, 1f);
							}else if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Rabbit){
								GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.45f, 1.45f, 1f);
							} else {
								GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.55f, 1.55f, 1f);
							}
						}
					}else{
						// Only the portrait branch resets the board's localPosition to the origin
						// after scaling; landscape leaves its position as it was.
						if(GamePlay.instance != null){
							// Portrait checks the largest side in descending bands, with a smaller
							// factor on extra tall screens. For example, a non-Rabbit 8 by 8 board
							// on a normal screen gets 0.93, and a 7 by 9 board (columns below 9)
							// gets 0.885.
							if (GamePlay.instance.TotalColumnCount >= 9 || GamePlay.instance.TotalRowCount >= 9) {
								if (GamePlay.instance.TotalColumnCount < 9) {
									if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.885f, 0.885f, 1f);
									}else{
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.785f, 0.785f, 1f);
									}
								} else {
									if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.835f, 0.835f, 1f);
									}else{
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.735f, 0.735f, 1f);
									}
								}
							} else if (GamePlay.instance.TotalColumnCount >= 8 || GamePlay.instance.TotalRowCount >= 8) {
								// Rabbit levels in the 8 band ignore the column count and use
								// 0.93, or 0.83 on extra tall screens.
								if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Rabbit) {
									
									if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.93f, 0.93f, 1f);
									}else{
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.83f, 0.83f, 1f);
									}

								} else if (GamePlay.instance.TotalColumnCount < 8) {
									if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1f, 1f, 1f);
									}else{
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.9f, 0.9f, 1f);
									}
								} else {
									if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.93f, 0.93f, 1f);
									}else{
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.83f, 0.83f, 1f);
									}
								}
							} else if (GamePlay.instance.TotalColumnCount >= 7 || GamePlay.instance.TotalRowCount >= 7) {
								if (GamePlay.instance.TotalColumnCount < 7) {
									if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.1f, 1.1f, 1f);
									}else{
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.91f, 0.91f, 1f);
									}
								} else {
									if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.05f, 1.05f, 1f);
									}else{
										GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.95f, 0.95f, 1f);
									}
								}
							} else if (GamePlay.instance.TotalColumnCount <= 5 && GamePlay.instance.TotalRowCount <= 5) {
								// Reached only when both sides are below 7. Boards up to 5 by 5
								// get 1.25, or 1.15 on extra tall screens, and the next branch
								// gives boards with a longest side of 6 either 1.1 or 1.
								if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
									GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.25f, 1.25f, 1f);
								}else{
									GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.15f, 1.15f, 1f);
								}
							} else if (GamePlay.instance.TotalColumnCount <= 6 && GamePlay.instance.TotalRowCount <= 6) {
								if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
									GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1.1f, 1.1f, 1f);
								}else{
									GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1, 1, 1);
								}
							} else {
								if(!OrientationDetector.Instance.isExtraTallResolutionDetected){
									GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (1f, 1f, 1f);
								}else{
									GamePlayUI.instance.transform.Find ("GamePlay").transform.localScale = new Vector3 (0.9f, 0.9f, 1f);
								}
							}
							// centering board
							GamePlayUI.instance.transform.Find ("GamePlay").transform.localPosition = new Vector3 (0f, 0f, 0f);
						}
					}
					break;
				default:
					break;
				}


			}
		}
	}
}
