using UnityEngine;
using System.Collections;
using System;

public class SlerpTest61 : MonoBehaviour {

	float oldX ;
	float oldY ;

	Vector3 startPos;
	Vector3 endPos;
	collectCandyComplete ccc;

	Vector3 startPosition;
	Vector3 endPosition;
	private Vector3 bending=Vector3.down;

	public float delay = 0f;
	float timeToTravel = 1f; // in seconds


	void Start () {
		timeToTravel = timeToTravel * GamePlay.TimeDecreaseFactor;
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos, collectCandyComplete onComplete){

		oldX = transform.position.x;
		oldY = transform.position.y;

		startPos = sPos;
		endPos = ePos;
		ccc = onComplete;

		StartCoroutine(MoveToPosition());

	}

	void Update()
	{
		float angle = Mathf.Atan2(transform.position.y - oldY,transform.position.x - oldX) * Mathf.Rad2Deg - 180f;
		transform.rotation = Quaternion.Euler (new Vector3(0,0, angle + 180f));
		oldX = transform.position.x;
		oldY = transform.position.y;
	}

	IEnumerator MoveToPosition()
	{
		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * delay);

		startPosition = startPos;
		bending = new Vector3 (UnityEngine.Random.Range (-2.6f, 2.6f), UnityEngine.Random.Range (-2.6f, 2.6f), 0);
		endPosition = endPos;
		float timeStamp = Time.time;

		while (Time.time < timeStamp + timeToTravel)
		{
			Vector3 currentPos = Vector3.Lerp (startPosition, endPosition, (Time.time - timeStamp) / timeToTravel);
			currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / timeToTravel) * Mathf.PI);
			transform.position = currentPos;
			yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * 0.0001f);
		}
		transform.position = endPosition;
		Destroy (gameObject.GetComponent<SlerpTest61> ());
		GamePlay.instance.destroyCollectCandy (ccc);
	}

	void OnDisable() {
		Destroy (gameObject.GetComponent<SlerpTest61> ());
	}
}
