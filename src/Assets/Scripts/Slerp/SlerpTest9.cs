/*
 * A 0.6-second flight turned along its path, arcing 0.5 to 1 unit up and up to 1 sideways; on
 * arrival it removes itself and passes the callback to destroyCandiesForColorBlast.
 */
using UnityEngine;

public class SlerpTest9 : SlerpFlight<SlerpTest9> {

	collectCandyComplete ccc;

	public SlerpTest9 () : base (0.6f, true) {
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos, collectCandyComplete onComplete){
		ccc = onComplete;
		Fly (sPos, ePos);
	}

	protected override Vector3 Bending () {
		return new Vector3 (UnityEngine.Random.Range (-1f, 1f), UnityEngine.Random.Range (0.5f, 1f), 0);
	}

	protected override void Arrived () {
		Destroy (gameObject.GetComponent<SlerpTest9> ());
		GamePlay.instance.destroyCandiesForColorBlast (ccc);
	}
}
