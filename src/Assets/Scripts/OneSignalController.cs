/*
 * Sets up OneSignal push notifications when the age and build checks allow it, and turns the extra
 * data of a received or opened push into a one-item in-game reward. Init decides
 * Constants.isOneSignalEnable, and EnableOneSignal then registers both handlers. Each handler
 * clears the pending reward, and NotificationResult maps the first recognised data key to a
 * RewardDetails. Five seconds later CalledRewardPrefab shows the reward popup, but only if the
 * main menu is the top screen.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
using LannoLin.Controllers;
using UnityEngine.SceneManagement;


public class OneSignalController : Singleton<OneSignalController> {
        private string OneSignal_Key = "YOUR_ONESIGNAL_APP_ID";
	[HideInInspector]public string Userid="NA",OneSignalNotificationId=string.Empty;
    private RewardDetails data;

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}

	/// <summary>
	/// Order matters here: age enables pushes, then creator mode, a debug build or a non-live user
	/// type turns them off again. EnableOneSignal checks the flag once more, so users under 13 and
	/// excluded builds never initialise the SDK.
	/// </summary>
	public void Init(){

        if (Constants.isAgeAbove13)
        {
            Constants.isOneSignalEnable = true;
        }

        if(GamePlayUI.withCreator || Debug.isDebugBuild || IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live ){
			Constants.isOneSignalEnable = false;
		}
        if (Constants.isAgeAbove13) {
            EnableOneSignal();
        }
	}

	void EnableOneSignal(){
		if(Constants.isOneSignalEnable){
			
			// Userid is read from the value saved by an earlier IdsAvailable callback, so on a
			// first launch it stays "NA" for the whole run.
			Userid=PlayerPrefs.GetString ("OneSignalUserId", "NA");

			OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);

			OneSignal.StartInit(OneSignal_Key, null)
                .HandleNotificationReceived(HandleNotificationReceived)
                .HandleNotificationOpened(HandleNotificationOpened)
                .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
                .EndInit();

            OneSignal.IdsAvailable((userId, pushToken) =>
            {
                PlayerPrefs.SetString("OneSignalUserId", userId);
            });

            OneSignal.ClearOneSignalNotifications();
		}
	}
		
	void HandleNotificationReceived(OSNotification notification) {
		// Clearing first stops a previous notification's reward from being granted for a
		// notification that carries no recognised key.
		data = null;
		NotificationResult (notification);
	}

	void HandleNotificationOpened(OSNotificationOpenedResult result) {

        data = null;
        NotificationResult(result.notification);
	}

    void NotificationResult(OSNotification notification)
    {
        OSNotificationPayload payload = notification.payload;
        OneSignalNotificationId = payload.notificationID;
        Dictionary<string, object> additionalData = payload.additionalData;
        if (additionalData != null)
        {
            // Keys are lower-cased and matched by substring in this fixed order, and the loop
            // stops at the first key that matches. When a notification carries several reward
            // keys, the dictionary's enumeration order decides which one wins; every reward has
            // quantity 1.
            foreach (KeyValuePair<string, object> keyValuePair in additionalData)
            {
                if (keyValuePair.Key.ToLower().Contains("gummyrainbow"))
                {
                    data = new RewardDetails(GameRewardType.Rainbow, 1);
                }
                else if (keyValuePair.Key.ToLower().Contains("gummystripeh"))
                {
                    data = new RewardDetails(GameRewardType.Horizontal_Stripe, 1);
                }
                else if (keyValuePair.Key.ToLower().Contains("gummystripev"))
                {
                    data = new RewardDetails(GameRewardType.Vertical_Stripe, 1);
                }
                else if (keyValuePair.Key.ToLower().Contains("gummyboom"))
                {
                    data = new RewardDetails(GameRewardType.Bomb, 1);
                }
                else if (keyValuePair.Key.ToLower().Contains("powerhoop"))
                {
                    data = new RewardDetails(GameRewardType.OnFire, 1);
                }
                else if (keyValuePair.Key.ToLower().Contains("extramoves"))
                {
                    data = new RewardDetails(GameRewardType.MovesPlus, 1);
                }
                else if (keyValuePair.Key.ToLower().Contains("megajawbreaker"))
                {
                    data = new RewardDetails(GameRewardType.Hammer, 1);
                }
                else if (keyValuePair.Key.ToLower().Contains("jellyswitcher"))
                {
                    data = new RewardDetails(GameRewardType.Swap, 1);
                }
                else if (keyValuePair.Key.ToLower().Contains("coins"))
                {
                    data = new RewardDetails(GameRewardType.Coin, 1);
                }
                else if (keyValuePair.Key.ToLower().Contains("gems"))
                {
                    data = new RewardDetails(GameRewardType.Gems, 1);
                }

                if (data != null)
                {
                    break;
                }
            }
        }
        if (data != null)
        {
            // Invoke finds the method by its name string, so renaming CalledRewardPrefab stops the
            // popup without any error.
            Invoke("CalledRewardPrefab", 5);
        }
    }

    void CalledRewardPrefab()
    {
        // If another screen is on top when the delay ends, no popup appears, and data stays set
        // until the next notification clears it.
        if (data != null && StackManager.Instance.PeekScreen().name.Equals("MainMenu"))
        {
            GameObject g = StackManager.Instance.SpawnUIScreen ("DailyRewardSuccess",false,true);
            g.GetComponent<DailyBonusSuccess>().IsNotificationPopup = true;
                List<RewardDetails> r = new List<RewardDetails> ();
                r.Add (data);
                g.GetComponent<DailyBonusSuccess> ().rewards = r;
        }
    }

	public void SetTag(string key,string value){
		if(Constants.isOneSignalEnable){
			OneSignal.SendTag(key,value);
		}
	}
}
