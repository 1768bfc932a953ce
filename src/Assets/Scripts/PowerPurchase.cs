/*
 * Buys a power for coins, or only shows an unlock message when isPowerPurchase is false. Start
 * picks the price, the number added and the content panel from Power_Id. OnBuy either spends coins
 * or redirects to the coin shop. The server path marks a request as Sending, and whichever comes
 * first, the gold callback or the threshold timer, decides the outcome. Disabling refreshes
 * BoostScreen, unpauses the game and unsubscribes.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class PowerPurchase : MonoBehaviour
{
	public Transform PowerContainer;

	public Text CoinTex;

	public Text Title;

	public int Power_Id;

	public bool isPowerPurchase = true;

	/// <summary>
	/// Defaults of 50 coins for 3 powers apply to any Power_Id that the switch does not match.
	/// </summary>
	private int coinsToPurcahse = 50;

	private int PowerCountToAdd = 3;

	private DataBaseManager.RequestStages lastRequestStage = DataBaseManager.RequestStages.NotDefined;

	private void OnEnable()
	{
		DataBaseManager.OnUserGoldDetailFetched += OnUserGoldReceived;
		// Delayed 0.25 s; the pause flag is set only in purchase mode and only while GamePlayUI
		// exists.
		Invoke("DisableGamePlayTouch", 0.25f);
		if (!isPowerPurchase && AudioManager.isSoundEnabled)
		{
			base.transform.audioSource().Play();
		}
	}

	private void DisableGamePlayTouch()
	{
		if (isPowerPurchase && (bool)GamePlayUI.instance)
		{
			GamePlayUI.instance.isGamePaused = true;
		}
	}

	private void Start()
	{
		// Id 0 returns early, leaving the price, title and coin text untouched.
		if (Power_Id == 0)
		{
			return;
		}
		switch (Power_Id)
		{
		case 1:
			coinsToPurcahse = 42;
			PowerContainer.Find("Content_01").gameObject.SetActive(value: true);
			break;
		case 2:
			coinsToPurcahse = 30;
			PowerContainer.Find("Content_02").gameObject.SetActive(value: true);
			break;
		case 3:
			coinsToPurcahse = 50;
			PowerContainer.Find("Content_03").gameObject.SetActive(value: true);
			break;
		case 4:
			coinsToPurcahse = 44;
			PowerContainer.Find("Content_04").gameObject.SetActive(value: true);
			break;
		case 5:
			coinsToPurcahse = 44;
			PowerContainer.Find("Content_05").gameObject.SetActive(value: true);
			break;
		case 6:
			coinsToPurcahse = 36;
			PowerContainer.Find("Content_06").gameObject.SetActive(value: true);
			break;
		// Ids 7, 9, 11 and 12 add a single power at a higher price; for example, id 7 costs 180
		// coins for 1.
		case 7:
			coinsToPurcahse = 180;
			PowerCountToAdd = 1;
			PowerContainer.Find("Content_07").gameObject.SetActive(value: true);
			break;
		case 8:
			coinsToPurcahse = 25;
			PowerContainer.Find("Content_08").gameObject.SetActive(value: true);
			break;
		case 9:
			coinsToPurcahse = 150;
			PowerCountToAdd = 1;
			PowerContainer.Find("Content_09").gameObject.SetActive(value: true);
			break;
		case 10:
			coinsToPurcahse = 30;
			PowerContainer.Find("Content_10").gameObject.SetActive(value: true);
			break;
		case 11:
			coinsToPurcahse = 220;
			PowerCountToAdd = 1;
			PowerContainer.Find("Content_11").gameObject.SetActive(value: true);
			break;
		case 12:
			coinsToPurcahse = 250;
			PowerCountToAdd = 1;
			PowerContainer.Find("Content_12").gameObject.SetActive(value: true);
			break;
		}
		if (isPowerPurchase)
		{
			CoinTex.text = coinsToPurcahse + string.Empty;
			Title.setTextWithID("txt_pwrPurchseTitle" + Power_Id);
		}
		else
		{
			Title.setTextWithID("txt_pwrUnlockedTitle" + Power_Id);
		}
	}

	public void OnBuyButtonClick(Button clickedButton)
	{
		if (InputController.canInput)
		{
			OnBuy();
		}
	}

	public void OnGreatClick(Button clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
			Invoke("OnClose", 0.5f);
		}
	}

	private void CheckGoldOnServer()
	{
		// Sending is the only stage in which OnUserGoldReceived acts. If the threshold timer fires
		// first, it sets Cancelled and the late reply is ignored.
		lastRequestStage = DataBaseManager.RequestStages.Sending;
		if (Constants.AWSSync)
		{
			CancelInvoke("StartThresholdTimer");
			Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
			Singleton<DataBaseManager>.Instance.EnableCommonSync(false, 0f);
			// A full profile fetch is used if no sync has happened yet; otherwise only the gold is
			// fetched.
			if (!Singleton<DataBaseManager>.Instance.isSyncBefore)
			{
				Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
			}
			else
			{
				Singleton<DataBaseManager>.Instance.GetUserGold();
			}
		}
		else if (UserProfile.allowToUseGoldDirectly)
		{
			// Without server sync, the purchase continues at once if direct gold use is allowed;
			// otherwise nothing happens.
			OnUserGoldReceived(isReceived: true);
		}
	}

	private void OnUserGoldReceived(bool isReceived)
	{
		if (lastRequestStage != DataBaseManager.RequestStages.Sending)
			return;
		lastRequestStage = DataBaseManager.RequestStages.NotDefined;
		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
		// Stops the timeout so it cannot report an error after a reply that succeeded.
		CancelInvoke("StartThresholdTimer");
		OnBuy();
	}

	private void StartThresholdTimer()
	{
		lastRequestStage = DataBaseManager.RequestStages.Cancelled;
		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
		Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
	}

	private void StartThresholdTimerForDeductGems()
	{
		if (lastRequestStage == DataBaseManager.RequestStages.Updating)
		{
			lastRequestStage = DataBaseManager.RequestStages.Cancelled;
			// When the timeout hits during Updating, the price is added back to the balance and an
			// internet error is shown.
			UserProfile.AddCurrency(coinsToPurcahse, false, "Purchased");
			UserProfile.UpdateCurrencyBalance();
			Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
			Singleton<StackManager>.Instance.ShowMessage("txt_error", "msg_internet");
		}
	}

	private void OnBuy()
	{
		// With 42 coins and a 42-coin price, the balance check passes. The count then goes from
		// GetPowerCount(id) to that value plus PowerCountToAdd.
		if (UserProfile.CurrencyBalance >= coinsToPurcahse)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			UserProfile.DeductCurrency(coinsToPurcahse);
			UserProfile.UpdateCurrencyBalance();
			UserProfile.instance.SetPowerCount(Power_Id, UserProfile.instance.GetPowerCount(Power_Id) + PowerCountToAdd, false);
			if (GameObject.Find("BoostScreen") != null)
			{
				GameObject.Find("BoostScreen").transform.GetComponent<BoostScreen>().UpdatePowerData();
			}
			Invoke("OnClose", 0.3f);
		}
		else
		{
			// The "powerPurchase" + id key is saved and also passed to the coin shop. This screen
			// is popped and destroyed.
			PlayerPrefs.SetString("PowerPurchasePowerId", "powerPurchase" + Power_Id);
			Singleton<StackManager>.Instance.PopScreeen();
			Singleton<StackManager>.Instance.OpenCoinShopScreen("powerPurchase" + Power_Id);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void OnCloseClick(Transform clickedButton)
	{
		if (InputController.canInput)
		{
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
			OnClose();
		}
	}

	private void OnClose()
	{
		Singleton<StackManager>.Instance.OnBackButtonPressed();
	}

	private void OnDisable()
	{
		// Only in purchase mode is BoostScreen refreshed, so new counts show after closing.
		if (isPowerPurchase && GameObject.Find("BoostScreen") != null)
		{
			GameObject.Find("BoostScreen").transform.GetComponent<BoostScreen>().UpdatePowerData();
		}
		if ((bool)GamePlayUI.instance)
		{
			GamePlayUI.instance.isGamePaused = false;
		}
		DataBaseManager.OnUserGoldDetailFetched -= OnUserGoldReceived;
	}
}
