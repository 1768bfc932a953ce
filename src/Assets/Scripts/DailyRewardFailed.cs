/*
 * Popup shown when a daily reward attempt fails during gameplay; it keeps the game paused while
 * open. The first back navigation runs a teardown coroutine instead of closing, and that coroutine
 * pops the stack again once its animations finish.
 */
using LannoLin;
using LannoLin.Controllers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class DailyRewardFailed : MonoBehaviour, INavigationController
{

    public void OnCloseButtonPressed(Transform clickedbutton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedbutton, ButtonTypes.close_button, true);
            this.OnClose();
        }
    }

    private void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    public void OnOkButtonpressed(Transform clickedbutton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedbutton, ButtonTypes.Green_button_type_1, true);
            this.Invoke("OnClose", 0.5f);
        }
    }

    /// <summary>
    /// Reports the failure to the reward manager every time the popup is enabled.
    /// </summary>
    void OnEnable()
    {
        Singleton<DailyRewardManager>.Instance.OnDailyrewardFailed();
    }

    void Start()
    {
        GamePlayUI.instance.isGamePaused = true;
    }

    /// <summary>
    /// Unlocks orientation, leaves cage mode and unpauses the game however the popup was closed.
    /// </summary>
    void OnDisable()
    {
        Singleton<OrientationDetector>.Instance.UnlockOrientation(true);
        GamePlayUI.instance.IsCageMode = false;
        GamePlayUI.instance.isGamePaused = false;
    }


    /// <summary>
    /// Resets the level, removes the dynamic background, restarts the child tweens with ID "1" and
    /// shrinks the portal and the popup. The 0.6 s wait covers the popup's 0.1 s delay plus its 0.5
    /// s scale.
    /// </summary>
    IEnumerator RemoveGamedata()
    {
        GamePlayUI.instance.ResetLevel();
        yield return new WaitForSeconds(0.2f);
        GameObject BlackBgDynamic = GameObject.Find("BlackBg(Clone)");
        if (BlackBgDynamic != null)
        {
            iTween.FadeTo(BlackBgDynamic, iTween.Hash("alpha", 0.0f, "time", 0.5f, "easeType", iTween.EaseType.linear));
            Destroy(BlackBgDynamic.gameObject);
        }
        DG.Tweening.DOTweenAnimation[] animations = gameObject.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
        foreach (DG.Tweening.DOTweenAnimation animation in animations)
        {
            animation.DORestartById("1");
        }
        Transform PortalObject = GamePlayUI.instance.TopPanel.transform.Find("PortalObject");
        if (PortalObject != null)
        {
            if (AudioManager.isSoundEnabled)
            {
                PortalObject.GetComponent<AudioSource>().loop = false;
                PortalObject.GetComponent<AudioSource>().PlayOneShot(GamePlaySounds.instance.PortalEnd);
            }
            iTween.ScaleTo(PortalObject.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "easeType", iTween.EaseType.easeInBack));
            Destroy(PortalObject.gameObject, 0.5f);
        }
        iTween.ScaleTo(gameObject, iTween.Hash("delay", 0.1f, "x", 0, "y", 0, "time", 0.5f, "easeType", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(0.6f);
        Transform Cage = GamePlayUI.instance.TopPanel.transform.Find("cage");
        if (Cage != null)
        {
            Destroy(Cage.gameObject);
        }
        Transform Fairy = GamePlayUI.instance.TopPanel.transform.Find("Fairy");
        if (Fairy != null)
        {
            Destroy(Fairy.gameObject);
        }
        // AnimationDone must be set before the second back press, so OnBackButton returns true and
        // the popup can close.
        AnimationDone = true;
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    bool AnimationDone;
    /// <summary>
    /// Returns false and starts the teardown on the first call, then true after the coroutine has
    /// finished.
    /// </summary>
    public bool OnBackButton()
    {

        if (!AnimationDone)
        {
            StartCoroutine("RemoveGamedata");
            return false;
        }
        return true;

    }
}
