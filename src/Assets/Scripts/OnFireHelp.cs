/*
 * Plays a one-off help cutscene in which a fairy enters through a portal and throws an on-fire
 * object onto the board. Enabling it disables input and hides the pause button. Start hooks
 * Spine's completion event and starts the entry tweens, then AfterFairyIntroAnimComplete runs the
 * rest on fixed waits and re-enables input as its last step. The completion handler chains
 * follow-up poses as each one-shot animation finishes. Closing goes back through StackManager, and
 * disabling restores the pause button and clears onFireHelpViewFlag.
 */
using LannoLin.Controllers;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class OnFireHelp : MonoBehaviour
{
	public Transform Fairy;

	public Transform FairyStick;

	public Transform PortalObject;

	public Transform OnFireObject;

	public Transform OnFireDestinationObj;

	/// <summary>
	/// Taken from Fairy in Start; OnDestroy unsubscribes through it, so it must be assigned by
	/// then.
	/// </summary>
	private SkeletonAnimation fairyAnim;

	public AudioClip FairyLaughSound;

	public AudioClip sparkSound;

	public AudioClip ParticleSound;

	public AudioClip PortalStart;

	public AudioClip PortalEnd;

	public AudioClip OnfireGenerate;

	/// <summary>
	/// Input stays off for the whole cutscene; only the final step of AfterFairyIntroAnimComplete
	/// turns it back on.
	/// </summary>
	private void OnEnable()
	{
		Singleton<InputController>.Instance.DisableInput();
		GamePlayUI.instance.HidePauseButton();
	}

	private void OnDisable()
	{
		GamePlayUI.instance.ShowPauseButton(0f);
		// PauseButton.PauseGame refuses to pause while this flag is set, so clearing it re-allows
		// pausing.
		GamePlayUI.instance.onFireHelpViewFlag = false;
	}

	private void Start()
	{
		Fairy.gameObject.SetActive(true);
		fairyAnim = Fairy.GetComponent<SkeletonAnimation>();
		// Subscribed before any animation is set, so the first completion is already seen.
		fairyAnim.state.Complete += FairyAnim_state_Complete;
		startFairyAnimation();
	}

	private void FairyAnim_state_Complete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Compares the state's text form against animation names: throw pose leads to the throw
		// loop, reverse throw leads to the fly-up pose, and the fly-up pose leads to the fly-up
		// loop. Completing Fairy_Fly_Round changes nothing here; the coroutine sets the next pose
		// itself.
		if (state.ToString().Equals("Fairy_Fly_Round"))
		{
		}
		else if (state.ToString().Equals("Fairy_Remaining_Moves_Throw_On_Board_Pose"))
		{
			fairyAnim.state.ClearTracks();
			fairyAnim.state.SetAnimation(0, "Fairy_Remaining_Moves_Throw_On_Board_Loop", loop: true);
		}
		else if (state.ToString().Equals("Fairy_Remaining_Moves_Throw_Reverse"))
		{
			fairyAnim.state.ClearTracks();
			fairyAnim.state.SetAnimation(0, "Fairy_Fly_Up_Pose", loop: false);
		}
		else if (state.ToString().Equals("Fairy_Fly_Up_Pose"))
		{
			fairyAnim.state.ClearTracks();
			fairyAnim.state.SetAnimation(0, "Fairy_Fly_Up_Loop", loop: true);
		}
	}

	private void startFairyAnimation()
	{
		PortalObject.gameObject.SetActive(true);
		// ScaleFrom grows the portal from zero to its authored scale; tween times are multiplied
		// by GamePlay.TimeDecreaseFactor.
		iTween.ScaleFrom(PortalObject.gameObject, iTween.Hash("x", 0, "y", 0, "time", GamePlay.TimeDecreaseFactor * 0.5f, "easeType", iTween.EaseType.easeOutBack));
		if (AudioManager.isSoundEnabled)
		{
			base.transform.audioSource().PlayOneShot(PortalStart);
		}
		fairyAnim.state.SetAnimation(0, "Fairy_Fly_Round", loop: false);
		// Only LandscapeLeft uses the landscape path; every other orientation takes the portrait
		// path.
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			Vector3[] path = iTweenPath.GetPath("Entry_LandscapePath");
			_ = base.transform.position;
			for (int i = 0; i < path.Length; i++)
			{
				// Each path point keeps its x and y, but z is forced to -7.9 so the fairy flies at
				// one fixed depth.
				path[i] = new Vector3(path[i].x, path[i].y, -7.9f);
			}
			iTween.MoveTo(Fairy.gameObject, iTween.Hash("path", path, "time", GamePlay.TimeDecreaseFactor * 1.2f, "easeType", iTween.EaseType.linear, "ignoretimescale", false, "isLocal", false));
		}
		else
		{
			Vector3[] path2 = iTweenPath.GetPath("Entry_PortraitPath");
			_ = base.transform.position;
			for (int j = 0; j < path2.Length; j++)
			{
				path2[j] = new Vector3(path2[j].x, path2[j].y, -7.9f);
			}
			iTween.MoveTo(Fairy.gameObject, iTween.Hash("path", path2, "time", GamePlay.TimeDecreaseFactor * 1.2f, "easeType", iTween.EaseType.linear, "ignoretimescale", false, "isLocal", false));
		}
		// Started by name, so renaming the coroutine breaks this call. Its waits are plain seconds
		// that TimeDecreaseFactor does not scale: 0.5 + 1.7 + 0.3 = 2.5 s pass before the
		// shockwave appears.
		StartCoroutine("AfterFairyIntroAnimComplete");
	}

	private IEnumerator AfterFairyIntroAnimComplete()
	{
		yield return new WaitForSeconds(0.5f);
		if (AudioManager.isSoundEnabled)
		{
			base.transform.audioSource().PlayOneShot(FairyLaughSound);
		}
		yield return new WaitForSeconds(1.7f);
		fairyAnim.state.ClearTracks();
		fairyAnim.state.SetAnimation(0, "Fairy_Remaining_Moves_Throw_On_Board_Pose", loop: false);
		yield return new WaitForSeconds(0.3f);
		GameObject shockWave = null;
		// The shockwave is placed at the stick tip, with its lightning aimed 1.2 units above the
		// portal. It is destroyed after two 0.15 s waits, 0.3 s later.
		shockWave = (Object.Instantiate(Resources.Load("Prefabs/GamePlay/ShockWave")) as GameObject);
		shockWave.transform.name = "ShockWave";
		shockWave.transform.SetParent(base.transform);
		shockWave.GetComponent<RectTransform>().position = FairyStick.position;
		shockWave.GetComponent<EllipsoidParticleEmitter>().maxSize = 0.3f;
		LightningBolt component = shockWave.GetComponent<LightningBolt>();
		component.target = PortalObject;
		component.targetPosition = new Vector3(PortalObject.transform.position.x, PortalObject.transform.position.y + 1.2f, PortalObject.transform.position.z);
		component.enabled = true;
		if (AudioManager.isSoundEnabled)
		{
			base.transform.audioSource().PlayOneShot(sparkSound);
		}
		shockWave.GetComponent<ParticleRenderer>().sortingOrder = 7;
		yield return new WaitForSeconds(0.15f);
		fairyAnim.state.ClearTracks();
		fairyAnim.state.SetAnimation(0, "Fairy_Remaining_Moves_Throw_Reverse", loop: false);
		yield return new WaitForSeconds(0.15f);
		Object.Destroy(shockWave.gameObject);
		// The mover is added at runtime with a 1 s travel time and then started toward a point 0.2
		// units above the destination object.
		OnFireObject.gameObject.AddComponent<SlerpTest13>().timeToTravel = 1f;
		base.transform.Find("PortalObject/portal_popup_particle").gameObject.SetActive(true);
		OnFireObject.gameObject.GetComponent<SlerpTest13>().startAnimation(OnFireObject.transform.position, new Vector3(OnFireDestinationObj.transform.position.x, OnFireDestinationObj.transform.position.y + 0.2f, OnFireDestinationObj.transform.position.z));
		iTween.ScaleTo(OnFireObject.gameObject, iTween.Hash("x", 3f, "y", 3f, "time", GamePlay.TimeDecreaseFactor * 1f, "easeType", iTween.EaseType.linear));
		// The fairy waits 1.9 × factor, then rises to y = 15 over 0.8 × factor.
		iTween.MoveTo(Fairy.gameObject, iTween.Hash("delay", GamePlay.TimeDecreaseFactor * 1.9f, "y", 15, "time", GamePlay.TimeDecreaseFactor * 0.8f, "ignoretimescale", false, "easeType", iTween.EaseType.easeInExpo));
		if (AudioManager.isSoundEnabled)
		{
			base.transform.audioSource().PlayOneShot(OnfireGenerate);
		}
		yield return new WaitForSeconds(0.5f);
		iTween.ScaleTo(base.transform.Find("MainContent").gameObject, iTween.Hash("delay", GamePlay.TimeDecreaseFactor * 0.2f, "x", 1, "y", 1, "time", GamePlay.TimeDecreaseFactor * 0.5f, "easeType", iTween.EaseType.easeOutBack));
		yield return new WaitForSeconds(0.3f);
		if (AudioManager.isSoundEnabled)
		{
			base.transform.audioSource().PlayOneShot(ParticleSound);
		}
		base.transform.Find("Fairy_intro_onfire_flash").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		// Hidden 0.1 s after the flash starts, and the portal then shrinks back to zero.
		OnFireObject.gameObject.SetActive(false);
		iTween.ScaleTo(PortalObject.gameObject, iTween.Hash("x", 0, "y", 0, "time", GamePlay.TimeDecreaseFactor * 0.5f, "easeType", iTween.EaseType.easeInBack));
		if (AudioManager.isSoundEnabled)
		{
			base.transform.audioSource().PlayOneShot(PortalEnd);
		}
		Singleton<InputController>.Instance.EnableInput();
	}

	private void OnDestroy()
	{
		// Pairs with the subscription in Start.
		fairyAnim.state.Complete -= FairyAnim_state_Complete;
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
			// Close acts at once, while OK closes 0.5 s later through Invoke. Both rely on the
			// method name "OnClose".
			OnClose();
		}
	}

	public void OnOkButtonPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
			Invoke("OnClose", 0.5f);
		}
	}

	private void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed();
	}
}
