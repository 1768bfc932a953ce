/*
 * Removes its own GameObject when destroySelf is called.
 */
using UnityEngine;

public class DestroyScoop : MonoBehaviour {

	public void destroySelf()
	{
		if (gameObject != null )
		{
			Destroy (gameObject);
		}
	}
}
