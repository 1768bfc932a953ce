/*
 * Waits, starts the help button's animation, turns on the renderers, and switches the Animator off
 * once the current clip has played. Without an Animator, nothing happens.
 */
using UnityEngine;
using System.Collections;
public class helpBtnAnimation : MonoBehaviour
{
    IEnumerator Start()
    {
        if (transform.GetComponent<Animator>())
        {
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            GetComponent<Animator>().SetTrigger("StartAnimation");

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.1f);

            // The root object needs a Renderer of its own. Each direct child with a SpriteRenderer
            // or any other Renderer is also turned on.
            transform.GetComponent<Renderer>().enabled = true;
            foreach (Transform t in transform)
            {
                if (t.GetComponent<SpriteRenderer>())
                {
                    t.GetComponent<SpriteRenderer>().enabled = true;
                }
                if (t.GetComponent<Renderer>())
                {
                    t.GetComponent<Renderer>().enabled = true;
                }
            }

            // Start animation state
            float timeDelay = GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length + 0.15f;
            // Waits for the clip length plus a 0.15 buffer, scaled by the factor; for example, a 1
            // s clip with a factor of 1 waits 1.15 s. A clip must be playing on layer 0 for the
            // [0] lookup above to succeed.
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*timeDelay);

            // After animation disable the animator.
            GetComponent<Animator>().enabled = false;
        }
    }
}
