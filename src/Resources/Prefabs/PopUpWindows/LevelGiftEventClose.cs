/*
 * Shows the result of the level gift event when its popup is enabled. A comma-separated list from
 * the event controller decides, for each of three gift slots, whether the slot takes its opened,
 * animated look or its closed look. Once the slots are set, the controller's
 * CallOnGiftTimerComplete is called. The OK button plays the tap sound and closes the popup
 * through the stack manager's back handling.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class LevelGiftEventClose : MonoBehaviour
{
	public Sprite Gift_1_Open;
	public Sprite Gift_2_Open;
	public Sprite Gift_3_Open;
	public Image LevelGift_1;
	public Image LevelGift_2;
	public Image LevelGift_3;

	private void OnEnable()
	{
		// The list needs at least three comma-separated entries, or the index lookups below throw.
		// For example, "0,3,1" opens only the first gift and leaves the other two closed.
		var levels = Singleton<LevelGiftEventController>.Instance.GiftEventLevels.Split(',');

		// A "0" entry selects the opened state: the slot swaps to its open sprite, starts its
		// Animator, shows the open child, and resizes and moves its rect. Any other value only
		// shows the closed child.
		if (levels[0] == "0")
		{
			LevelGift_1.sprite = Gift_1_Open;
			LevelGift_1.GetComponent<Animator>().enabled = true;
			LevelGift_1.transform.Find("treasure_box_open").gameObject.SetActive(true);
			LevelGift_1.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 210f);
			LevelGift_1.GetComponent<RectTransform>().anchoredPosition = new Vector2(-35f, 0f);
		}
		else
		{
			LevelGift_1.transform.Find("treasure_box_close").gameObject.SetActive(true);
		}

		if (levels[1] == "0")
		{
			LevelGift_2.sprite = Gift_2_Open;
			LevelGift_2.GetComponent<Animator>().enabled = true;
			LevelGift_2.transform.Find("treasure_box_open").gameObject.SetActive(true);
			LevelGift_2.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 210f);
			LevelGift_2.GetComponent<RectTransform>().anchoredPosition = new Vector2(5f, 49f);
		}
		else
		{
			LevelGift_2.transform.Find("treasure_box_close").gameObject.SetActive(true);
		}

		if (levels[2] == "0")
		{
			LevelGift_3.sprite = Gift_3_Open;
			LevelGift_3.GetComponent<Animator>().enabled = true;
			LevelGift_3.transform.Find("treasure_box_open").gameObject.SetActive(true);
			LevelGift_3.GetComponent<RectTransform>().sizeDelta = new Vector2(285f, 230f);
			LevelGift_3.GetComponent<RectTransform>().anchoredPosition = new Vector2(60f, 62f);
		}
		else
		{
			LevelGift_3.transform.Find("treasure_box_close").gameObject.SetActive(true);
		}

		Singleton<LevelGiftEventController>.Instance.CallOnGiftTimerComplete();
	}

	public void OnOkPressed(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			//Disable the input for some time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

			//Plays the sound
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);

			OnClose();
		}
	}

	private void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed();
	}

	private void OnDiable()
	{
	}
}
