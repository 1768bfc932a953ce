/*
 * Moves this object from a start point to an end point in an upward arc without rotating it. On
 * each step it takes the straight-line point and adds to y a height, drawn once per flight in 0.8
 * to 1.1 and scaled by sin(t·π). timeToTravel is public, so Start scales the Inspector value by
 * GamePlay.TimeDecreaseFactor.
 */
using UnityEngine;
using System.Collections;
using System;

public class SlerpTest13 : MonoBehaviour {


	Vector3 startPos;
	Vector3 endPos;

	Vector3 startPosition;
	Vector3 endPosition;
	private Vector3 bending=Vector3.down;

	public float timeToTravel = 1f; // in seconds


	void Start () {
		timeToTravel = timeToTravel * GamePlay.TimeDecreaseFactor;
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos){

		startPos = sPos;
		endPos = ePos;

		StartCoroutine(MoveToPosition());

	}


	IEnumerator MoveToPosition()
	{
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0);

		startPosition = startPos;
		bending =  new Vector3 (0, UnityEngine.Random.Range (0.8f, 1.1f), 0);

		endPosition = endPos;
		float timeStamp = Time.time;

		StartCoroutine (changeBending ());
		while (Time.time < timeStamp + timeToTravel)
		{
			Vector3 currentPos = Vector3.Lerp (startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			// Example: from (0,0) to (2,0) with height 1, at t = 0.25 the object is at (0.5,
			// 0.707).
			currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			transform.position = currentPos;
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.0001f);
		}
	}


	IEnumerator changeBending()
	{
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor  * 0.5f);
		StartCoroutine (changeBending ());
	}

	void OnDisable() {
		Destroy (gameObject.GetComponent<SlerpTest13> ());
	}
}
