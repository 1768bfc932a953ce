/*
 * Waits Delay seconds, scaled by GamePlay.TimeDecreaseFactor, after the component starts, then
 * activates the object's first child.
 */
using System.Collections;
using UnityEngine;

public class ADObject : MonoBehaviour
{
	public float Delay;

	private void Start()
	{
		base.StopCoroutine("DespawnObject");
		base.StartCoroutine("DespawnObject");
	}

	private IEnumerator DespawnObject()
	{
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * this.Delay);
		this.transform.GetChild(0).gameObject.SetActive(true);
	}
}
