/*
 * Fades the SpriteRenderer's alpha from fromValue to toValue when enabled, then fades it back
 * after a delay; both durations are scaled by GamePlay.TimeDecreaseFactor.
 */
using UnityEngine;

public class AlphaAnim : MonoBehaviour
{


    public float fromValue, toValue = .8f, time = .3f, endTimming = 1.5f;

    void OnEnable()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", fromValue, "to", toValue, "time", GamePlay.TimeDecreaseFactor * time, "easetype", "linear", "onupdate", (System.Action<object>)((newVal) =>
        {
            // Each update also sets RGB to white, so any tint on the sprite is replaced.
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, (float)newVal);
        })));
        // With the defaults and a factor of 1, alpha reaches 0.8 at 0.3 seconds, the fade-back
        // starts at 1.5 seconds and ends at 1.8.
        Invoke("endAnimation", endTimming * GamePlay.TimeDecreaseFactor);
    }

    void endAnimation()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", toValue, "to", fromValue, "time", GamePlay.TimeDecreaseFactor * time, "easetype", "linear", "onupdate", (System.Action<object>)((newVal) =>
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, (float)newVal);
        })));

    }

}
