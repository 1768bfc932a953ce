/*
 * Moves this object in a straight line from a start point to an end point over 0.7 seconds scaled
 * by GamePlay.TimeDecreaseFactor, turning it to face its direction of travel, then spawns a
 * particle effect where it stops. The bend is zeroed before the loop, so the sine terms add
 * nothing and the path is the plain Lerp.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SlerpTest12 : MonoBehaviour {

	float oldX ;
	float oldY ;

	// straight line movement
	Vector3 startPos;
	Vector3 endPos;

	Vector3 startPosition;
	Vector3 endPosition;
	private Vector3 bending=Vector3.down;

	float timeToTravel = 0.7f; // in seconds


	void Start () {
		timeToTravel = timeToTravel * GamePlay.TimeDecreaseFactor;
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos){

		oldX = transform.position.x;
		oldY = transform.position.y;

		startPos = sPos;
		endPos = ePos;

		StartCoroutine(MoveToPosition());

	}

	void Update()
	{
		float angle = Mathf.Atan2(transform.position.y - oldY,transform.position.x - oldX) * Mathf.Rad2Deg - 180f;
		// Subtracting 180 above and adding it back here leaves the plain heading, so moving right
		// gives z 0.
		transform.rotation = Quaternion.Euler (new Vector3(0,0, angle + 180f));
		oldX = transform.position.x;
		oldY = transform.position.y;
	}

	IEnumerator MoveToPosition()
	{
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0);

		startPosition = startPos;
		bending = new Vector3 (0, 0, 0);
		endPosition = endPos;
		float timeStamp = Time.time;

		StartCoroutine (changeBending ());
		while (Time.time < timeStamp + timeToTravel)
		{
			Vector3 currentPos = Vector3.Lerp (startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			transform.position = currentPos;
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.0001f);
		}
		// Runs once the loop ends, at the last position written; z is fixed at -2.9 and is not
		// taken from the object.
		Transform jelly_bean_blast = ParticleSpawner.ParticlePool.Spawn("crystal_ball_blast_small");
		jelly_bean_blast.position = new Vector3(this.transform.position.x,this.transform.position.y,-2.9f);
	}


	IEnumerator changeBending()
	{
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor  * 0.5f);
		StartCoroutine (changeBending ());
	}

	void OnDisable() {
		Destroy (gameObject.GetComponent<SlerpTest12> ());
	}
}
