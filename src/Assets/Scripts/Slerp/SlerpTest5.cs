/*
 * A one-second flight that does not turn, its arc bent 1.5 to 2 units up and up to 0.6 sideways.
 */
using UnityEngine;

public class SlerpTest5 : SlerpFlight<SlerpTest5> {

	public SlerpTest5 () : base (1f, false) {
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos, int tag = 0){
		Fly (sPos, ePos);
	}

	protected override Vector3 Bending () {
		return new Vector3 (UnityEngine.Random.Range (-0.6f, 0.6f), UnityEngine.Random.Range (1.5f, 2f), 0);
	}
}
