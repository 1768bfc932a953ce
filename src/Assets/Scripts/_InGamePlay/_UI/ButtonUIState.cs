using UnityEngine;

/// <summary>
/// A button that pops in after a delay, one after the other in a list.
/// </summary>
public class ButtonUIState : MonoBehaviour
{
    public float initDelay = 0f;

    public void StartAnimationAfterDelay()
    {
        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", 0.3f, "delay", initDelay, "easetype", iTween.EaseType.easeOutBack));
    }
}
