/*
 * Bobs the object down and up in short bursts while enabled, snapping it back to its starting
 * position between bursts.
 */
using UnityEngine;
using System.Collections;

public class SantaThumbAnim : MonoBehaviour {

	private Vector3 pos;
	// Use this for initialization
	void Start () 
	{
		pos=transform.localPosition;
	}

	void Update () 
	{
	
	}
	void OnEnable()
	{
		StartCoroutine("thumbAnim");
	}
	void OnDisable()
	{

	}
	IEnumerator thumbAnim()
	{
		// This first wait also lets Start cache pos before it is used, since OnEnable runs before
		// Start.
		yield return new WaitForSeconds(1f*GamePlay.TimeDecreaseFactor);
		while(true)
		{
			iTween.MoveBy(gameObject, iTween.Hash("y", -0.05f, "time", GamePlay.TimeDecreaseFactor*0.25f, "looptype", iTween.LoopType.pingPong,"easetype",iTween.EaseType.linear));
			yield return new WaitForSeconds(1f*GamePlay.TimeDecreaseFactor);
			iTween.Stop(gameObject);
			transform.localPosition=pos;
			yield return new WaitForSeconds(2f*GamePlay.TimeDecreaseFactor);
		}
	}
}
