/*
 * While the object is enabled, repeatedly punches the scale of each listed shop button one after
 * another. Each button's Animator is paused during its tween and turned back on when the tween
 * completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ShopButtonHighlight : MonoBehaviour 
{
	public List<GameObject> shopButton = new List<GameObject> ();

	void OnEnable()
	{
		if(shopButton.Count>0)
		{
			foreach(GameObject go in shopButton)
			{
				go.transform.localScale = Vector3.one;
			}
		}
		StartCoroutine ("StartButtonAnimation");
		// The list is reordered, descending by parent name, after the coroutine starts but before
		// it first reads the list 1 s later, so the sorted order is the one animated.
		if(UserProfile.GetTotalInAppCount()>=1 &&  PlayerPrefs.GetInt("ShopScreenType",0)==1)
		shopButton = shopButton.OrderByDescending (f => f.transform.parent.name).ToList ();
	}

	IEnumerator StartButtonAnimation()
	{
		yield return new WaitForSeconds (1f);
		if(shopButton.Count>0)
		{
			foreach(GameObject go in shopButton)
			{
				go.GetComponent<Animator> ().enabled = false;
				iTween.PunchScale (go, iTween.Hash ("x", -0.15f, "y", 0.2f, "time", 0.8f));
				// After the 0.8 s punch, the button scales back to 1 over 0.1 s, and
				// onButtonAnimationComplete on this object re-enables its Animator.
				iTween.ScaleTo (go, iTween.Hash ("delay", 0.8f, "x", 1, "y", 1, "time", 0.1f, "oncomplete", "onButtonAnimationComplete", "oncompletetarget", gameObject, "oncompleteparams", go));
				yield return new WaitForSeconds (0.2f);
			}
		}
		yield return new WaitForSeconds (2f);
		// The loop restarts itself by name after 2 s, which lets StopCoroutine with the same name
		// string in OnDisable stop it.
		StartCoroutine("StartButtonAnimation");
	}
	void onButtonAnimationComplete(GameObject button)
	{
		button.GetComponent<Animator> ().enabled = true;
	}
	void OnDisable()
	{
		StopCoroutine ("StartButtonAnimation");
	}
		
}
