/*
 * A 1.2-second unturned flight, arcing 1.5 units left and up to 0.5 up or down.
 */
using UnityEngine;

public class SlerpTest6 : SlerpFlight<SlerpTest6> {

	public SlerpTest6 () : base (1.2f, false) {
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos, int tag = 0){
		Fly (sPos, ePos);
	}

	protected override Vector3 Bending () {
		return new Vector3 (-1.5f, UnityEngine.Random.Range (-0.5f, 0.5f), 0);
	}
}
