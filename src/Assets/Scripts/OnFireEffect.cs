/*
 * Dims a tk2dSprite to 30% alpha and can restore it, and can light a fire effect on a block after
 * a delay.
 */
using UnityEngine;
using System.Collections;

public class OnFireEffect : MonoBehaviour 
{
	public void StartAnimation(BlockManager b=null)
	{
		// The exact check on full opacity means a sprite that is already dimmed or mid-fade is not
		// dimmed again.
		if(GetComponent<tk2dSprite>().color.a==1)
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", .3f, "time", GamePlay.TimeDecreaseFactor*0.3f, 
													"easetype", "linear", "onupdate", (System.Action<object>)((newVal)=>{
														GetComponent<tk2dSprite>().color=new Color(1, 1, 1, (float)newVal);
													})));	
		}

		if(b!=null)
			StartCoroutine(StartAnimation1(b));
	}
	IEnumerator StartAnimation1(BlockManager b1)
	{
		yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor*0.6f);
		if(b1._BlockType!=BlockType.Colorless && b1._BlockType!=BlockType.Color)
		{
			// Integer Random.Range excludes its upper bound, so this picks 1 or 2, choosing child
			// onfire_area_effect-1 or onfire_area_effect-2.
			int a=Random.Range(1,3);
			b1._Block.Find("onfire_area_effect-"+a).gameObject.SetActive(true);
		}
	}
	public void RevAnimation()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.3f, "to", 1f, "time", GamePlay.TimeDecreaseFactor*0.3f, 
													"easetype", "linear", "onupdate", (System.Action<object>)((newVal)=>{
														GetComponent<tk2dSprite>().color=new Color(1, 1, 1, (float)newVal);
													})));	
	}
}
