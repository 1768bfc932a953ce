/*
 * Destroys its object Delay seconds after Start, times GamePlay.TimeDecreaseFactor.
 */
using UnityEngine;

public class DeleteObject : MonoBehaviour {

	public float Delay;

	void Start () {
		Destroy (gameObject, GamePlay.TimeDecreaseFactor * Delay);
	}
}
