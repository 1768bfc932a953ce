/*
 * Picks a background sprite for the current level's episode each time the object is enabled, and
 * lays it out again whenever the device orientation changes. The handler is added in OnEnable and
 * removed in OnDisable, so it is attached only while the object is active. The layout is redone
 * only when the orientation event fires, not on enable.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin;

public class GamePlayBackgroundUpdator : MonoBehaviour {

	public Image imgBackground;

	void OnEnable() {
		int episodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel, false);
		if(imgBackground != null && imgBackground.sprite != null && (imgBackground.sprite).name != "bg-map-" + episodeNumber)
		{
			// Episodes cycle through four images, with a remainder of 0 mapped to 4: episode 6
			// loads bg-map-2 and episode 8 loads bg-map-4.
			int currentBG = episodeNumber % 4;
			if (currentBG == 0 || currentBG > 4)
				currentBG = 4;
			imgBackground.sprite = Resources.Load<Sprite>("Textures/Backgrounds/bg-map-" + currentBG);
		}

		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
	}

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
		ChangeBoardPos();
	}

    void ChangeBoardPos()
    {
		// Only LandscapeLeft uses the landscape layout; every other orientation, LandscapeRight
		// included, takes the portrait branch.
		RectTransform rtBoard = imgBackground.GetComponent<RectTransform>();
		//landscape
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
			// Landscape keeps the image at the bottom, stretched across the full width, 1300 units
			// high and moved down 125.
			rtBoard.pivot = new Vector2(0.5f,0f);
			rtBoard.anchorMin = new Vector2(0, 0);
			rtBoard.anchorMax = new Vector2(1, 0);
			rtBoard.sizeDelta = new Vector2(rtBoard.sizeDelta.x, 1300);
			rtBoard.offsetMax = new Vector2(0, rtBoard.offsetMax.y);
			rtBoard.offsetMin = new Vector2(0, rtBoard.offsetMin.y);
			rtBoard.anchoredPosition3D = new Vector3(rtBoard.anchoredPosition3D.x, -125.0f,0);
        }
        else
        {
			// Portrait centres a 1024-wide image and stretches it to the full height.
			rtBoard.pivot = new Vector2(0.5f,0.5f);
            rtBoard.anchorMin = new Vector2(0.5f, 0);
            rtBoard.anchorMax = new Vector2(0.5f, 1);
            rtBoard.sizeDelta = new Vector2(1024, rtBoard.sizeDelta.y);
            rtBoard.offsetMax = new Vector2(rtBoard.offsetMax.x, 0);
            rtBoard.offsetMin = new Vector2(rtBoard.offsetMin.x, 0);
            rtBoard.anchoredPosition3D = new Vector3(0, rtBoard.anchoredPosition3D.y,0);
		}
	}

	void OnDisable() {
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}
}
