/*
 * Flashes the tk2dSprite: its alpha ramps from 0 to 1 over Delay times
 * GamePlay.TimeDecreaseFactor, then back to 0 over the same time.
 */
using UnityEngine;

public class OnBoxFlashEffect : MonoBehaviour 
{
	public float Delay=0.3f;

	public void StartAnimation()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", GamePlay.TimeDecreaseFactor*Delay, 
													"easetype", "linear", "onupdate", (System.Action<object>)((newVal)=>{

														GetComponent<tk2dSprite>().color=new Color(1, 1, 1, (float)newVal);

													})));	
		Invoke("endAnimation", Delay*GamePlay.TimeDecreaseFactor);
	}
	void endAnimation()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", GamePlay.TimeDecreaseFactor*Delay, 
													"easetype", "linear", "onupdate", (System.Action<object>)((newVal)=>{
														GetComponent<tk2dSprite>().color=new Color(1, 1, 1, (float)newVal);
													})));	
		// Delay returns to 0.3 after each flash, so a custom Delay lasts for one flash only; Delay
		// 0.5 at factor 1 gives 0.5 s up and 0.5 s down.
		Delay=0.3f;
	}

}
