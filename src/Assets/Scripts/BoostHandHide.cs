/*
 * Shrinks a particle container to zero scale when an event names a screen other than PopupToCheck,
 * and restores full scale when the screen PeekScreen returns matches it. It listens to
 * StackManager's static status event only while enabled.
 */
using UnityEngine;
using LannoLin.Controllers;

public class BoostHandHide : MonoBehaviour
{
    public Transform ParticleContainer;
    public bool isContainsCheck;
    public string PopupToCheck = "EpisodeScreen";
    public bool ActiveStatus = true;

    void OnEnable()
    {
        if (ParticleContainer != null) {
            // Records the container's active state at enable time, because scale is restored later
            // only if it was active.
            ActiveStatus = ParticleContainer.gameObject.activeSelf;
        }
        StackManager.OnScreenStatusUpdatedEvent += StackManager_OnScreenStatusUpdatedEvent;
    }

    private void StackManager_OnScreenStatusUpdatedEvent(bool arg1, string arg2)
    {
        if (ParticleContainer != null)
        {
            if (arg1 && arg2 != PopupToCheck)
            {
                ParticleContainer.localScale = Vector3.zero;
                // With isContainsCheck set, any name containing PopupToCheck as a substring keeps
                // full scale instead.
                if (isContainsCheck && arg2.Contains(PopupToCheck)) {
                    ParticleContainer.localScale = Vector3.one;
                }
            }
            else {
                // Reached when arg1 is false or arg2 equals PopupToCheck exactly.
                GameObject PreviousScreen = Singleton<StackManager>.Instance.PeekScreen();
                if (PreviousScreen != null)
                {
                    if (PreviousScreen.name == PopupToCheck || (isContainsCheck && PreviousScreen.name.Contains(PopupToCheck)))
                    {
                        if (ActiveStatus)
                        {
                            ParticleContainer.localScale = Vector3.one;
                        }
                    }
                }
            }
        }
    }

    void OnDisable() {
        if (ParticleContainer != null) {
            // Leaves the container hidden until a later matching event restores it.
            ParticleContainer.localScale = Vector3.zero;
        }
        StackManager.OnScreenStatusUpdatedEvent -= StackManager_OnScreenStatusUpdatedEvent;
    }
}
