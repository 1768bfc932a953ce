/*
 * Fades the alpha of this object's SpriteRenderer with iTween, keeping its colour, with tween
 * times scaled by GamePlay.TimeDecreaseFactor. Fading out ends by destroying or deactivating the
 * object. OnDisable resets the sprite to transparent white, so the next fade-in starts from zero.
 */
using UnityEngine;

public class FadeAlpha : MonoBehaviour
{
    /// <summary>
    /// When false, FadeOutAlpha without destruction leaves the object active after the fade.
    /// </summary>
    public bool deActivateObject = true;


    void OnEnable()
    {

    }

    public void FadeInAlpha(float time, float AlphaValue = 0.7f)
    {

        SpriteRenderer blckBG = this.GetComponent<SpriteRenderer>();
        if (blckBG != null)
        {
            Color prvColor = blckBG.color;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", AlphaValue, "time", GamePlay.TimeDecreaseFactor * time, "easetype", "linear", "onupdate",
                (System.Action<object>)(newVal =>
                {
                    blckBG.color = new Color(prvColor.r, prvColor.g, prvColor.b, (float)newVal);
                })));
        }
    }
    public void FadeOutAlpha(float time, float delay, bool Destroytransform)
    {

        SpriteRenderer blckBG = this.GetComponent<SpriteRenderer>();


        if (blckBG != null)
        {
            Color prvColor = blckBG.color;
            iTween.ValueTo(this.gameObject, iTween.Hash("delay", GamePlay.TimeDecreaseFactor * delay, "from", prvColor.a, "to", 0f, "time", GamePlay.TimeDecreaseFactor * time, "easetype", "linear", "onupdate",
                (System.Action<object>)(newVal =>
                {
                    blckBG.color = new Color(prvColor.r, prvColor.g, prvColor.b, (float)newVal);
                })));
        }

        if (Destroytransform == true)
        {
            // Destroy waits time + delay unscaled, whereas the deactivation below scales them and
            // adds 0.1: time 0.5, delay 0.2 and factor 1 give 0.8 seconds.
            Destroy(this.gameObject, time + delay);
        }
        else
        {
            Invoke("DeactivateObject", ((time + delay) + 0.1f) * GamePlay.TimeDecreaseFactor);
        }

    }

    void OnDisable()
    {
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }

    private void DeactivateObject()
    {
        if (deActivateObject)
        {
            this.gameObject.SetActive(false);
        }
    }

}
