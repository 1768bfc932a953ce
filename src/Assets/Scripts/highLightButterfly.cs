/*
 * Spawns a pooled "highlights" particle as a child just in front of the object every six scaled
 * seconds, until the object is disabled.
 */
using UnityEngine;
using System.Collections;

public class highLightButterfly : MonoBehaviour {

	void Start () 
	{
		StartCoroutine("highLight");
	}
	IEnumerator highLight()
	{
		Transform highlightParticle = ParticleSpawner.ParticlePool.Spawn("highlights");
		highlightParticle.SetParent(transform);
		highlightParticle.localPosition = new Vector3(0, 0, -0.01f);	
		yield return new WaitForSeconds(6.0f*GamePlay.TimeDecreaseFactor);
		StartCoroutine("highLight");
	}
	void OnDisable()
	{
		StopCoroutine("highLight");
		// Also removes this component, so re-enabling the object does not restart the loop.
		Destroy(this.gameObject.GetComponent<highLightButterfly>(), 0f);
	}
}
