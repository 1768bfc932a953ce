/*
 * Relays two actions: it fires the grandparent Animator's "JellyMove" trigger and destroys its own
 * parent object.
 */
using UnityEngine;

public class OnJellyMoveStart : MonoBehaviour
{
	public void onstart()
	{
		base.transform.parent.parent.GetComponent<Animator>().SetTrigger("JellyMove");
	}

	public void DestroyObject()
	{
		Object.Destroy(base.transform.parent.gameObject);
	}
}
