/*
 * On Awake, switches the Canvas to the configured render mode if it differs. For camera and world
 * modes it assigns the UI camera and sets a plane distance of 10.
 */
using LannoLin.Controllers;
using UnityEngine;

public class PopupCanvasManager : MonoBehaviour
{
	public RenderMode Rendermode;

	private void Awake()
	{
		Canvas component = GetComponent<Canvas>();
		// When the mode already matches, nothing changes, including the camera.
		if (component.renderMode != Rendermode)
		{
			component.renderMode = Rendermode;
			if (Rendermode == RenderMode.ScreenSpaceCamera || Rendermode == RenderMode.WorldSpace)
			{
				component.worldCamera = Singleton<GameUIController>.Instance.UICamera;
				component.planeDistance = 10f;
			}
		}
	}
}
