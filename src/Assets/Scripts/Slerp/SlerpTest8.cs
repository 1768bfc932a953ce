/*
 * A 0.8-second flight turned along its path, its arc bent up to 1.5 units either way on both axes.
 */
using UnityEngine;

public class SlerpTest8 : SlerpFlight<SlerpTest8> {

	public SlerpTest8 () : base (0.8f, true) {
	}

	public void startAnimation(Vector3 sPos, Vector3 ePos){
		Fly (sPos, ePos);
	}

	protected override Vector3 Bending () {
		return new Vector3 (UnityEngine.Random.Range (-1.5f, 1.5f), UnityEngine.Random.Range (-1.5f, 1.5f), 0);
	}
}
