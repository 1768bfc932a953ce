/*
 * Keeps a full-screen background image behind its sibling UI and picks its sprite from the current
 * episode on each enable. It re-lays out its RectTransform whenever OrientationDetector reports a
 * change. The handler is attached in OnEnable and detached in OnDisable, so it only reacts while
 * the object is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasBGUpdator : MonoBehaviour  
{
	Image imgBackground;

	void Awake ()
	{
        imgBackground = GetComponent<Image>();
    }

    void OnEnable ()
	{
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;

        // Moving to first sibling makes it render beneath the other children of the same parent.
        transform.SetAsFirstSibling();

        int currentEpisodeNo = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.CurrentLevel);

        if (imgBackground != null && imgBackground.sprite != null && imgBackground.sprite.name != ("bg-map-" + currentEpisodeNo))
        {
            // Episodes cycle through four backgrounds: episode 5 gives 1, and episode 8 gives 0,
            // which becomes 4.
            int _bgIndex = (currentEpisodeNo % 4);

            if (_bgIndex == 0 || _bgIndex > 4)
                _bgIndex = 4;

            imgBackground.sprite = Resources.Load<Sprite>("Textures/Backgrounds/bg-map-" + _bgIndex);
        }

        ChangeBoardPos ();
    }

    void OrientationDetector_OnOrientationChanged (ScreenOrientation obj)
    {
        ChangeBoardPos();
    }

    void ChangeBoardPos ()
    {
        RectTransform rect = GetComponent <RectTransform> ();
        // Landscape stretches the image across the width, anchored at the bottom, 1300 units tall
        // and moved down 125. Any other orientation centres a 1024-wide strip that stretches
        // vertically.
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) { //Landscape

            rect.pivot = new Vector2 (0.5f, 0);
            rect.anchorMin = new Vector2 (0, 0);
            rect.anchorMax = new Vector2 (1, 0);
            rect.sizeDelta = new Vector2 (rect.sizeDelta.x, 1300);
            rect.offsetMax = new Vector2 (0, rect.offsetMax.y);
            rect.offsetMin = new Vector2 (0, rect.offsetMin.y);
            rect.anchoredPosition3D = new Vector3 (rect.anchoredPosition3D.x, -125, 0);

        } else { //Portrait

            rect.pivot = new Vector2 (0.5f, 0.5f);
            rect.anchorMin = new Vector2 (0.5f, 0);
            rect.anchorMax = new Vector2 (0.5f, 1);
            rect.sizeDelta = new Vector2 (1024, rect.sizeDelta.y);
            rect.offsetMax = new Vector2 (rect.offsetMax.x, 0);
            rect.offsetMin = new Vector2 (rect.offsetMin.x, 0);
            rect.anchoredPosition3D = new Vector3 (0, rect.anchoredPosition3D.y, 0);

        }
    }

	void OnDisable ()
	{
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}
}
