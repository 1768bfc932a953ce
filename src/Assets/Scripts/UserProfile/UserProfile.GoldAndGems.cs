/*
 * Keeps the player's gem and gold balances in static fields, copies them into the XML user-data
 * document and tracks free, purchased and spent subtotals as attributes of that document. Episode
 * reward state and episode start times are merged into PlayerPrefs keys. Add and deduct calls
 * raise OnGemsUpdated or OnCurrencyUpdated so listeners see the new balance, and they can start a
 * remote profile sync through DataBaseManager. For in-app purchases, UpdateInappInAWS credits gems
 * before the sync answers and starts a timeout coroutine. The sync callback and the
 * StartThresholdTimerForDeductGems coroutine share lastRequestStage to decide which of them rolls
 * the credit back, and to re-grant the purchase if the answer arrives after the timeout.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LannoLin.Controllers;

/// <summary>
/// UserProfile class contains functions related to User Data in the XML
/// </summary>
public partial class UserProfile : MonoBehaviour
{
	#region Methods

    #region EpisodeRewardPrefKey
    /// <summary>
    /// Each status string is a ';'-separated list with one entry per episode, in episode order,
    /// split on '_': field 1 is read as the completion state and field 2 as the reward type; "NA"
    /// means no list. The entry at position i (1-based) is written to the keys of episode i. For
    /// example, old "e_1_2;e_-1_3" and current "e_0_5" merge to episode 1 state 1 with type 2, and
    /// episode 2 state -1 with type 3.
    /// </summary>
    public void SetEpisodeRewardPrefs(int lastunlocklevel, string oldepisodestatus, string currentepisodestatus, bool isUserChanged, string episodeTime)
    {
        // The episode that holds the last unlocked level; only the isUserChanged branch with no
        // old list uses it.
        int lastunlockepisodenumber = GetEpisodeNumberFromLevelNumber(lastunlocklevel,false);
        // On a user change the old list replaces local state outright and no merge with the
        // current list is done.
        if (isUserChanged)
        {
            if (oldepisodestatus != "NA")
            {
                string[] tmp=oldepisodestatus.Split(';');
                // int.Parse throws if an entry has no numeric second or third field, and the
                // episodes written before it stay written.
                for(int i=1;i<=tmp.Length;i++)
                {
                    // The key prefix "EpisdoeCompleteReward_" must be spelled exactly like this in
                    // every reader and in ResetEpisodeRewardPrefs; adding string.Empty does not
                    // change the key.
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_"+i.ToString()+string.Empty, int.Parse(tmp[i-1].Split('_')[1]));
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString()+"_RewardType", int.Parse(tmp[i - 1].Split('_')[2]));
                }
            }
            else
            {
                // With no old list, only the last unlocked episode is marked -1 for both state and
                // reward type.
                PlayerPrefs.SetInt("EpisdoeCompleteReward_"+lastunlockepisodenumber + string.Empty, -1);
                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + lastunlockepisodenumber + "_RewardType", -1);
            }
            // The start time is stored only on a user change; the merge branches below leave it
            // untouched.
            SetEpisodeStartTimePrefs(lastunlocklevel, episodeTime);
        }
        else
        {
            // When only one side has a list, that list is copied unchanged.
            if (currentepisodestatus == "NA" && oldepisodestatus != "NA")
            {
                string[] tmp = oldepisodestatus.Split(';');
                for (int i = 1; i <= tmp.Length; i++)
                {
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, int.Parse(tmp[i - 1].Split('_')[1]));
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + "_RewardType", int.Parse(tmp[i - 1].Split('_')[2]));
                }
            }
            else if (currentepisodestatus != "NA" && oldepisodestatus == "NA")
            {
                string[] tmp = currentepisodestatus.Split(';');
                for (int i = 1; i <= tmp.Length; i++)
                {
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, int.Parse(tmp[i - 1].Split('_')[1]));
                    PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + "_RewardType", int.Parse(tmp[i - 1].Split('_')[2]));

                }
            }
            else
            {
                // Both lists exist, so each episode is merged: state 1 wins if either side has 1,
                // otherwise 0 if either side has 0, otherwise -1.
                string[] oldtmp = oldepisodestatus.Split(';');
                string[] currenttmp = currentepisodestatus.Split(';');

                if (oldtmp.Length > currenttmp.Length)
                {
                    for (int i = 1; i <= oldtmp.Length; i++)
                    {
                        // Episodes beyond the end of the current list keep the old state as it is.
                        if (currenttmp.Length >= i)
                        {
                            if (int.Parse(oldtmp[i - 1].Split('_')[1]) == 1 || int.Parse(currenttmp[i - 1].Split('_')[1]) == 1)
                            {
                                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, 1);
                            }
                            else if (int.Parse(oldtmp[i - 1].Split('_')[1]) == 0 || int.Parse(currenttmp[i - 1].Split('_')[1]) == 0)
                            {
                                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, 0);
                            }
                            else
                            {
                                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, -1);
                            }
                        }
                        else
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, int.Parse(oldtmp[i - 1].Split('_')[1]));
                        // In this branch the reward type always comes from the old list.
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + "_RewardType", int.Parse(oldtmp[i - 1].Split('_')[2]));
                    }
                }
                else if (oldtmp.Length < currenttmp.Length)
                {
                    for (int i = 1; i <= currenttmp.Length; i++)
                    {
                        if (oldtmp.Length >= i)
                        {
                            if (int.Parse(oldtmp[i - 1].Split('_')[1]) == 1 || int.Parse(currenttmp[i - 1].Split('_')[1]) == 1)
                            {
                                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, 1);
                            }
                            else if (int.Parse(oldtmp[i - 1].Split('_')[1]) == 0 || int.Parse(currenttmp[i - 1].Split('_')[1]) == 0)
                            {
                                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, 0);
                            }
                            else
                            {
                                PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, -1);

                            }
                            // For episodes present in both lists the reward type is taken from the
                            // old list; episodes found only in the current list use its type
                            // below.
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + "_RewardType", int.Parse(oldtmp[i-1].Split('_')[2]));
                        }
                        else
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, int.Parse(currenttmp[i - 1].Split('_')[1]));
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + "_RewardType", int.Parse(currenttmp[i - 1].Split('_')[2]));
                        }
                    }
                }
                else
                {
                    // Equal lengths, so index i - 1 is valid in both arrays.
                    for (int i = 1; i <= currenttmp.Length; i++)
                    {
                        if (int.Parse(oldtmp[i - 1].Split('_')[1]) == 1 || int.Parse(currenttmp[i - 1].Split('_')[1]) == 1)
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, 1);
                        }
                        else if (int.Parse(oldtmp[i - 1].Split('_')[1]) == 0 || int.Parse(currenttmp[i - 1].Split('_')[1]) == 0)
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, 0);
                        }
                        else
                        {
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + string.Empty, -1);
                            PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + "_RewardType", -1);
                        }
                        // The reward type stored for every episode here ends up coming from the
                        // old list, also in the -1 case just above.
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + i.ToString() + "_RewardType", int.Parse(oldtmp[i - 1].Split('_')[2]));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deletes the reward state, reward type and start time keys for episodes 1 up to the episode
    /// of LastUnlokedLevel; keys for higher episodes are left in place.
    /// </summary>
    public void ResetEpisodeRewardPrefs()
    {
        int lastunlockepisodenumber = GetEpisodeNumberFromLevelNumber(LastUnlokedLevel,false);
        for (int i = 1; i <= lastunlockepisodenumber; i++)
        {
            PlayerPrefs.DeleteKey("EpisdoeCompleteReward_" + i.ToString());
            PlayerPrefs.DeleteKey("EpisdoeCompleteReward_" + i.ToString() + "_RewardType");
            // Same key format that UpdateEpisodeTime writes.
            PlayerPrefs.DeleteKey("Episode_" + i + "_StartTime");
        }      
    }
    #endregion

    /// <summary>
    /// The FreeGold element and its value attribute must exist, or the chained calls throw; a
    /// non-numeric value reads as 0.
    /// </summary>
    public static int GetFreeGold()
	{
		int freeGold = 0;
		int.TryParse(instance.xdoc_userData.Root.Element("FreeGold").Attribute("value").Value, out freeGold);
		return freeGold;
	}

	public static int GetFreeGems()
	{
		int freeGems = 0;
		int.TryParse(instance.xdoc_userData.Root.Element("FreeGems").Attribute("value").Value, out freeGems);
		return freeGems;
	}

	/// <summary>
	/// Passing doSaveXML false lets a caller make several edits and commit the document once.
	/// </summary>
	public static void SetFreeGold(int goldValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("FreeGold").Attribute("value").SetValue(goldValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	public static void SetFreeGems(int gemsValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("FreeGems").Attribute("value").SetValue(gemsValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	/// <summary>
	/// Writes the same attribute as SetFreeGold.
	/// </summary>
	public static void ResetFreeGold(int goldValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("FreeGold").Attribute("value").SetValue(goldValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	/// <summary>
	/// Writes the same attribute as SetFreeGems.
	/// </summary>
	public static void ResetFreeGems(int gemsValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("FreeGems").Attribute("value").SetValue(gemsValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	/// <summary>
	/// A missing element throws; a non-numeric value reads as 0.
	/// </summary>
	public static int GetSpentGold()
	{
		int spentGold = 0;
		int.TryParse(instance.xdoc_userData.Root.Element("SpentGold").Attribute("value").Value, out spentGold);
		return spentGold;
	}

	public static int GetSpentGems()
	{
		int spentGems = 0;
		int.TryParse(instance.xdoc_userData.Root.Element("SpentGems").Attribute("value").Value, out spentGems);
		return spentGems;
	}

	public static void SetSpentGold(int goldValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("SpentGold").Attribute("value").SetValue(goldValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	public static void SetSpentGems(int gemsValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("SpentGems").Attribute("value").SetValue(gemsValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	/// <summary>
	/// Writes the same attribute as SetSpentGold.
	/// </summary>
	public static void ResetSpentGold(int goldValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("SpentGold").Attribute("value").SetValue(goldValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	/// <summary>
	/// Writes the same attribute as SetSpentGems.
	/// </summary>
	public static void ResetSpentGems(int gemsValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("SpentGems").Attribute("value").SetValue(gemsValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	public static int GetPurchasedGold()
    {
		int purchasedGold = 0;
		int.TryParse(instance.xdoc_userData.Root.Element("PurchasedGold").Attribute("value").Value, out purchasedGold);
		return purchasedGold;
	}

	public static int GetPurchasedGems()
	{
		int purchasedGems = 0;
		int.TryParse(instance.xdoc_userData.Root.Element("PurchasedGems").Attribute("value").Value, out purchasedGems);
		return purchasedGems;
	}

	public static void SetPurchasedGold(int goldValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("PurchasedGold").Attribute("value").SetValue(goldValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	public static void SetPurchasedGems(int gemsValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("PurchasedGems").Attribute("value").SetValue(gemsValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	/// <summary>
	/// Writes the same attribute as SetPurchasedGold.
	/// </summary>
	public static void ResetPurchasedGold(int goldValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("PurchasedGold").Attribute("value").SetValue(goldValue.ToString());
		if (doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	/// <summary>
	/// Writes the same attribute as SetPurchasedGems.
	/// </summary>
	public static void ResetPurchasedGems(int gemsValue, bool doSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("PurchasedGems").Attribute("value").SetValue(gemsValue.ToString());
		if(doSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	/// <summary>
	/// Raises the in-memory balance first, then notifies listeners, updates the matching subtotal
	/// and mirrors the total into the Gems element. A negative gemsCount is not rejected and lowers
	/// the balance.
	/// </summary>
	public static void AddGems(int gemsCount, bool shouldUpdateAWS = true, string gemsType = "Purchased")
	{
		_GemsBalance += gemsCount;
        if (OnGemsUpdated != null)
        {
			// Purchased gems pass 0.5 as the second event argument; all other types pass 0.
			if (gemsType == "Purchased")
            {
				OnGemsUpdated(_GemsBalance, 0.5f);
			}
			else
            {
				OnGemsUpdated(_GemsBalance, 0);
			}
        }

        // Any gemsType other than "Purchased" or "Free" changes the balance but no subtotal. The
        // subtotal setters commit the XML by default, so the document can be saved twice in one
        // call.
        switch (gemsType)
		{
			case "Purchased":
				SetPurchasedGems(GetPurchasedGems() + gemsCount);
				break;
			case "Free":
				SetFreeGems(GetFreeGems() + gemsCount);
				break;
		}

		// If the Gems element is absent, the new balance lives only in the static field.
		if (instance.xdoc_userData.Root.Element("Gems")!=null)
        {
			instance.xdoc_userData.Root.Element("Gems").Attribute ("value").SetValue (_GemsBalance.ToString ());
			instance.CommitUserDataXML ();
		}

        // Callers that already run their own sync pass shouldUpdateAWS false, as UpdateInappInAWS
        // does.
        if (Constants.AWSSync && shouldUpdateAWS)
        {
            Singleton<DataBaseManager>.Instance.EnableCommonSync(true, DefaultThresoldTime);
            Singleton<DataBaseManager>.Instance.UpdateUserProfileGolds(true, obj =>
            {
                if (obj == DataBaseManager.RequestStatus.Success)
                {
                    Singleton<InAppDataManager>.Instance.SendStatusToServer();
                    instance.UpdatePurchaseDetailsNode(1);
                }
				else
                {
                    // The failure is logged only for users whose type is not Live.
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        Debug.LogError("Add Gems Exception");
                    }
				}
			});
		}
	}

	/// <summary>
	/// Returns false and changes nothing when the balance is too low; for example, balance 10 and
	/// gemsCount 15 gives false, while gemsCount 10 leaves 0 and returns true.
	/// </summary>
	public static bool DeductGems(int gemsCount, bool  shouldUpdateAWS = true)
	{
		if (_GemsBalance >= gemsCount)
		{
			_GemsBalance -= gemsCount;
            if (OnGemsUpdated != null)
            {
				OnGemsUpdated(_GemsBalance, 0);
			}

			// Spent totals, the level or cage-mode record and the session total are updated only
			// when the Gems element exists; the balance change and the sync happen either way.
			if (instance.xdoc_userData.Root.Element("Gems")!=null)
            {
				instance.xdoc_userData.Root.Element("Gems").Attribute ("value").SetValue (_GemsBalance.ToString());
				SetSpentGems(GetSpentGems() + gemsCount);
				if (instance.levelmode == LevelMode.Cage)
				{
					// Cage-mode spending is recorded per day, keyed by the server date in
					// yyyy-MM-dd form; if no record exists for that day, the spending is not added
					// to one.
					CageModeLevelData cagedata = instance.GetCageModeLeveldata(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"));
					if (cagedata != null)
					{
						cagedata.TotalSpentGems += gemsCount;
						instance.UpdateCageModeXmlData(cagedata, true);
					}
				}
				else
				{
					LevelData lData = instance.GetLevelData (CurrentLevel,false);
					lData.TotalSpentGems += gemsCount;
					// The third argument is true only when an episode screen exists and its
					// episode is marked special.
					instance.UpdateLevelData(lData, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
				}
                Singleton<SessionManager>.Instance.UpdateTotalSpentGems(gemsCount);
                instance.CommitUserDataXML();
			}
            if (Constants.AWSSync && shouldUpdateAWS)
            {
                Singleton<DataBaseManager>.Instance.EnableCommonSync(true, DefaultThresoldTime);
                // Deductions sync through UpdateUserProfileData, while additions use
                // UpdateUserProfileGolds with a callback.
                Singleton<DataBaseManager>.Instance.UpdateUserProfileData(true);
            }
            return true;
		}
        return false;
	}

	/// <summary>
	/// Sets the balance to an absolute value without touching the subtotals and without a remote
	/// sync.
	/// </summary>
	public static void ResetGems(int gemsCount, bool doSaveXML=true)
	{
		_GemsBalance = gemsCount;
        if (OnGemsUpdated != null)
        {
			OnGemsUpdated(_GemsBalance, 0);
		}

		if (instance.xdoc_userData.Root.Element("Gems")!=null)
        {
			instance.xdoc_userData.Root.Element("Gems").Attribute("value").SetValue(_GemsBalance.ToString());
			if (doSaveXML)
            {
				instance.CommitUserDataXML();
			}
		}
	}

	/// <summary>
	/// Raises the event again with the unchanged balance so listeners can redraw.
	/// </summary>
	public static void UpdateGemsBalance()
    {
        if (OnGemsUpdated != null)
        {
			OnGemsUpdated(_GemsBalance, 0);
		}
	}

	/// <summary>
	/// Same flow as AddGems, applied to _CurrencyBalance, the Gold element and the gold subtotals.
	/// </summary>
	public static void AddCurrency(int currencyCount, bool shouldUpdateAWS = true, string goldType = "Purchased")
	{
		_CurrencyBalance += currencyCount;
        if (OnCurrencyUpdated != null)
        {
			if (goldType == "Purchased")
            {
				OnCurrencyUpdated(_CurrencyBalance, 0.5f);
			}
			else
            {
				OnCurrencyUpdated(_CurrencyBalance, 0);
			}
        }

        // Any goldType other than "Purchased" or "Free" changes the balance but no subtotal.
        switch (goldType)
		{
			case "Purchased":
				SetPurchasedGold(GetPurchasedGold() + currencyCount);
				break;
			case "Free":
				SetFreeGold(GetFreeGold() + currencyCount);
				break;
		}

		if (instance.xdoc_userData.Root.Element("Gold")!=null)
        {
			instance.xdoc_userData.Root.Element("Gold").Attribute ("value").SetValue (_CurrencyBalance.ToString());
			instance.CommitUserDataXML ();
		}

        if (Constants.AWSSync && shouldUpdateAWS)
        {
            Singleton<DataBaseManager>.Instance.EnableCommonSync(true, DefaultThresoldTime);
            Singleton<DataBaseManager>.Instance.UpdateUserProfileGolds(true, obj =>
            {
                if (obj == DataBaseManager.RequestStatus.Success)
                {
                    Singleton<InAppDataManager>.Instance.SendStatusToServer();
                    instance.UpdatePurchaseDetailsNode(1);
                }
				else
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        Debug.LogError("Add Currency Exception");
                    }
				}
			});
		}
	}

	/// <summary>
	/// Same flow as DeductGems for gold: returns false with no change when the balance is too low,
	/// and records spending as TotalSpentCoin.
	/// </summary>
	public static bool DeductCurrency(int currencyCount, bool shouldUpdateAWS = true)
	{
		if (_CurrencyBalance >= currencyCount)
		{
			_CurrencyBalance -= currencyCount;
            if (OnCurrencyUpdated != null)
            {
				OnCurrencyUpdated(_CurrencyBalance, 0);
			}

			// Spending is tracked only when the Gold element exists; the sync below runs either
			// way.
			if (instance.xdoc_userData.Root.Element("Gold")!=null)
            {
				instance.xdoc_userData.Root.Element("Gold").Attribute ("value").SetValue (_CurrencyBalance.ToString());
				SetSpentGold(GetSpentGold() + currencyCount);
				if (instance.levelmode == LevelMode.Cage)
				{
					CageModeLevelData cagedata = instance.GetCageModeLeveldata(Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"));
					if (cagedata != null)
					{
						cagedata.TotalSpentCoin += currencyCount;
						instance.UpdateCageModeXmlData(cagedata, true);
					}
				}
				else
				{
					LevelData lData = instance.GetLevelData (CurrentLevel,false);
					lData.TotalSpentCoin += currencyCount;
					instance.UpdateLevelData(lData, true, EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
				}
                Singleton<SessionManager>.Instance.UpdateTotalSpentCoins(currencyCount);
                instance.CommitUserDataXML();
			}
            if (Constants.AWSSync && shouldUpdateAWS)
            {
                Singleton<DataBaseManager>.Instance.EnableCommonSync(true, DefaultThresoldTime);
                Singleton<DataBaseManager>.Instance.UpdateUserProfileData(true);
            }
            return true;
		}
		return false;
	}

	/// <summary>
	/// Sets the gold balance to an absolute value with no subtotal change and no sync.
	/// </summary>
	public static void ResetCurrency(int currencyCount, bool doSaveXML=true)
	{
		_CurrencyBalance = currencyCount;
        if (OnCurrencyUpdated != null)
        {
			OnCurrencyUpdated(_CurrencyBalance, 0);
		}

		if (instance.xdoc_userData.Root.Element("Gold")!=null)
        {
			instance.xdoc_userData.Root.Element("Gold").Attribute("value").SetValue (_CurrencyBalance.ToString());
			if (doSaveXML)
            {
				instance.CommitUserDataXML();
			}
		}
	}

	public static void UpdateCurrencyBalance()
    {
        if (OnCurrencyUpdated != null)
        {
			OnCurrencyUpdated(_CurrencyBalance, 0);
		}
	}

	/// <summary>
	/// Both the LastPlayedDate and ActivePlayingDay elements must exist, or the call throws before
	/// anything is saved.
	/// </summary>
	public static void UpdateActiveDaysPrefs(string date, int day, bool DoSaveXML = true)
	{
		instance.xdoc_userData.Root.Element("LastPlayedDate").Attribute("value").SetValue(date);
		instance.xdoc_userData.Root.Element("ActivePlayingDay").Attribute("value").SetValue(day.ToString());
		if (DoSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}

	#region SpentAmountPrefKey

	public static void SetSpentAmount()
    {
    }

	/// <summary>
	/// Stores the amount in PlayerPrefs and in the XML document, so both hold the same value.
	/// </summary>
	public static void UpdateSpentAmount(float amount, bool DoSaveXML = true)
    {
		PlayerPrefs.SetFloat("TotalSpentAmount", amount);
		instance.xdoc_userData.Root.Element("TotalSpentAmount").Attribute("value").SetValue(amount.ToString());
		if (DoSaveXML)
        {
			instance.CommitUserDataXML();
		}
	}
    #endregion

    #region EpisodeStartTimePrefKey
    /// <summary>
    /// The PlayerPrefs key is per episode, derived from the given level, while the XML attribute
    /// holds only the most recently written time.
    /// </summary>
    public static void UpdateEpisodeTime(string time, int lastunlockedlevel, bool DoSaveXML = true)
    {
        PlayerPrefs.SetString("Episode_" + instance.GetEpisodeNumberFromLevelNumber(lastunlockedlevel,false) + "_StartTime", time);
        instance.xdoc_userData.Root.Element("EpisodeStartTime").Attribute("value").SetValue(time);
        if (DoSaveXML)
        {
            instance.CommitUserDataXML();
        }
    }
    #endregion

    /// <summary>
    /// Returns -1 when no sequence has been stored.
    /// </summary>
    public static int GetLevelSequence()
	{
		return PlayerPrefs.GetInt("LevelSequence", -1);
	}

	public static void SetLevelSequence(int sequence)
	{
		PlayerPrefs.SetInt("LevelSequence", sequence);
	}

	public void SetLevelLikeStatus(int levelNumber, int levelLikeStatus)
    {
		LevelData xLevelData = GetLevelData(levelNumber, false);
		UpdateLevelData(xLevelData, true);
	}
    #endregion //Methods

    /// <summary>
    /// True for carrier-data or local-network reachability; Unity reports whether a route exists,
    /// not whether a request will succeed.
    /// </summary>
    public bool isInternetAvailable()
    {
        return (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
            Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) ? true : false;
    }

    //Used to process the reward data and Update Local XML
    public static void ProcessGoldReward(GoldData skuData)
    {
        // Every reward entry is applied in turn; entry types not listed in the switch, including
        // gems, are ignored here.
        List<PurchaseRewards> rewardData = skuData.purchaserewardsdata;
        foreach (PurchaseRewards pwrData in rewardData)
        {
            string rewardType = pwrData.rewardtype;
            int rewardAmount = pwrData.rewardvalue;
            switch (rewardType)
            {
                case "gold":
                    // Gold is credited as purchased and without a sync of its own.
                    AddCurrency(rewardAmount, false, "Purchased");
                    break;
                case "power-1":
                    // Each power-N case adds the reward to the current count of power N; the
                    // pattern covers powers 1 to 12.
                    instance.SetPowerCount(1, instance.GetPowerCount(1) + rewardAmount, false);
                    break;
                case "power-2":
                    instance.SetPowerCount(2, instance.GetPowerCount(2) + rewardAmount, false);
                    break;
                case "power-3":
                    instance.SetPowerCount(3, instance.GetPowerCount(3) + rewardAmount, false);
                    break;
                case "power-4":
                    instance.SetPowerCount(4, instance.GetPowerCount(4) + rewardAmount, false);
                    break;
                case "power-5":
                    instance.SetPowerCount(5, instance.GetPowerCount(5) + rewardAmount, false);
                    break;
                case "power-6":
                    instance.SetPowerCount(6, instance.GetPowerCount(6) + rewardAmount, false);
                    break;
                case "power-7":
                    instance.SetPowerCount(7, instance.GetPowerCount(7) + rewardAmount, false);
                    break;
                case "power-8":
                    instance.SetPowerCount(8, instance.GetPowerCount(8) + rewardAmount, false);
                    break;
                case "power-9":
                    instance.SetPowerCount(9, instance.GetPowerCount(9) + rewardAmount, false);
                    break;
                case "power-10":
                    instance.SetPowerCount(10, instance.GetPowerCount(10) + rewardAmount, false);
                    break;
                case "power-11":
                    instance.SetPowerCount(11, instance.GetPowerCount(11) + rewardAmount, false);
                    break;
                case "power-12":
                    instance.SetPowerCount(12, instance.GetPowerCount(12) + rewardAmount, false);
                    break;
                case "power-20":
                    // The reward value is multiplied by 3600, so a value of 2 starts the timer
                    // with 7200.
                    Singleton<LifeController>.Instance.StartInfiniteTimer(pwrData.rewardvalue * 3600);
                    break;
            }
        }
    }

    //Used to send the reward data to AWS
    public void UpdateInappInAWS(SkuData skuData, bool isCalledFromAwake)
    {
        if (Constants.AWSSync)
        {
            // Marks the sync as in flight; the callback and the timeout coroutine both check this
            // stage to decide which of them acts.
            lastRequestStage = DataBaseManager.RequestStages.Updating;
            // skuData must contain a "gems" entry, otherwise Find returns null and reading
            // rewardvalue throws.
            int gemsReward = skuData.purchaserewardsdata.Find(f => f.rewardtype == "gems").rewardvalue;
            // The gems are credited before the server answers and are taken back if the sync fails
            // or times out.
            AddGems(gemsReward, false);
            UpdateGemsBalance();
            // The coroutine is started by name so the StopCoroutine call with the same name in the
            // callback can stop it.
            StartCoroutine("StartThresholdTimerForDeductGems", skuData);
            Singleton<DataBaseManager>.Instance.EnableCommonSync(true, DefaultThresoldTime);
            Singleton<DataBaseManager>.Instance.UpdateUserProfileGolds(true, (obj) =>
            {
                Singleton<InputController>.Instance.DisableInputForDelay(1f);
                // Stops the timeout; if it has already fired, lastRequestStage is Cancelled and
                // the rollback has been done.
                StopCoroutine("StartThresholdTimerForDeductGems");
                if (lastRequestStage == DataBaseManager.RequestStages.Updating)
                {
                    if (obj == DataBaseManager.RequestStatus.Success)
                    {
                        ProcessInAppReward(skuData);
                        Singleton<InAppDataManager>.Instance.CallPurchaseCompleteEvent(skuData.sku);
                        if(!isCalledFromAwake)
                            StartCoroutine(Singleton<StackManager>.Instance.ShowInappSuccessWithDelay(skuData, 0));
                        Singleton<InAppDataManager>.Instance.CalledFromAwake = false;
                    }
					else
                    {
                        // Setting Exception means neither this callback nor the timer will act on
                        // this request again.
                        lastRequestStage = DataBaseManager.RequestStages.Exception;
                        Singleton<InAppDataManager>.Instance.CallPurchaseCompleteEvent(skuData.sku);
                        // Rolls back the optimistic credit without syncing, then opens the support
                        // screen with this purchase.
                        DeductGems(gemsReward, false);
                        UpdateGemsBalance();
                        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
                        var supportScreen = Singleton<StackManager>.Instance.SpawnUIScreen("IAPSupportScreen", false);
                        supportScreen.GetComponent<IAPSupportScreen>().skuData = skuData;
                    }
                }
                else if (lastRequestStage == DataBaseManager.RequestStages.Cancelled)
                {
                    // A late success after the timeout re-grants the purchase; a late failure does
                    // nothing because the gems were already deducted.
                    if (obj == DataBaseManager.RequestStatus.Success)
                    {
                        // Closes the support screen the timeout opened, if it is on top of the
                        // stack.
                        if (Singleton<StackManager>.Instance.PeekScreen() != null && Singleton<StackManager>.Instance.PeekScreen().name.Contains("IAPSupport"))
                        {
                            Singleton<StackManager>.Instance.OnBackButtonPressed();
                        }
						// Credits the gems again, since the timeout removed them.
						AddGems(gemsReward, false);
                        ProcessInAppReward(skuData);
                        Singleton<InAppDataManager>.Instance.CallPurchaseCompleteEvent(skuData.sku);
						if (!isCalledFromAwake)
							StartCoroutine(Singleton<StackManager>.Instance.ShowInappSuccessWithDelay(skuData, 0));
						Singleton<InAppDataManager>.Instance.CalledFromAwake = false;
                    }
                }
            });
        }
        else
        {
            //Process the reward and Show Success Screen
            int gemsReward = skuData.purchaserewardsdata.Find(f => f.rewardtype == "gems").rewardvalue;
            // Without remote sync the reward is applied at once, with no timeout and no rollback.
            AddGems(gemsReward, false);
            ProcessInAppReward(skuData);
            Singleton<InAppDataManager>.Instance.CallPurchaseCompleteEvent(skuData.sku);
            if (!isCalledFromAwake)
                StartCoroutine(Singleton<StackManager>.Instance.ShowInappSuccessWithDelay(skuData, 0));
            Singleton<InAppDataManager>.Instance.CalledFromAwake = false;
        }
    }

    /// <summary>
    /// Waits DefaultThresoldTime seconds; if the sync has still not answered, it marks the request
    /// Cancelled and undoes the gem credit the same way a failed sync does.
    /// </summary>
    IEnumerator StartThresholdTimerForDeductGems(SkuData skuData)
    {
        yield return new WaitForSeconds(DefaultThresoldTime);
        if (lastRequestStage == DataBaseManager.RequestStages.Updating)
        {
            lastRequestStage = DataBaseManager.RequestStages.Cancelled;
            Singleton<InAppDataManager>.Instance.CallPurchaseCompleteEvent(skuData.sku);
            // DeductGems returns false without changing the balance if the player now holds fewer
            // gems than the reward.
            DeductGems(skuData.purchaserewardsdata.Find(f => f.rewardtype == "gems").rewardvalue, false);
            UpdateGemsBalance();
            Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
            var supportScreen = Singleton<StackManager>.Instance.SpawnUIScreen("IAPSupportScreen", false);
            supportScreen.GetComponent<IAPSupportScreen>().skuData = skuData;
        }
    }
}
