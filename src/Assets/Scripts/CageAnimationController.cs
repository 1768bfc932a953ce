/*
 * Plays the cage lock's GateTouch trigger at random intervals and exposes calls that open the
 * rewards popup and raise the chest top's canvas order.
 */
using UnityEngine;

public class CageAnimationController : MonoBehaviour
{

    void StartLockAnimation()
    {
        LockAnim.SetTrigger("GateTouch");
        // Reschedules itself, so after the first run 2 seconds after Start the trigger repeats
        // every 7 to 15 seconds, scaled by TimeDecreaseFactor.
        Invoke("StartLockAnimation", Random.Range(7f, 15f) * GamePlay.TimeDecreaseFactor);
    }

	void Start ()
    {
        if (EnableLockAnimation)
        {
            Invoke("StartLockAnimation", 2 * GamePlay.TimeDecreaseFactor);
        }
	}
    [SerializeField]
    RectTransform chestTop;
    [SerializeField]
    Animator LockAnim;
    public bool EnableLockAnimation = true;

    public void EnablePopup()
    {
        // Depends on a PopupContainer child under this object's grandparent.
        transform.parent.parent.Find("PopupContainer").Find("CageModeRewardsPopup").gameObject.SetActive(true);
    }

    public void ChangeLayerForChestTop()
    {
        chestTop.GetComponent<Canvas>().sortingOrder = 4;
    }
}
