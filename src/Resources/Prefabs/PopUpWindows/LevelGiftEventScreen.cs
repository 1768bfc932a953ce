/*
 * Shows the rewards for the level named in levelNo when the popup starts. The gift tier picks one
 * of three giftbox objects. Each reward is shown with its value when its Id matches the name of a
 * PowerContainer entry. With no reward data, the popup closes itself at once.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Collections.Generic;

public class LevelGiftEventScreen : MonoBehaviour
{
	public GameObject Giftbox_1;
	public GameObject Giftbox_2;
	public GameObject Giftbox_3;
	public List<GameObject> PowerContainer = new List<GameObject>();
	public string levelNo;

	private void Start()
	{
		var rewards = Singleton<LevelGiftEventController>.Instance.GetCompletedLevelRewardDetails(levelNo);

		if (rewards != null)
		{
			switch (rewards.GiftType)
			{
				case LevelGiftEventController.GiftboxType.Normal:
					Giftbox_1.SetActive(true);
					break;
				case LevelGiftEventController.GiftboxType.Silver:
					Giftbox_2.SetActive(true);
					break;
				// Every tier other than Normal and Silver falls through to the third box.
				default:
					Giftbox_3.SetActive(true);
					break;
			}

			foreach (var rewardsData in rewards.Rewards)
			{
				// Matching is by GameObject name equal to the reward Id's string form. A reward
				// with no matching container is skipped.
				var rewardIndex = PowerContainer.FindIndex(x => x.name == rewardsData.Id.ToString());
				if (rewardIndex > -1)
				{
					PowerContainer[rewardIndex].SetActive(true);
					PowerContainer[rewardIndex].transform.Find("Text").GetComponent<Text>().text = rewardsData.Value.ToString();
				}
			}
		}
		else
		{
			OnClose();
		}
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
}
