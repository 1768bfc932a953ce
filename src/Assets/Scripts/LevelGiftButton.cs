/*
 * A gift button tied to one level through its GameObject name, whose second '-'-separated part is
 * the level number. While enabled, it listens to LevelGiftEventController and destroys itself when
 * the gift timer completes or when the gift for its own level is collected. A tap plays the Touch
 * animation, and after 0.5 seconds opens LevelGiftEventScreen with that level number.
 */
using UnityEngine;
using LannoLin.Controllers;

public class LevelGiftButton : MonoBehaviour {

	//--------------------------------
	//		Serial Fields
	//--------------------------------
	public GameObject timerObject;
	//--------------------------------
	//		Private Variables
	//--------------------------------
	Animator thisAnimator;
	/// <summary>
	/// Both cached references are filled in OnEnable, so the animation and tap methods depend on it
	/// having run first.
	/// </summary>
	AudioSource thisAudioSource;
	//--------------------------------
	//	Unity Methods
	//--------------------------------
	void OnEnable(){
		thisAudioSource=GetComponent<AudioSource> ();
		thisAnimator = transform.Find ("Image").GetComponent<Animator> ();
		LevelGiftEventController.OnLevelGiftTimerCompleted += LevelGiftEventController_OnLevelGiftTimerCompleted;
		LevelGiftEventController.OnLevelGiftCollected += LevelGiftEventController_OnLevelGiftCollected;
	}
	void Start () {
	}
	//--------------------------------
	//	Methods
	//--------------------------------
	public void SetIdleAnimation(){
		thisAnimator.SetTrigger ("Idle");
		timerObject.SetActive (true);
	}
	void OnFallDownComplete(){
		thisAnimator.SetTrigger ("FallDown");
		if (AudioManager.isSoundEnabled) {
			thisAudioSource.Play ();
		}
		timerObject.SetActive (true);
	}

	void LevelGiftEventController_OnLevelGiftCollected (string obj){
		// A name such as Gift-12 yields 12; a name with no '-' makes the index 1 lookup throw.
		string levelNo =name.Split ('-') [1];
		if (levelNo == obj) {
			Destroy (this.gameObject);
		}
	}
	void LevelGiftEventController_OnLevelGiftTimerCompleted ()
	{
		// Fires for every subscribed button, whatever level it belongs to.
		Destroy (this.gameObject);
	}
	void OnDisable(){
		// Removes the handlers added in OnEnable, so a disabled or destroyed button no longer
		// receives gift events.
		LevelGiftEventController.OnLevelGiftTimerCompleted -= LevelGiftEventController_OnLevelGiftTimerCompleted;
		LevelGiftEventController.OnLevelGiftCollected -= LevelGiftEventController_OnLevelGiftCollected;
	}

	public void OnGiftButtonClicked(Transform clickedButton){
		if (InputController.canInput) {
			InputController.Instance.DisableInputForDelay (0.5f);
			UIAudioController.Instance.OnButtonTap (clickedButton, ButtonTypes.Green_button_type_1);
			thisAnimator.SetTrigger ("Touch");
			Invoke ("OpenGiftSceen", 0.5f);
		}
	}
	void OpenGiftSceen(){
		LevelGiftEventScreen screen= StackManager.Instance.SpawnUIScreen ("LevelGiftEventScreen",false,true).GetComponent<LevelGiftEventScreen> ();
		// Passes on the same name-derived level number used to match collected gifts.
		screen.levelNo = name.Split ('-') [1];
	}
}
