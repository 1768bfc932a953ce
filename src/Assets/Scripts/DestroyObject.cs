using UnityEngine;
using System.Collections;

// On a pooled particle: gives it back to the particle pool Delay seconds after it is spawned.
public class DestroyObject : MonoBehaviour {

	public float Delay = 1f;

	void OnEnable () {
		StartCoroutine (DespawnAfterDelay ());
	}

	IEnumerator DespawnAfterDelay () {
		yield return null;
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * Delay);
		ParticleSpawner.ParticlePool.Despawn (transform);
	}
}
