/*
 * Tints an arrow hint's sprites once, then pulses its width.
 */
using UnityEngine;
using System.Collections;

public class arrow_hint_anim : MonoBehaviour {

	public Color ColorToChange = Color.white;
	public Color lineColorToChange = Color.white;
	Vector3 startScale;

	void Start () {
		foreach (SpriteRenderer part in GetComponentsInChildren<SpriteRenderer> ()) {
			part.color = part.name.ToLower ().Contains ("line") ? lineColorToChange : ColorToChange;
		}
		startScale = transform.localScale;
	}

	void Update () {
		// The x scale swings between 1.0 and 1.2 times its start value, about once every 2.1
		// seconds.
		transform.localScale = new Vector3 (startScale.x * (1f + 0.2f * (0.5f + 0.5f * Mathf.Sin (Time.time * 3f))), startScale.y, startScale.z);
	}
}
