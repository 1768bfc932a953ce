/*
 * Fades a goal-path sprite out and then removes it, with each delay scaled by
 * GamePlay.TimeDecreaseFactor.
 */
using UnityEngine;

public class GoalPathEffect : MonoBehaviour 
{
	public void StartAnimation()
	{
		Invoke("StartAnimation1", 0.3f * GamePlay.TimeDecreaseFactor);
		Invoke("DestroyThis", 0.7f * GamePlay.TimeDecreaseFactor);
	}

	void StartAnimation1()
	{
		// The fade runs only when the sprite is fully opaque; otherwise it stays as it is until it
		// is destroyed.
		if(GetComponent<tk2dSprite>().color.a == 1)
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", GamePlay.TimeDecreaseFactor * 0.3f, "easetype", "linear", "onupdate",
			                                   (System.Action<object>)((newVal) =>
			{ GetComponent<tk2dSprite>().color = new Color(1f , 1f, 1f, (float)newVal); }) ));
		}
	}

	void DestroyThis()
	{
		Destroy(gameObject);
	}
}
