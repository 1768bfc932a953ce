/*
 * Shows or hides BlackBg in response to Spine animation events from a boss animation controller.
 * Start subscribes BossOn to the event stream of the first boss controller instance that tests
 * true, checked in the order 1, 2, 3. OnDestroy removes the handler using the same order, so both
 * pick the same controller as long as those instances have not changed in between.
 */
using Spine;
using UnityEngine;

public class BlackBgOnOff : MonoBehaviour
{
	public GameObject BlackBg;

	private void Start()
	{
		if (Boss1AnimationController.instance)
		{
			Boss1AnimationController.instance.skeletonAnimation.state.Event += new Spine.AnimationState.EventDelegate(this.BossOn);
		}
		else if (Boss2AnimationController.instance)
		{
			Boss2AnimationController.instance.skeletonAnimation.state.Event += new Spine.AnimationState.EventDelegate(this.BossOn);
		}
		else if (Boss3AnimationController.instance)
		{
			Boss3AnimationController.instance.skeletonAnimation.state.Event += new Spine.AnimationState.EventDelegate(this.BossOn);
		}
	}

	private void OnDestroy()
	{
		if (Boss1AnimationController.instance)
		{
			Boss1AnimationController.instance.skeletonAnimation.state.Event -= new Spine.AnimationState.EventDelegate(this.BossOn);
		}
		else if (Boss2AnimationController.instance)
		{
			Boss2AnimationController.instance.skeletonAnimation.state.Event -= new Spine.AnimationState.EventDelegate(this.BossOn);
		}
		else if (Boss3AnimationController.instance)
		{
			Boss3AnimationController.instance.skeletonAnimation.state.Event -= new Spine.AnimationState.EventDelegate(this.BossOn);
		}
	}

	private void BossOn(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		// Only these two event names change the background; every other Spine event leaves it as
		// it is.
		if (e.Data.name == "Boss_On")
		{
			this.BlackBg.SetActive(true);
		}
		else if (e.Data.name == "Boss_Off")
		{
			this.BlackBg.SetActive(false);
		}
	}
}
