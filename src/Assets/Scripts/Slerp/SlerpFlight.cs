/*
 * A subclass constructor fixes the travel time and turning, and its startAnimation calls Fly; the
 * coroutine then moves the object each step and calls Arrived once it is set on the end point.
 * Delay and travel time are both scaled by GamePlay.TimeDecreaseFactor, and Bending is asked once
 * per flight. Disabling the object removes the subclass component.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The flight that SlerpTest5, 6, 8, 9 and 61 share: after delay, from the start to the end point in timeToTravel,
/// on a path bent by Bending(), turned along its way when turnsAlong is set.
/// </summary>
public abstract class SlerpFlight<T> : MonoBehaviour where T : SlerpFlight<T> {

	float oldX ;
	float oldY ;
	readonly bool turnsAlong;

	public float delay = 0f;
	public float timeToTravel; // in seconds

	protected SlerpFlight (float timeToTravel, bool turnsAlong) {
		this.timeToTravel = timeToTravel;
		this.turnsAlong = turnsAlong;
	}

	void Start () {
		timeToTravel = timeToTravel * GamePlay.TimeDecreaseFactor;
	}

	protected abstract Vector3 Bending ();

	protected virtual void Arrived () {
	}

	protected void Fly (Vector3 startPosition, Vector3 endPosition) {

		oldX = transform.position.x;
		oldY = transform.position.y;

		StartCoroutine(MoveToPosition(startPosition, endPosition));
	}

	void Update()
	{
		if (!turnsAlong)
			return;
		// This is the angle of the last frame's movement; the -180 and +180 cancel, so the object
		// faces along its motion.
		float angle = Mathf.Atan2(transform.position.y - oldY,transform.position.x - oldX) * Mathf.Rad2Deg - 180f;
		transform.rotation = Quaternion.Euler (new Vector3(0,0, angle + 180f));
		oldX = transform.position.x;
		oldY = transform.position.y;
	}

	IEnumerator MoveToPosition(Vector3 startPosition, Vector3 endPosition)
	{
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * delay);

		Vector3 bending = Bending ();
		float timeStamp = Time.time;

		while (Time.time < timeStamp + timeToTravel)
		{
			Vector3 currentPos = Vector3.Lerp (startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			// Sin(t·π) is 0 at both ends and 1 halfway, so the offset peaks mid-flight: with
			// bending.y 2, the point at t 0.5 sits 2 units above the straight line.
			currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			transform.position = currentPos;
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.0001f);
		}
		transform.position = endPosition;
		Arrived ();
	}

	void OnDisable() {
		Destroy (gameObject.GetComponent<T> ());
	}
}
