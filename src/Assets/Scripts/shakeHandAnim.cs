/*
 * Rocks the z rotation to 2 degrees and back forever, one scaled second per leg.
 */
using UnityEngine;

public class shakeHandAnim : MonoBehaviour {


	// Use this for initialization
	void Start () 
	{
		iTween.RotateTo(gameObject, iTween.Hash("z",2, "time", GamePlay.TimeDecreaseFactor*1f, "easeType", iTween.EaseType.linear, 
			"loopType",iTween.LoopType.pingPong));
	}
}
