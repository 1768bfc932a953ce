/*
 * Tracks the screen as Portrait or LandscapeLeft and raises OnOrientationChanged when that
 * changes. Awake reads the device's auto-rotate setting and default orientation through an Android
 * plugin, fixes or frees the screen orientation accordingly, and starts polling every 0.2 s after
 * a 2 s delay; regaining focus repeats that setup. Start flags screens whose long side exceeds 1.9
 * times the short side. Locking stops both rotation and events until an unlock, and a hard lock
 * blocks every unlock that is not forced.
 */
using UnityEngine;

public class OrientationDetector : Singleton<OrientationDetector> {
	#region Public variables
	public ScreenOrientation currentOrientation = ScreenOrientation.Portrait;
	[HideInInspector]
	public bool IsAutoRotationActivated = true;
	[HideInInspector]
	public string DeviceDefaultOrientation = "portrait";
	#endregion

	#region Events
	public static event System.Action<ScreenOrientation> OnOrientationChanged;
	#endregion

	#region Private variables
	ScreenOrientation orientation;
	[HideInInspector]
	public bool isOrientationLocked = false;
	bool isHardLocked = false;
	float frequency = 0.2f;
	[HideInInspector]
	public bool isExtraTallResolutionDetected = false;

	// Android Plugin for autorotation flag and screen default orientation
	AndroidJavaClass pluginAutoRotation;
	AndroidJavaObject activityAutoRotation;
	#endregion

	#region Unity methods
	void Awake () {
		
		AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activityAutoRotation = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
		pluginAutoRotation = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
		if (pluginAutoRotation != null)
		{
			IsAutoRotationActivated = pluginAutoRotation.CallStatic<bool>("getOrientationFlag", activityAutoRotation);
			DeviceDefaultOrientation = pluginAutoRotation.CallStatic<string>("getScreenOrientation", activityAutoRotation);
		}

		// With auto-rotate off, the screen is pinned to the device default, and any value other
		// than "portrait" means LandscapeLeft.
		if (!IsAutoRotationActivated) {
			if (DeviceDefaultOrientation == "portrait") {
				Screen.orientation = ScreenOrientation.Portrait;
				orientation = ScreenOrientation.Portrait;
			}
			else 
			{
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				orientation = ScreenOrientation.LandscapeLeft;
			}
			currentOrientation = orientation;
		}
		else
		{
			// With auto-rotate on, the orientation is inferred from the screen size, so landscape
			// is always reported as LandscapeLeft; e.g. 1920 by 1080 gives LandscapeLeft.
			orientation = (Screen.width > Screen.height) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
			currentOrientation = orientation;
			UnlockOrientation ();
		}

		InvokeRepeating ("CheckOrientation", 2.0f, frequency);
	}

	void Start(){
		int width = Screen.width;
		int height = Screen.height;
		// E.g. 2340 by 1080 gives about 2.17, above 1.9, so the screen counts as extra tall, while
		// 1920 by 1080 gives about 1.78, so it does not. This is measured only once, at Start.
		float HeightWidthDif = 1.77f;
		if (width > height) {
			HeightWidthDif = (float)width / (float)height;
		} else {
			HeightWidthDif = (float)height / (float)width;
		}

		if(HeightWidthDif>1.9f){
			isExtraTallResolutionDetected = true;
		}
	}

	void CheckOrientation () {
		if (IsAutoRotationActivated){
			orientation = (Screen.width > Screen.height) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
		}
		else
		{
			if (DeviceDefaultOrientation == "portrait") {
				orientation = ScreenOrientation.Portrait;
			} else {
				orientation = ScreenOrientation.LandscapeLeft;
			}
		}

		// While locked, changes are not recorded, so the first poll after unlocking raises the
		// event if the screen now differs.
		if (orientation != currentOrientation && !isOrientationLocked){
			currentOrientation = orientation;
			if (OnOrientationChanged != null){
				OnOrientationChanged (currentOrientation);
			}
		}
	}

	public void LockOrientation (bool doHardLock = false) {
		if (doHardLock)
			isHardLocked = true;
		
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		// With all autorotate flags cleared, the orientation read here is assigned back to hold
		// the screen where it is.
		ScreenOrientation tempOrientationNow = Screen.orientation;
		Screen.orientation = tempOrientationNow;
		isOrientationLocked = true;
	}

	public void UnlockOrientation (bool doForceUnlock = false) {
		if (doForceUnlock)
			isHardLocked = false;

		// Unlocking does nothing when auto-rotate is off or a hard lock is still set, leaving any
		// existing lock in place.
		if (IsAutoRotationActivated && !isHardLocked) {
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.orientation = ScreenOrientation.AutoRotation;
			isOrientationLocked = false;
		}
	}

	void OnApplicationFocus(bool focus) {
		if (focus) {
			if (pluginAutoRotation != null)
			{
				IsAutoRotationActivated = pluginAutoRotation.CallStatic<bool>("getOrientationFlag", activityAutoRotation);
				DeviceDefaultOrientation = pluginAutoRotation.CallStatic<string>("getScreenOrientation", activityAutoRotation);
			}

			if (!IsAutoRotationActivated) {
				if (DeviceDefaultOrientation == "portrait") {
					Screen.orientation = ScreenOrientation.Portrait;
					orientation = ScreenOrientation.Portrait;
				}
				else 
				{
					Screen.orientation = ScreenOrientation.LandscapeLeft;
					orientation = ScreenOrientation.LandscapeLeft;
				}
				currentOrientation = orientation;
			}
			else
			{
				orientation = (Screen.width > Screen.height) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
				currentOrientation = orientation;
				UnlockOrientation ();
			}
		}
	}
	#endregion

	/// <summary>
	/// This and callOrientationChangedEvent both re-raise the event with the current orientation
	/// even if it has not changed, letting listeners refresh their layout.
	/// </summary>
	public void ChangeOrientation(){         
		if (OnOrientationChanged != null) {
			OnOrientationChanged (currentOrientation);
		}
	}

	public void callOrientationChangedEvent(){         
		if (OnOrientationChanged != null) {
			OnOrientationChanged (currentOrientation);
		}
	}
}
