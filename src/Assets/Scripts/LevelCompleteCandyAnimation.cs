/*
 * Moves three child candy objects to fixed local positions over 0.35 seconds, then bobs each one
 * up or down in a ping-pong loop once StartObjectMoveAnimation runs. The bobbing starts 0.2
 * seconds after AfterCompletionOfObjectAnimation is called. It runs until the component is
 * disabled, which stops every tween on this object and its children.
 */
using UnityEngine;

public class LevelCompleteCandyAnimation : MonoBehaviour {

	//--------------------------------
	//		Private variables
	//--------------------------------

	int[] position = new int[]{7};
	/// <summary>
	/// A random sign is multiplied by the single entry in position, so each bob offset is 7 units
	/// up or down; an object at local y -170 swings to -163 or -177.
	/// </summary>
	int[] sign = new int[]{-1,1};

	//--------------------------------
	//		Methods
	//--------------------------------

	void OnEnable(){
	}

	void  SetObjectPositions(){
		iTween.MoveTo(transform.Find("object1").gameObject, iTween.Hash("isLocal", true, "x",-150.0f,"y",-170.0f, "time", 0.35f, "loopType", iTween.LoopType.none,"easeType", iTween.EaseType.linear));
		iTween.MoveTo(transform.Find("object2").gameObject, iTween.Hash("isLocal", true, "x",-185.0f,"y",-30.0f, "time", 0.35f, "loopType", iTween.LoopType.none,"easeType", iTween.EaseType.linear));
		iTween.MoveTo(transform.Find("object3").gameObject, iTween.Hash("isLocal", true, "x",200f,"y",-80f, "time", 0.35f, "loopType", iTween.LoopType.none,"easeType", iTween.EaseType.linear));
		// Moves Image-Girl by only 0.001 units over the same 0.35 seconds, so its visible position
		// barely changes.
		iTween.MoveBy(transform.Find("Image-Girl").gameObject, iTween.Hash("y",0.001f, "time", 0.35f, "loopType", iTween.LoopType.none,"easeType", iTween.EaseType.linear));

	}

	public  void AfterCompletionOfObjectAnimation(){
		Invoke("StartObjectMoveAnimation",0.2f);
	}

	public void StartObjectMoveAnimation(){
		// Stops the tweens on this object and its children, including the 0.35-second moves, so
		// they do not run alongside the new looping tweens.
		iTween.Stop(this.gameObject,true);
		// The target y is the object's current local y plus or minus 7. The duration is drawn
		// between 0.9 and 1.1 seconds, so the three objects drift out of step with each other.
		iTween.MoveTo(transform.Find("object1").gameObject, iTween.Hash("isLocal", true, "y",transform.Find("object1").localPosition.y+ position[Random.Range(0,position.Length)]*sign[Random.Range(0,sign.Length)], "time", Random.Range(0.9f,1.1f), "loopType", iTween.LoopType.pingPong,"easeType", iTween.EaseType.linear));
		iTween.MoveTo(transform.Find("object2").gameObject, iTween.Hash("isLocal", true, "y",transform.Find("object2").localPosition.y+ position[Random.Range(0,position.Length)]*sign[Random.Range(0,sign.Length)], "time", Random.Range(0.9f,1.1f), "loopType", iTween.LoopType.pingPong,"easeType", iTween.EaseType.linear));
		iTween.MoveTo(transform.Find("object3").gameObject, iTween.Hash("isLocal", true, "y",transform.Find("object3").localPosition.y+ position[Random.Range(0,position.Length)]*sign[Random.Range(0,sign.Length)], "time", Random.Range(0.9f,1.1f), "loopType", iTween.LoopType.pingPong,"easeType", iTween.EaseType.linear));
	}

	void  OnDisable()
	{
		iTween.Stop(this.gameObject,true);
	}
}
