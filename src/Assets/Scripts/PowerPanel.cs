/*
 * Singleton UI panel that records its active child power entries in powersList. After a delayed
 * orientation event, and only while help or pause is showing, it swaps its anchored position
 * between two preset spots.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PowerPanel : MonoBehaviour {

	public static PowerPanel instance;
	public List<Transform> powersList = new List<Transform>();

	void Awake(){
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);    
		}
	}
		
	void OnEnable(){
		UpdatePowerBackImages();

		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
	}

	void OrientationDetector_OnOrientationChanged (ScreenOrientation obj)
	{
		// Handled 0.2 s later through Invoke by method name, so renaming OnOrientationChange
		// breaks the call.
		Invoke("OnOrientationChange", 0.2f);
	}

	void OnOrientationChange(){
		if(GamePlayUI.instance.isHelpOnScreen || GamePlayUI.instance.isGamePaused)
		{
			// Rounded so that fractional layout values still match the presets exactly, e.g.
			// (149.6, 0.2) becomes (150, 0); positions other than the two presets are left alone.
			Vector2 tempRect = GetComponent<RectTransform>().anchoredPosition;
			tempRect.x = Mathf.Round(tempRect.x);
			tempRect.y = Mathf.Round(tempRect.y);

			if(OrientationDetector.Instance.currentOrientation == ScreenOrientation.LandscapeLeft){
				if(tempRect == new Vector2(0, -200)){
					GetComponent<RectTransform>().anchoredPosition = new Vector2(150f,0f);
				}
			}else{
				if(tempRect == new Vector2(150, 0)){
					GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
				}
			}
		}
	}

	void OnDisable(){
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
		powersList.Clear();
	}

	public void UpdatePowerBackImages(){
		List<Image> ActiveBackFrames = new List<Image>();

		// Only active children are recorded, without duplicates; each must have a first child,
		// whose Image is read.
		foreach(Transform powerObj in transform)
		{
			if (powerObj.gameObject.activeInHierarchy)
			{
				if(!powersList.Contains(powerObj)){
					powersList.Add(powerObj);
				}

				Image tempImage =  powerObj.GetChild(0).GetComponent<Image>();
				ActiveBackFrames.Add(tempImage);

			}
		}
	}
}
