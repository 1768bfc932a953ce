/*
 * Tutorial overlay that points at the DailyReward button on the episode screen. On enable it
 * stretches over its parent, records that the help has been seen, fades its background in, places
 * cage_Button over the real button and starts a hand tap animation. Orientation changes hide the
 * hand and the button and reposition them half a second later. DisableBlackScreen fades the
 * background out and destroys the overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
public class cageModeEpsiodeHelp : MonoBehaviour,INavigationController {
    Transform cageModeButton;
    public Transform cage_Button;
    public Image img_hand;
    public Sprite hand_1, hand_2;
    [HideInInspector]
    public bool DoAllowBackPress;
    Image blackBG;
    void OnEnable()
    {
        // Zero offsets make the overlay fill its parent's rect.
        GetComponent<RectTransform> ().offsetMax = Vector2.zero;
        GetComponent<RectTransform> ().offsetMin = Vector2.zero;
        PlayerPrefs.SetInt("cageModeHelpOver",1);
        blackBG = GetComponent<Image>();
        // Fades alpha from 0 up to the alpha already set on the Image, with RGB forced to white;
        // the duration is scaled by GamePlay.TimeDecreaseFactor.
        iTween.ValueTo(blackBG.gameObject, iTween.Hash("from", 0, "to", blackBG.color.a, "time", 0.3f*GamePlay.TimeDecreaseFactor, "onupdate", (Action<object>)((newVal) => {
            blackBG.color = new Color(1, 1, 1, (float)newVal);
        }))); 
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        cageModeButton = EpisodeScreenManager.instance.transform.Find("Right-Side-Panel/DailyReward");
        // The copy sits at the world position of the real DailyReward button found under the
        // episode screen.
        cage_Button.transform.position = cageModeButton.transform.position;

        Invoke("ActivateHandImage", 3f);
        StartCoroutine("StarthandAnimation");
    }
    void ActivateHandImage()
    {
        img_hand.gameObject.SetActive(true);
        StartCoroutine("StarthandAnimation");
    }
    void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        img_hand.transform.parent.gameObject.SetActive(false);
        cage_Button.gameObject.SetActive(false);
        // The real button's position is read again half a second after the event, not in the same
        // frame.
        Invoke("Setposition", 0.5f);
    }
    void Setposition()
    {
        img_hand.transform.parent.gameObject.SetActive(true);
        cage_Button.transform.position = cageModeButton.transform.position;
        cage_Button.gameObject.SetActive(true);
    }
    public void OnbuttonClick()
    {
        EpisodeScreen.instance.OnDailyRewardButtonTap();
    }
    /// <summary>
    /// Endless loop that shows hand_2 for 0.3 seconds every 2 seconds and then starts a new run of
    /// itself.
    /// </summary>
    IEnumerator StarthandAnimation()
    {
        yield return new WaitForSeconds(2f);
        img_hand.sprite = hand_2;
        yield return new WaitForSeconds(0.3f);
        img_hand.sprite = hand_1;
        StartCoroutine("StarthandAnimation");
    }
	void OnDisable () 
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
    public void DisableBlackScreen()
    {
        // Mirror of the fade-in, from the current alpha down to 0; the object is destroyed 0.3
        // seconds after the fade starts.
        iTween.ValueTo(blackBG.gameObject, iTween.Hash("from", blackBG.color.a, "to",0, "time", 0.3f * GamePlay.TimeDecreaseFactor, "onupdate", (Action<object>)((newVal) =>
        {
            blackBG.color = new Color(1, 1, 1, (float)newVal);
        })));
        Destroy(gameObject,0.3f);
    }
    /// <summary>
    /// Returns false for every back press.
    /// </summary>
    public bool OnBackButton()
    {
        return false;
    }
}
