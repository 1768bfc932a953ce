/*
 * A one-second flight turned along its path, bent up to 2.6 units either way on each axis; on
 * arrival it removes itself and passes the callback to destroyCollectCandy.
 */
using UnityEngine;

public class SlerpTest61 : SlerpFlight<SlerpTest61> {

	collectCandyComplete ccc;

	public SlerpTest61 () : base (1f, true) {
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos, collectCandyComplete onComplete){
		ccc = onComplete;
		Fly (sPos, ePos);
	}

	protected override Vector3 Bending () {
		return new Vector3 (UnityEngine.Random.Range (-2.6f, 2.6f), UnityEngine.Random.Range (-2.6f, 2.6f), 0);
	}

	protected override void Arrived () {
		Destroy (gameObject.GetComponent<SlerpTest61> ());
		GamePlay.instance.destroyCollectCandy (ccc);
	}
}
