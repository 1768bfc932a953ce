/*
 * Runs a fifteen-day reward screen: Start locks input, records whether this is the first visit on
 * day 1, and calls GetRewardData after 0.3 s. GetRewardData lays out the day slots, then starts
 * either the intro scroll or the collect animation. The intro scrolls from top to bottom, clears
 * DoIntroAnimation and calls GetRewardData again, so the normal layout follows it. The collect
 * coroutine plays the box shake and burst on the current day and re-enables input;
 * SetCollectedData then shows that day's reward sprite with rays, and OnScrollvalueChange hides
 * the rays while the item is outside the trimmed view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Linq;

public class DailyBonusManager : MonoBehaviour
{
	public Transform DailyRewardContentRoot;
	public RectTransform TomorrowRewardBadge;
	private ScrollRect currentscrollContent;
	public Transform BoxAnimObj;
	public Transform UnlockRays;
	public Dailyrewards_sequenceDetails AllRewardsData;
	public Sprite Coin;
	public Sprite Gems;
	public RectTransform visibleRect;
	public RectTransform currentItem;
	public List<Sprite> giftBoxSprites = new List<Sprite>();
	/// <summary>
	/// Copy of visibleRect's rect trimmed by 60 units at top and bottom; set in Start and read by
	/// OnScrollvalueChange.
	/// </summary>
	Rect checoutRect;
	public AudioClip boxShakeSound, confettinSound, backgroundSound;
   /// <summary>
   /// True only on the first display on reward day 1; while set, the layout gives every slot a gift
   /// box sprite and skips the badge, checkmarks and current-day setup.
   /// </summary>
   bool DoIntroAnimation;
	Transform CurrentDayObj;
	int currentRewardDay;

	public void CheckRewardAvailble()
	{
	}

   public void GetRewardDay()
   {
   }

	void Start()
	{
		Singleton<InputController>.Instance.DisableInput();
      currentscrollContent=DailyRewardContentRoot.parent.GetComponent<ScrollRect>();
		currentscrollContent.vertical=false;
      // The PlayerPrefs flag is written at once, so the intro runs on one visit only, even if the
      // screen closes early.
      if (UnityEngine.PlayerPrefs.GetInt("displayRewardFirstTime", 0)==0&&Singleton<DayManager_DailyBonus>.Instance.GetRewardDay()==1)
      {
          PlayerPrefs.SetInt("displayRewardFirstTime", 1);
          DoIntroAnimation = true;
      }	
      Invoke("GetRewardData", 0.3f);
		checoutRect = visibleRect.rect;
		// For example, a rect spanning -400 to 400 becomes -340 to 340, so the rays switch off
		// shortly before the item leaves the view.
		checoutRect.yMin += 60;
		checoutRect.yMax -= 60;
      if(AudioManager.isSoundEnabled)
         transform.audio_playOneShot(backgroundSound);
	}

	void SetVerticleMormalizedPosition()
	{
		// Days are paired to fixed scroll positions, where 0 is the bottom of the list and 1 the
		// top; days outside 1 to 15 leave the position unchanged.
		switch (currentRewardDay)
		{
			case 1:
			case 2:
				currentscrollContent.verticalNormalizedPosition = 0;
				break;
			case 3:
			case 4:
				currentscrollContent.verticalNormalizedPosition = 0.175f;
				break;
			case 5:
			case 6:
				currentscrollContent.verticalNormalizedPosition = 0.342f;
				break;
			case 7:
			case 8:
				currentscrollContent.verticalNormalizedPosition = 0.52f;
				break;
			case 9:
			case 10:
				currentscrollContent.verticalNormalizedPosition = 0.69f;
				break;
			case 11:
			case 12:
				currentscrollContent.verticalNormalizedPosition = 0.867f;
				break;
			case 13:
			case 14:
			case 15:
				currentscrollContent.verticalNormalizedPosition = 1;
				break;
		}
	}
	public void OnScrollvalueChange(Vector2 pos)
	{
		if (currentItem != null)
		{
			// The item's rect from RectRelativeTo against visibleRect is tested against the
			// trimmed band, and the rays follow the result on every scroll change.
			if (!currentItem.RectRelativeTo(visibleRect).Overlaps(checoutRect))
			{
				UnlockRays.gameObject.SetActive(false);
			}
			else
			{
				UnlockRays.gameObject.SetActive(true);
			}
		}

	}

	IEnumerator StartIntroAnimation()
	{
		// Jumps to the top, then tweens the position from 1 to 0 over one second, scrolling the
		// whole list down.
		currentscrollContent.verticalNormalizedPosition = 1;
		yield return new WaitForSeconds(1f);
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 1f, "easetype", "linear",
				"onupdate", new Action<System.Object>(newVal =>
                                 {
                                       currentscrollContent.verticalNormalizedPosition=(float)newVal;
                                                }
            )));
		// Waits a little longer than the one-second tween so the scroll ends before the layout is
		// redone.
		yield return new WaitForSeconds(1.1f);
		DoIntroAnimation = false;
		GetRewardData();
	}
	public void GetRewardData()
	{
		currentRewardDay = Singleton<DayManager_DailyBonus>.Instance.GetRewardDay();
		SetVerticleMormalizedPosition();
		int pointerImg = 0;
		// Slots are looked up by the name "Day-" plus the day number; days past the root's child
		// count are skipped.
		for (int i = 1; i <= 15; i++)
		{
			if (DailyRewardContentRoot.childCount >= i)
			{
				Transform childObj = DailyRewardContentRoot.Find("Day-" + i);
				// The next day's slot gets the tomorrow badge, reparented at anchored position
				// (-125, 20), with its day label hidden.
				if (i == currentRewardDay+1 && !DoIntroAnimation)
				{
					TomorrowRewardBadge.transform.SetParent(childObj);
					TomorrowRewardBadge.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-125, 20, 0);
					TomorrowRewardBadge.transform.localScale = Vector3.one;
					TomorrowRewardBadge.gameObject.SetActive(true);
					childObj.Find("Img-Day").gameObject.SetActive(false);
				}
				else
				{
               
					if (!DoIntroAnimation && i <= currentRewardDay)
               {
						if (i == currentRewardDay)
						{
               
							CurrentDayObj = childObj;
							// The animated box is placed over the current day's box, ready for
							// StartRewardCollectAnimation.
							BoxAnimObj.transform.position = childObj.Find("Img-GiftBox").position;

						}
						else
               {
               
							// Each reward of the day overwrites the same image, so with several
							// rewards the last one's sprite is shown.
							List<RewardDetails> rewardlist = Singleton<DayManager_DailyBonus>.Instance.GetRewardDetails().Find(o => o.day == i).rewards;
							if (rewardlist != null)
							{
								if (rewardlist.Count > 0)
								{
									foreach (RewardDetails data in rewardlist)
									{
										if(data.Id==GameRewardType.Coin){
                                    childObj.Find("Img-GiftBox").GetComponent<Image>().sprite=Coin;
                             }else if(data.Id==GameRewardType.Gems){
                                    childObj.Find("Img-GiftBox").GetComponent<Image>().sprite=Gems;
                             }else{
											childObj.Find("Img-GiftBox").GetComponent<Image>().sprite = UserProfile.instance.rewardimageslist.rewardImages.Find(o => o.rewardType == data.Id).rewardImage;
                             }
										childObj.Find("Img-GiftBox").GetComponent<Animator>().enabled = false;
										childObj.Find("Img-GiftBox").GetComponent<Image>().SetNativeSize();
									}
								}
							}
							childObj.Find("checkmark").gameObject.SetActive(true);
						}
					}
					childObj.Find("Img-Day").gameObject.SetActive(true);
					childObj.Find("Img-GiftBox").gameObject.SetActive(true);
					// Days after tomorrow, and every day during the intro, take a sprite from
					// giftBoxSprites.
					if (i > currentRewardDay+1 && !DoIntroAnimation)
					{
						childObj.Find("Img-GiftBox").GetComponent<Image>().sprite = giftBoxSprites[pointerImg];
					}
					else if (DoIntroAnimation)
					{
						childObj.Find("Img-GiftBox").GetComponent<Image>().sprite = giftBoxSprites[pointerImg];
					}
				}
				// The index advances once per existing slot and wraps; with three sprites, days 1
				// to 6 use indices 0, 1, 2, 0, 1, 2.
				pointerImg++;
				if (pointerImg >= giftBoxSprites.Count)
				{
					pointerImg = 0;
				}
            childObj.gameObject.SetActive (true);
				childObj.Find("Img-Day/Text-DayCount").GetComponent<Text>().text = i.ToString();
			}
		}
		// Exactly one coroutine starts per call; the intro path calls this method again once it
		// finishes.
		if (!DoIntroAnimation)
		{
			StartCoroutine("StartRewardCollectAnimation");
		}
		else
		{
			StartCoroutine("StartIntroAnimation");
		}

	}

	IEnumerator StartRewardCollectAnimation()
	{
		if (CurrentDayObj != null)
		{
			SetVerticleMormalizedPosition();
			CurrentDayObj.Find("Img-GiftBox").gameObject.SetActive(false);
			BoxAnimObj.transform.position = CurrentDayObj.Find("Img-GiftBox").position;
			// The animated copy takes the current box's sprite and hides the original, so only the
			// copy shakes.
			BoxAnimObj.transform.Find("Img-GiftBox").GetComponent<Image>().sprite = CurrentDayObj.Find("Img-GiftBox").GetComponent<Image>().sprite;
			BoxAnimObj.gameObject.SetActive(true);
			BoxAnimObj.transform.Find("Img-GiftBox").gameObject.SetActive(true);
            if(AudioManager.isSoundEnabled)
            transform.audio_playOneShot(boxShakeSound);
			yield return new WaitForSeconds(1.5f);
			BoxAnimObj.transform.Find("Img-GiftBox").gameObject.SetActive(false);
			BoxAnimObj.transform.Find("daily_reward_blast").gameObject.SetActive(true);
         if (AudioManager.isSoundEnabled)
             transform.audio_playOneShot(confettinSound);
			yield return new WaitForSeconds(1.5f);
			CurrentDayObj.Find("checkmark").gameObject.SetActive(true);
			// The checkmark is shown before the success screen is pushed; the reward sprite is
			// swapped in one second later by SetCollectedData.
			Singleton<StackManager>.Instance.SpawnUIScreen("DailyRewardSuccess", false, true);
			Invoke("SetCollectedData", 1f);

		}
		// Input is re-enabled even when no current day was found, so the screen never stays
		// locked.
		Singleton<InputController>.Instance.EnableInput();
	}
	public void SetCollectedData()
	{
		currentscrollContent.vertical=true;
		if (CurrentDayObj != null)
		{
			// Uses the same day lookup as GetRewardData, but only for the current day.
			List<RewardDetails> rewardlist = Singleton<DayManager_DailyBonus>.Instance.GetRewardDetails().Find(o => o.day == currentRewardDay).rewards;
			if (rewardlist != null)
			{
				if (rewardlist.Count > 0)
				{
					foreach (RewardDetails data in rewardlist)
					{
						RectTransform childObj = (RectTransform)CurrentDayObj.Find("Img-GiftBox");
						currentItem = childObj;
						childObj.GetComponent<Image>().sprite = UserProfile.instance.rewardimageslist.rewardImages.Find(o => o.rewardType == data.Id).rewardImage;
										// Coin and Gems use the serialized sprites; other types
										// take the image listed for their reward type.
										if(data.Id==GameRewardType.Coin){
                                    childObj.GetComponent<Image>().sprite=Coin;
                             }else if(data.Id==GameRewardType.Gems){
                                    childObj.GetComponent<Image>().sprite=Gems;
                             }else{
                                    childObj.GetComponent<Image>().sprite = UserProfile.instance.rewardimageslist.rewardImages.Find(o => o.rewardType == data.Id).rewardImage;
                             }
						childObj.GetComponent<Animator>().enabled = false;
						// The rays are parented to the box and centered on it; currentItem lets
						// OnScrollvalueChange show or hide them while scrolling.
						UnlockRays.transform.SetParent(childObj);
						childObj.GetComponent<Image>().SetNativeSize();
						childObj.gameObject.SetActive(true);
						UnlockRays.gameObject.SetActive(true);
						UnlockRays.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
					}
				}
			}
		}
		currentscrollContent.enabled=true;
	}
	public void OnRewardCollected()
	{
				// Forwards to DayManager_DailyBonus, which handles the reward being given.
				Singleton<DayManager_DailyBonus>.Instance.OnRewardGiven();
	}

	void GetRewardPopup()
	{

	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		// The canInput check and the half-second input lock together ignore repeated taps on
		// close.
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
			OnClose();
		}
	}

	private void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}

   void OnDisable()
   {
      // When the screen is disabled, the episode screen is asked to check for a boost, if that
      // screen exists.
      if (EpisodeScreenManager.instance != null)
      {
         EpisodeScreenManager.instance.CheckandCallBoost();
      }
   }

}
