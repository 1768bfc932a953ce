/*
 * Blinks the hand sprite: each pass waits 2 s, shows hand_2 for 0.3 s, restores hand_1, and
 * repeats until count reaches 2, then hides the object. count carries over between enables.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CageModeHandHelp : MonoBehaviour
{
	public Sprite hand_1;
	public Sprite hand_2;
	private Image img_hand;
	private int count;

	void OnEnable ()
	{
		img_hand = GetComponent<Image> ();
		StartCoroutine ("StarthandAnimation");
	}

	IEnumerator StarthandAnimation ()
	{
		count++;
		yield return new WaitForSeconds (2f);

		img_hand.sprite = hand_2;
		yield return new WaitForSeconds (0.3f);
		
		img_hand.sprite = hand_1;

		if (count < 2) {
			StartCoroutine ("StarthandAnimation");
		} else {
			gameObject.SetActive (false);		
		}

	}

}
