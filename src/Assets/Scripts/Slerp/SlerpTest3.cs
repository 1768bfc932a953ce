/*
 * Flies this object along a randomly bowed path over a duration the caller passes, turning it to
 * face its direction of travel. Unlike the other movers, MoveToPosition starts moving at once with
 * no initial wait. The bend is mostly sideways, x in -2 to 2 and y in -0.6 to 0.6.
 */
using UnityEngine;
using System.Collections;
using System;

public class SlerpTest3 : MonoBehaviour {
	
	float oldX ;
	float oldY ;
	
	Vector3 startPos;
	Vector3 endPos;

	Vector3 startPosition;
	Vector3 endPosition;
	float timeToTravel = 0.5f; // in seconds
	private Vector3 bending=Vector3.down;

	void Start () {
		timeToTravel = timeToTravel * GamePlay.TimeDecreaseFactor;
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos, float time){

		oldX = transform.position.x;
		oldY = transform.position.y;

		startPos = sPos;
		endPos = ePos;
		// Overwrites the value Start scaled; if Start runs after this call, it multiplies the
		// caller's time by GamePlay.TimeDecreaseFactor instead. The loop reads the field on every
		// step, so that change applies mid-flight.
		timeToTravel = time;

		StartCoroutine(MoveToPosition());

	}

	void Update()
	{
		float angle = Mathf.Atan2(transform.position.y - oldY,transform.position.x - oldX) * Mathf.Rad2Deg - 180f;
		// Subtracting 180 above and adding it back here leaves the plain heading, so moving up
		// gives z 90.
		transform.rotation = Quaternion.Euler (new Vector3(0,0, angle + 180f));
		oldX = transform.position.x;
		oldY = transform.position.y;
	}
	
	IEnumerator MoveToPosition()
	{
		startPosition = startPos;
		bending = new Vector3 (UnityEngine.Random.Range (-2f, 2f), UnityEngine.Random.Range (-0.6f, 0.6f), 0);
		endPosition = endPos;
		float timeStamp = Time.time;

		StartCoroutine (changeBending (timeToTravel/2));
		while (Time.time < timeStamp + timeToTravel) 
		{
			// t is elapsed time over timeToTravel; with a time of 0.5 and 0.25 s elapsed, t = 0.5
			// and the full bend is added.
			Vector3 currentPos = Vector3.Lerp (startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			currentPos.x += bending.x * Mathf.Sin (Mathf.Clamp01 ((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			currentPos.y += bending.y * Mathf.Sin (Mathf.Clamp01 ((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			transform.position = currentPos;
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.0001f);
		}
	}


	IEnumerator changeBending(float delay = 0.5f)
	{
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor  * 0.5f);
		StartCoroutine (changeBending ());
	}
		
	void OnDisable() {
		Destroy (gameObject.GetComponent<SlerpTest3> ());
	}
}
