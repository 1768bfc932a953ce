/*
 * Shows a single shared hand pointer attached to a candy. startHandAnim reparents the hand under
 * the candy at the local origin with a fixed scale. With a nonzero offset it switches to the
 * pressed-hand image and loops a move to the offset and back; otherwise it only schedules its own
 * destruction. CallHandAnim and OnAnimComplete pass control to each other through iTween's
 * oncomplete and Invoke.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HandAnimation : MonoBehaviour
{
	public static HandAnimation instance;
	public Sprite handDownSprite;
	private float xPos, yPos;

	void Awake ()
	{	

		// The first instance becomes the shared one, and any later copy destroys its whole
		// GameObject.
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy (this.gameObject);
		}
	}

	void Start ()
	{
	}

	public void startHandAnim (GameObject candy, float x = 0, float y = 0, float removeTime = 5f)
	{
		gameObject.SetActive (true);
		transform.SetParent (candy.transform);

		if (x != 0 || y != 0) {
			transform.Find ("hand").GetComponent<Animator> ().enabled = false;
			transform.GetChild (0).GetComponent<Image> ().sprite = handDownSprite;
			xPos = x;
			yPos = y;
			CallHandAnim ();
		} else {
			// Only the no-offset path schedules removal here. With the default of 5 at factor 1,
			// the hand is removed after 5 s.
			Invoke ("destroyHandAnim", removeTime * GamePlay.TimeDecreaseFactor);
		}
		transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3 (0f, 0f, 0f);
		transform.GetComponent<RectTransform> ().localScale = new Vector3 (0.01136f, 0.01136f, 0.01136f);
		transform.GetComponent<RectTransform> ().localEulerAngles = new Vector3 (0f, 0f, 0f);
	}

	void CallHandAnim ()
	{
        if (transform != null)
        {
            transform.GetComponent<Image>().enabled = false;
            transform.transform.GetChild(0).GetComponent<Image>().enabled = true;
            Vector3 startPos = transform.localPosition;

            // One cycle takes 0.2 + 1.5 + 0.1 + 0.5 + 0.3 + 0.5 = 3.1 × factor seconds. That
            // covers the tween delay and move here, then the waits, the return tween and the
            // Invoke in OnAnimComplete.
            iTween.MoveTo(gameObject, iTween.Hash("delay", GamePlay.TimeDecreaseFactor * 0.2f, "x", xPos, "y", yPos, "time", GamePlay.TimeDecreaseFactor * 1.5f, "easetype", "linear", "islocal", true, "oncomplete", "OnAnimComplete", "oncompletetarget", gameObject, "oncompleteparams", startPos));
        }
	}

	IEnumerator OnAnimComplete (Vector3 pos)
    {
        yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor *0.1f);
        if (transform != null)
        {
            transform.GetComponent<Image>().enabled = true;
            transform.GetChild(0).GetComponent<Image>().enabled = false;

            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.5f);
            if (transform != null)
            {
                // Moves back to local (0,0), the candy's origin set in startHandAnim.
                iTween.MoveTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", GamePlay.TimeDecreaseFactor * 0.3f, "easetype", "linear", "islocal", true));
                yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * 0.3f);

                Invoke("CallHandAnim", 0.5f * GamePlay.TimeDecreaseFactor);
            }
        }
	}

	public void destroyHandAnim ()
	{
		Destroy (this.gameObject);
	}
}
