/*
 * Shows or hides a particle container as screens change on the StackManager. On enable it records
 * whether the container was active, then listens to the screen status event until disabled.
 * Disabling also hides the container.
 */
using System;
using LannoLin.Controllers;
using UnityEngine;


public class episodeParticleHide : MonoBehaviour
{
    public Transform ParticleContainer;
    public bool isContainsCheck = false;
    public string PopupToCheck = "EpisodeScreen";
    public bool ActiveStatus = true;
    void OnEnable()
    {
        if(ParticleContainer!=null)
        ActiveStatus = ParticleContainer.gameObject.activeSelf;
        LannoLin.Controllers.StackManager.OnScreenStatusUpdatedEvent += StackManager_OnScreenStatusUpdatedEvent;
    }

    /// <summary>
    /// When the flag is true and the screen name differs from PopupToCheck, the particles hide,
    /// unless isContainsCheck is set and the name contains PopupToCheck. Otherwise the top of the
    /// stack is checked, and if its name matches exactly or by containment, the particles show only
    /// if they were active at enable time. For example, with the default PopupToCheck, an event of
    /// true with "ShopPopup" hides them.
    /// </summary>
    void StackManager_OnScreenStatusUpdatedEvent(bool arg1, string arg2)
    {
        if (ParticleContainer != null)
        {
            if (arg1 && arg2 != PopupToCheck)
            {
                ParticleContainer.gameObject.SetActive(false);
                if (isContainsCheck)
                {
                    if (arg2.Contains(PopupToCheck))
                    {
                        ParticleContainer.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                GameObject peekPopup = Singleton<LannoLin.Controllers.StackManager>.Instance.PeekScreen();
                if (peekPopup != null)
                {
                    if (peekPopup.name == PopupToCheck || (isContainsCheck && peekPopup.name.Contains(PopupToCheck)))
                    {
                        if (ActiveStatus)
                        {
                            ParticleContainer.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }
    void OnDisable()
    {
        if (ParticleContainer != null)
            ParticleContainer.gameObject.SetActive(false);
        LannoLin.Controllers.StackManager.OnScreenStatusUpdatedEvent -= StackManager_OnScreenStatusUpdatedEvent;
    }
}
