/*
 * Moves this object along a path that bows toward positive x over 1.5 seconds scaled by
 * GamePlay.TimeDecreaseFactor, and removes the component when the trip ends. startAnimation seeds
 * the previous-position fields and starts MoveToPosition; Update turns the object every frame from
 * its frame-to-frame motion.
 */
using UnityEngine;
using System.Collections;

public class SlerpTest11 : MonoBehaviour {

	float oldX ;
	float oldY ;

	Vector3 startPos;
	Vector3 endPos;
	private bool isStartRotation = false;

	Vector3 startPosition;
	Vector3 endPosition;
	private Vector3 bending=Vector3.down;

	float timeToTravel = 1.5f; // in seconds


	void Start () {
		timeToTravel = timeToTravel * GamePlay.TimeDecreaseFactor;
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos, int tag = 0){

		oldX = transform.position.x;
		oldY = transform.position.y;

		startPos = sPos;
		endPos = ePos;

		StartCoroutine(MoveToPosition(tag));

	}

	void Update()
	{
		float angle = Mathf.Atan2(transform.position.y - oldY,transform.position.x - oldX) * Mathf.Rad2Deg - 180f;
		// The net offset is the heading minus 250 degrees; moving right gives z -250, and a still
		// object gives the same value, since Atan2(0,0) is 0.
		transform.rotation = Quaternion.Euler (new Vector3(0,0, angle - 70f));
		oldX = transform.position.x;
		oldY = transform.position.y;
	}

	IEnumerator MoveToPosition(int tag = 0)
	{
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0);

		startPosition = startPos;
		// The bend follows the orientation when the flight starts: 5 units in LandscapeLeft and 3
		// otherwise, full at the halfway point.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			bending = new Vector3 (5f, 0f, 0);
		} 
		else {
			bending = new Vector3 (3f, 0f, 0);
		}
		endPosition = endPos;
		float timeStamp = Time.time;

		StartCoroutine (changeBending ());
		while (Time.time < timeStamp + timeToTravel) 
		{
			Vector3 currentPos = Vector3.Lerp (startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			currentPos.x += bending.x * Mathf.Sin (Mathf.Clamp01 ((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			currentPos.y += bending.y * Mathf.Sin (Mathf.Clamp01 ((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			transform.position = currentPos;
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.0001f);
			isStartRotation = true;
		}
		// True only if the loop ran at least once; the component then removes itself after the
		// last step.
		if (isStartRotation) {
			Destroy (gameObject.GetComponent<SlerpTest11> ());
		}
	}


	IEnumerator changeBending()
	{
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor  * 0.5f);
		StartCoroutine (changeBending ());
	}

	void OnDisable() {
		Destroy (gameObject.GetComponent<SlerpTest11> ());
	}
}
