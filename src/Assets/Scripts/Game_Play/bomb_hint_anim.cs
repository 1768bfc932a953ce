/*
 * Tints all child sprites once, then pulses the whole hint evenly.
 */
using UnityEngine;
using System.Collections;

public class bomb_hint_anim : MonoBehaviour {

	public Color ColorToChange = Color.white;
	Vector3 startScale;

	void Start () {
		foreach (SpriteRenderer circle in GetComponentsInChildren<SpriteRenderer> ()) {
			circle.color = ColorToChange;
		}
		startScale = transform.localScale;
	}

	void Update () {
		// The scale swings between 1.0 and 1.15 times its start value, about once every 2.1
		// seconds.
		transform.localScale = startScale * (1f + 0.15f * (0.5f + 0.5f * Mathf.Sin (Time.time * 3f)));
	}
}
