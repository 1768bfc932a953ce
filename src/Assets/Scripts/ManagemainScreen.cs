/*
 * Sets up the main screen canvas for the current screen shape when it starts. Landscape applies
 * when width exceeds height; otherwise portrait applies, so a square screen counts as portrait. It
 * sets the CanvasScaler match value and activates the matching background when both are assigned.
 * Then it locks orientation and schedules background UI sound for 0.5 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class ManagemainScreen : MonoBehaviour
{
    public GameObject bg_P;
    public GameObject bg_L;

    // Use this for initialization
    void Start()
    {
        ScreenOrientation orientation = (Screen.width > Screen.height) ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;
        if (orientation == ScreenOrientation.Landscape)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0.7f;
            if(bg_P!=null && bg_L != null){
                bg_P.SetActive(false);
                bg_L.SetActive(true);
            }
        }
        else
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
             if(bg_P!=null && bg_L != null){
                bg_P.SetActive(true);
                bg_L.SetActive(false);
            }
        }
        OrientationDetector.Instance.LockOrientation(true);
        GameUIController.Instance.Invoke("EnableBGSoundForUI", 0.5f);
    }
}
