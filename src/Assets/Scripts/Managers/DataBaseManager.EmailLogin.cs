/*
 * Handles email sign-up, login, password reset and password change against the table named by
 * UserEmailTableName, and keeps a per-user paying-user record up to date. Most public entry points
 * first check connectivity and Constants.AWSSync. A helper then runs a DynamoDB query, or a
 * DataModel Context load keyed by the email, and its asynchronous callback reports the outcome
 * through OnRVLoginResponse as a UserCustomLoginResponse value. Login needs a matching password
 * and Verified equal to 1 before CheckIfFirstTimeLoginWithEmail stores the email in PlayerPrefs
 * and starts profile sync. The paying-user path loads the record by uniqueId, inserts a fresh one
 * when none exists, and otherwise overwrites its fields from current UserProfile state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Amazon.Runtime;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;

public partial class DataBaseManager : Singleton<DataBaseManager>
{
	/// <summary>
	/// Sign-up check: queries by Email_Id as the key condition. With zero matches it inserts a new
	/// row tied to the current UserProfile.uniqueId with Verified 0, and the verification email
	/// follows from InsertUserEmail. With one or more matches it raises SignupSuccessfull without
	/// writing anything. A failed query raises ConnectionError.
	/// </summary>
	void CheckIfEmailExistsHelper(QueryRequest request, string emailId, string password)
	{
		request.TableName = UserEmailTableName;

		string keyConditionExpression;
		Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();

		keyConditionExpression = "Email_Id = :v_emaiId";
		expressionAttributeValues.Add(":v_emaiId", new AttributeValue { S = emailId });

		request.KeyConditionExpression = keyConditionExpression;
		request.ExpressionAttributeValues = expressionAttributeValues;

		// Asks for results in descending sort-key order. The callback only reads the item count,
		// so the order does not change what this method does.
		request.ScanIndexForward = false;

		_client.QueryAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				if (result.Response.Items.Count == 0)
				{
					InsertUserEmail(new UserEmailData(emailId, password, UserProfile.uniqueId, 0));
				}
				else
				{
					if (OnRVLoginResponse != null)
						OnRVLoginResponse(UserCustomLoginResponse.SignupSuccessfull);
				}
			}
			else
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
			}
		});
	}

	/// <summary>
	/// Saves a copy of the given data through the DataModel Context. No response event is raised
	/// when there is no internet, so the caller gets no answer in that case.
	/// </summary>
	void InsertUserEmail(UserEmailData emailData)
	{
		if (UserProfile.instance.isInternetAvailable())
		{
			UserEmailData newEmailData = new UserEmailData
			{
				Unique_Id = emailData.Unique_Id,
				Email_Id = emailData.Email_Id,
				Password = emailData.Password,
				Verified = emailData.Verified,
			};
			Context.SaveAsync<UserEmailData>(newEmailData, (result) =>
			{
				if (result.Exception != null)
				{
					// Debug logging is suppressed for Live users here and in every other callback
					// in this file.
					if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("InsertUserEmail PutItem", result.Exception.Message);
					}
					if (OnRVLoginResponse != null)
					{
						OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
					}
				}
				else
				{
					// The verification link is requested only after the row is saved, so a failed
					// save never sends an email for a missing record.
					StartCoroutine(SendVerificationLinkEmail(emailData.Email_Id));
				}
			});
		}
	}
	/// <summary>
	/// Raised only by resend calls of SendVerificationLinkEmail: true when the server replied with
	/// "true", false on a transport error.
	/// </summary>
	public static event Action<bool> OnEmailSent;
	/// <summary>
	/// Coroutine that posts the address as the "mailid" form field to the staging or live script,
	/// chosen by gameUserType. The flag picks the event: a first send raises OnRVLoginResponse, a
	/// resend raises OnEmailSent. A reply without "true" and without an error raises neither event.
	/// </summary>
	public IEnumerator SendVerificationLinkEmail(string email, bool isCalledFromResendLink = false)
	{
		string url = "https://api.game-backend.example/staging/email.php";

		if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live)
		{
			url = "https://api.game-backend.example/live/email.php";
		}

		WWWForm form = new WWWForm();
		form.AddField("mailid", email);

		WWW www = new WWW(url, form);
		yield return www;
		if (www.error == null)
		{
			// Success is any reply whose trimmed, lower-cased text contains "true", so "True\n"
			// and "{\"ok\":true}" both count.
			if (www.text.Trim().ToLower().Contains("true"))
			{
				if (!isCalledFromResendLink)
				{
					if (OnRVLoginResponse != null)
						OnRVLoginResponse(UserCustomLoginResponse.RequestSuccessfullyDone);
				}
				else
				{
					if (OnEmailSent != null)
					{
						OnEmailSent(true);
					}
				}
			}
		}
		else
		{
			if (!isCalledFromResendLink)
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
			}
			else
			{
				if (OnEmailSent != null)
				{
					OnEmailSent(false);
				}
			}
		}
	}
	/// <summary>
	/// Login entry point. An email of "NA", the value RVLogout stores for a signed-out user, is
	/// ignored without raising any event.
	/// </summary>
	public void GetUserDataWithEmail(string emailId, string password)
	{
		if (UserProfile.instance.isInternetAvailable() && Constants.AWSSync)
        {
			if (emailId != "NA")
			{
				GetUserDataWithEmailHelper(new QueryRequest(), emailId, password);
			}
			
		}
	}
	/// <summary>
	/// Login query by Email_Id. Zero items gives UserNotExists. Exactly one item is copied into a
	/// UserEmailData by attribute name, then the stored password is compared with the given one.
	/// More than one item raises no event and is only logged outside Live.
	/// </summary>
	void GetUserDataWithEmailHelper(QueryRequest request, string emailId, string password)
	{
		request.TableName = UserEmailTableName;

		string keyConditionExpression;
		Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();

		keyConditionExpression = "Email_Id = :v_emaiId";
		expressionAttributeValues.Add(":v_emaiId", new AttributeValue { S = emailId });

		request.KeyConditionExpression = keyConditionExpression;
		request.ExpressionAttributeValues = expressionAttributeValues;

		request.ScanIndexForward = false;
		// Asks DynamoDB to include the total consumed capacity in the response. The callback never
		// reads it.
		request.ReturnConsumedCapacity = "TOTAL";

		_client.QueryAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				if (result.Response.Items.Count == 0)
				{
					if (OnRVLoginResponse != null)
						OnRVLoginResponse(UserCustomLoginResponse.UserNotExists);
				}
				else if (result.Response.Items.Count == 1)
				{
					foreach (var item in result.Response.Items)
					{
						UserEmailData emailData = new UserEmailData();
						foreach (var attribute in item)
						{
							if (attribute.Key == "Unique_Id")
							{
								emailData.Unique_Id = attribute.Value.S;
							}
							else if (attribute.Key == "Email_Id")
							{
								emailData.Email_Id = attribute.Value.S;
							}
							else if (attribute.Key == "Verified")
							{
								// Verified is a numeric attribute. TryParseInt is given 0 as its
								// fallback value.
								emailData.Verified = attribute.Value.N.TryParseInt(0);
							}
							else if (attribute.Key == "Password")
							{
								emailData.Password = attribute.Value.S;
							}
						}
						// A wrong password gives WrongPassword. A right password with Verified
						// other than 1 gives VerificationNotDone, and only Verified == 1 continues
						// to the local login step.
						if (emailData.Password == password)
						{
							if (emailData.Verified == 1)
							{
								CheckIfFirstTimeLoginWithEmail(emailId, emailData.Unique_Id);
							}
							else
							{
								if (OnRVLoginResponse != null)
									OnRVLoginResponse(UserCustomLoginResponse.VerificationNotDone);
							}
						}
						else
						{
							if (OnRVLoginResponse != null)
								OnRVLoginResponse(UserCustomLoginResponse.WrongPassword);
						}
					}
				}
				else
				{
					
					if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
					{
						DebugLogs("Multiple Data Found", null);
					}
				}
			}
			else
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
				if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
				{
					DebugLogs("GetUserDataWithEmailHelper", result.Exception.Message);
				}
			}
		});
	}

	/// <summary>
	/// Local part of a successful login. It reads the last email from "PreviousEmailId", defaulting
	/// to the current UserEmailId, and stores the new email in both prefs keys. It raises
	/// LoginSuccessfull and turns on common sync before the account-switch check.
	/// </summary>
	void CheckIfFirstTimeLoginWithEmail(string emailId, string uniqueId)
	{
		//first time login 
		string prevEmailId = PlayerPrefs.GetString("PreviousEmailId", UserProfile.UserEmailId);
		UserProfile.UserEmailId = emailId;
		PlayerPrefs.SetString("UserEmailId", UserProfile.UserEmailId);
		PlayerPrefs.SetString("PreviousEmailId", UserProfile.UserEmailId);
		if (OnRVLoginResponse != null)
			OnRVLoginResponse(UserCustomLoginResponse.LoginSuccessfull);

		EnableCommonSync(true, UserProfile.DefaultThresoldTime);
		// Account switch: with previous "a@x" and new "b@x", the offer data and lists are cleared
		// and RVLogout sets UserEmailId back to "NA". "PreviousEmailId" already holds "b@x" at
		// that point. When the previous email was "NA" or is the same, the default-login flag and
		// both update flags are set instead.
		if (prevEmailId != "NA" && prevEmailId != UserProfile.UserEmailId)
		{
			
			ResetOfferData();
			ClearAllLists(uniqueId);
			RVLogout();
		}
		else
		{
			PlayerPrefs.SetInt("IsDefaultLogin", 1);
			shouldUpdateInAppData = true;
			shouldUpdateEmailUniqueId = true;
		}

		// Profile data is fetched for the logged-in uniqueId on both branches.
		GetUserProfileData(uniqueId);
	}
	public void UpdateUserEmailId()
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			UpdateUserEmailIdHelper(new QueryRequest());
		}
	}
	/// <summary>
	/// Loads the email record keyed by the current UserProfile.UserEmailId and points its Unique_Id
	/// at the current UserProfile.uniqueId. A null result or a load error leaves the record
	/// unchanged, and no event is raised in any case.
	/// </summary>
	void UpdateUserEmailIdHelper(QueryRequest request)
	{

		UserEmailData emailData = new UserEmailData();
		Context.LoadAsync<UserEmailData>(UserProfile.UserEmailId, (result) =>
		{
			if (result.Exception == null)
			{
				emailData = result.Result;
				if (emailData != null)
				{
					var uniqueId = UserProfile.uniqueId;
					emailData.Unique_Id = uniqueId;
					Context.SaveAsync<UserEmailData>(emailData, (res) =>
					{
						if (res.Exception != null)
						{
							if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
							{
								DebugLogs("UpdateUserEmailIdHelper SaveAsync", res.Exception.Message);
							}
						}
					});
				}
			}
		});
	}
	public void ForgotUserPassword(string emailId)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			ForgotUserPasswordHelper(new QueryRequest(), emailId);
		}
	}
	/// <summary>
	/// Password-reset query by Email_Id. Zero items gives UserNotExists. A single item with
	/// Verified == 1 starts the reset-email coroutine; any other Verified value gives
	/// VerificationNotDone. More than one item raises nothing.
	/// </summary>
	void ForgotUserPasswordHelper(QueryRequest request, string emailId)
	{
		request.TableName = UserEmailTableName;

		string keyConditionExpression;
		Dictionary<string, AttributeValue> expressionAttributeValues = new Dictionary<string, AttributeValue>();

		keyConditionExpression = "Email_Id = :v_emaiId";
		expressionAttributeValues.Add(":v_emaiId", new AttributeValue { S = emailId });

		request.KeyConditionExpression = keyConditionExpression;
		request.ExpressionAttributeValues = expressionAttributeValues;

		request.ScanIndexForward = false;

		_client.QueryAsync(request, (result) =>
		{
			if (result.Exception == null)
			{
				if (result.Response.Items.Count == 0)
				{
					if (OnRVLoginResponse != null)
						OnRVLoginResponse(UserCustomLoginResponse.UserNotExists);
				}
				else if (result.Response.Items.Count == 1)
				{
					foreach (var item in result.Response.Items)
					{
						UserEmailData emailData = new UserEmailData();
						foreach (var attribute in item)
						{
							if (attribute.Key == "Unique_Id")
							{
								emailData.Unique_Id = attribute.Value.S;
							}
							else if (attribute.Key == "Email_Id")
							{
								emailData.Email_Id = attribute.Value.S;
							}
							else if (attribute.Key == "Verified")
							{
								emailData.Verified = attribute.Value.N.TryParseInt(0);
							}
							else if (attribute.Key == "Password")
							{
								emailData.Password = attribute.Value.S;
							}
						}
						if (emailData.Verified == 1)
						{
							StartCoroutine(SendNewPasswordEmail(emailId));
						}
						else
						{
							if (OnRVLoginResponse != null)
								OnRVLoginResponse(UserCustomLoginResponse.VerificationNotDone);
						}
					}
				}
			}
			else
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
			}
		});
	}

	/// <summary>
	/// Posts the address to the reset script, live by default and staging for any non-Live user
	/// type. Unlike the verification email, a reply without "true" is reported as ConnectionError.
	/// </summary>
	public IEnumerator SendNewPasswordEmail(string email)
	{
		string url = "https://api.game-backend.example/live/forgotpsw.php";

		if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
		{
			url = "https://api.game-backend.example/staging/forgotpsw.php";
		}

		WWWForm form = new WWWForm();
		form.AddField("mailid", email);

		WWW www = new WWW(url, form);
		yield return www;
		if (www.error == null)
		{
			if (www.text.Trim().ToLower().Contains("true"))
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.RequestSuccessfullyDone);
			}
			else
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
			}
		}
		else
		{
			if (OnRVLoginResponse != null)
				OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
		}
	}

	public void UpdateUserPassword(string oldpassword, string newpassword)
	{
		if (Constants.AWSSync && UserProfile.instance.isInternetAvailable())
		{
			UpdatePasswordHelper(new QueryRequest(), oldpassword, newpassword);
		}
	}
	/// <summary>
	/// Loads the record for the logged-in email and saves the new password only when the stored
	/// password equals oldpassword. A null record raises no event. The save callback reports
	/// RequestSuccessfullyDone or ConnectionError.
	/// </summary>
	void UpdatePasswordHelper(QueryRequest request, string oldpassword, string newpassword)
	{
		UserEmailData existingEmailData = new UserEmailData();
		Context.LoadAsync<UserEmailData>(UserProfile.UserEmailId, (result) =>
		{
			if (result.Exception == null)
			{
				existingEmailData = result.Result;
				if (existingEmailData != null)
				{
					if (existingEmailData.Password == oldpassword)
					{
						existingEmailData.Password = newpassword;
						Context.SaveAsync<UserEmailData>(existingEmailData, (res) =>
						{
							if (res.Exception != null)
							{
								if (OnRVLoginResponse != null)
									OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);

								if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
								{
									DebugLogs("UpdatePasswordHelper SaveAsync", res.Exception.Message);
								}
							}
							else
							{
								if (OnRVLoginResponse != null)
									OnRVLoginResponse(UserCustomLoginResponse.RequestSuccessfullyDone);
							}
						});
					}
					else
					{
						if (OnRVLoginResponse != null)
							OnRVLoginResponse(UserCustomLoginResponse.WrongPassword);
					}
				}
			}
			else
			{
				if (OnRVLoginResponse != null)
					OnRVLoginResponse(UserCustomLoginResponse.ConnectionError);
				if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
				{
					DebugLogs("UpdatePasswordHelper LoadAsync", result.Exception.Message);
				}
			}
		});
	}

	/// <summary>
	/// Marks the user as signed out by storing "NA", which GetUserDataWithEmail and the
	/// account-switch check treat as no email.
	/// </summary>
	public void RVLogout()
	{
		UserProfile.UserEmailId = "NA";
		PlayerPrefs.SetString("UserEmailId", UserProfile.UserEmailId);
	}


    /// <summary>
    /// Writes a whole new paying-user record keyed by UserProfile.uniqueId. It is skipped for the
    /// "Normal" user type and does not check Constants.AWSSync.
    /// </summary>
    public void InsertPayingUserDara()
    {
        if (UserProfile.instance.isInternetAvailable() && UserProfile.instance.PayingUserType != "Normal")
        {
            
            // Each power field is "count_used". For example, GetPowerCount(1) = 3 with
            // "TotalPower1Used" = 5 gives "3_5". Max needs LevelDetails to be non-empty, and both
            // Find lookups need an entry for LastUnlokedLevel, or the member access fails.
            PayingUserData newPayingUserData = new PayingUserData
            {
                Unique_Id = UserProfile.uniqueId,
                LastUnlockedLevel = UserProfile.LastUnlokedLevel,
                HammerPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0),
                SwapPower = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0),
                VerticleStripe = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0),
                HorizontalStripe = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0),
                RainbowPower = UserProfile.instance.GetPowerCount(7) + "_" + PlayerPrefs.GetInt("TotalPower7Used", 0),
                BombPower = UserProfile.instance.GetPowerCount(9) + "_" + PlayerPrefs.GetInt("TotalPower9Used", 0),
                MovesPlusPower = UserProfile.instance.GetPowerCount(12) + "_" + PlayerPrefs.GetInt("TotalPower12Used", 0),
                OnFirePower= UserProfile.instance.GetPowerCount(11) + "_" + PlayerPrefs.GetInt("TotalPower11Used", 0),
                TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalMultiRescueCount),
                TotalRescueCount = UserProfile.LevelDetails.Sum (f => f.TotalRescueCount),
                UserType = UserProfile.instance.PayingUserType,
                FB_Id = FacebookManager.Instance.MeId,
                PlayingDay = UserProfile.instance.GetPlayingDay(),
                ShopOpenCount = UserProfile.GetShopOpenCount(),
                AdvertisingId = string.IsNullOrEmpty(AdvertIdController.Instance.AdvertisingId)? "NA": AdvertIdController.Instance.AdvertisingId,
                Version = UserProfile.instance.AppVersion,
                Session = SessionManager.Instance.SessionCount,
                DeviceInfo = UserProfile.instance.DeviceInfo,
                Platform = UserProfile.instance.PlatForm,
                MaxRetriesForAnyLevel = UserProfile.LevelDetails.Max(f => f.TotalLevelRetry),
                MaxSessionsForAnyLevel = UserProfile.LevelDetails.Max(f => (f.EndSession - f.StartSession)),
                LevelShopCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).ShopOpenCount,
                LevelPurchaseCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).PurchaseCount,
                TotalInAppCount = UserProfile.GetTotalInAppCount(),
                UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
                UpdatedDateTime =IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
                OfferId = UserOfferId.ToString()
            };
            // Per-level fields come from the last unlocked level's data. When there is none, they
            // fall back to zero retries, zero sessions and the current server time.
            LevelData ld = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, false);
            if (ld != null)
            {
                newPayingUserData.LastLevelRetry = ld.TotalLevelRetry;
                // Sessions spent on the level so far: with SessionCount 12 and StartSession 9 this
                // stores 3.
                newPayingUserData.LastLevelSession = SessionManager.Instance.SessionCount - ld.StartSession;
                // A StartTime of "0" is treated as unset and replaced with server time. Any other
                // value goes through DateTime.Parse and is reformatted to "yyyy-MM-dd HH:mm:ss".
                if (ld.StartTime != "0")
                {
                    newPayingUserData.LastLevelStartDate = DateTime.Parse(ld.StartTime).ToString("yyyy-MM-dd HH':'mm':'ss");
                }
                else
                {
                    newPayingUserData.LastLevelStartDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                }
            }
            else
            {
                newPayingUserData.LastLevelRetry = 0;
                newPayingUserData.LastLevelSession = 0;
                newPayingUserData.LastLevelStartDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
            }

            Context.SaveAsync<PayingUserData>(newPayingUserData, (result) =>
            {
                if (result.Exception != null)
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("InsertPayingUserData", result.Exception.Message);
                    }
                }
            });
        }
    }
    /// <summary>
    /// Refreshes the paying-user record for every user type except "NonPayer". When no record
    /// exists, it falls back to InsertPayingUserDara, whose own check additionally skips "Normal"
    /// users.
    /// </summary>
    public void UpdatePayingUserData()
    {
        if (Constants.AWSSync && UserProfile.instance.isInternetAvailable() && UserProfile.instance.PayingUserType != "NonPayer")
        {
            PayingUserData fetchedPayingUserData = new PayingUserData();
            Context.LoadAsync<PayingUserData>(UserProfile.uniqueId, (result) =>
            {
                if (result.Exception == null)
                {
                    fetchedPayingUserData = result.Result;
                    if (fetchedPayingUserData == null)
                    {
                        InsertPayingUserDara();
                    }
                    else
                    {
                        // Overwrites the same fields InsertPayingUserDara fills, from the same
                        // sources, on the loaded record. Any stored attribute not assigned here
                        // keeps its loaded value.
                        fetchedPayingUserData.Unique_Id = UserProfile.uniqueId;
                        fetchedPayingUserData.LastUnlockedLevel = UserProfile.LastUnlokedLevel;
                        fetchedPayingUserData.HammerPower = UserProfile.instance.GetPowerCount(1) + "_" + PlayerPrefs.GetInt("TotalPower1Used", 0);
                        fetchedPayingUserData.SwapPower = UserProfile.instance.GetPowerCount(2) + "_" + PlayerPrefs.GetInt("TotalPower2Used", 0);
                        fetchedPayingUserData.VerticleStripe = UserProfile.instance.GetPowerCount(3) + "_" + PlayerPrefs.GetInt("TotalPower3Used", 0);
                        fetchedPayingUserData.HorizontalStripe = UserProfile.instance.GetPowerCount(4) + "_" + PlayerPrefs.GetInt("TotalPower4Used", 0);
                        fetchedPayingUserData.RainbowPower = UserProfile.instance.GetPowerCount(7) + "_" + PlayerPrefs.GetInt("TotalPower7Used", 0);
                        fetchedPayingUserData.BombPower = UserProfile.instance.GetPowerCount(9) + "_" + PlayerPrefs.GetInt("TotalPower9Used", 0);
                        fetchedPayingUserData.MovesPlusPower = UserProfile.instance.GetPowerCount(12) + "_" + PlayerPrefs.GetInt("TotalPower12Used", 0);
                        fetchedPayingUserData.OnFirePower = UserProfile.instance.GetPowerCount(11) + "_" + PlayerPrefs.GetInt("TotalPower11Used", 0);
                        fetchedPayingUserData.TotalMultiRescueCount = UserProfile.LevelDetails.Sum(f=>f.TotalMultiRescueCount);
                        fetchedPayingUserData.TotalRescueCount = UserProfile.LevelDetails.Sum(f => f.TotalRescueCount);
                        fetchedPayingUserData.UserType = UserProfile.instance.PayingUserType;
                        fetchedPayingUserData.FB_Id = FacebookManager.Instance.MeId;
                        fetchedPayingUserData.PlayingDay = UserProfile.instance.GetPlayingDay();
                        fetchedPayingUserData.ShopOpenCount =UserProfile.GetShopOpenCount();
                        fetchedPayingUserData.AdvertisingId = string.IsNullOrEmpty(AdvertIdController.Instance.AdvertisingId) ? "NA" : AdvertIdController.Instance.AdvertisingId;
                        fetchedPayingUserData.Version = UserProfile.instance.AppVersion;
                        fetchedPayingUserData.Session = SessionManager.Instance.SessionCount;
                        fetchedPayingUserData.DeviceInfo = UserProfile.instance.DeviceInfo;
                        fetchedPayingUserData.Platform = UserProfile.instance.PlatForm;
                        fetchedPayingUserData.OfferId= UserOfferId.ToString();
                        fetchedPayingUserData.MaxRetriesForAnyLevel = UserProfile.LevelDetails.Max(f => f.TotalLevelRetry);
                        fetchedPayingUserData.MaxSessionsForAnyLevel = UserProfile.LevelDetails.Max(f => (f.EndSession - f.StartSession));
                        // As in the insert path, both lookups need a LevelDetails entry for
                        // LastUnlokedLevel.
                        fetchedPayingUserData.LevelPurchaseCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).PurchaseCount;
                        fetchedPayingUserData.LevelShopCount = UserProfile.LevelDetails.Find(f => f.LevelNo == UserProfile.LastUnlokedLevel).ShopOpenCount;
                        fetchedPayingUserData.TotalInAppCount = UserProfile.GetTotalInAppCount();
                        fetchedPayingUserData.UpdatedDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
                        fetchedPayingUserData.UpdatedDateTime =IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                        LevelData ld = UserProfile.instance.GetLevelData(UserProfile.LastUnlokedLevel, false);
                        if (ld != null)
                        {
                            fetchedPayingUserData.LastLevelRetry = ld.TotalLevelRetry;
                            fetchedPayingUserData.LastLevelSession = SessionManager.Instance.SessionCount - ld.StartSession;
                            if (ld.StartTime != "0")
                            {
                                fetchedPayingUserData.LastLevelStartDate = DateTime.Parse(ld.StartTime).ToString("yyyy-MM-dd HH':'mm':'ss");
                            }
                            else
                            {
                                fetchedPayingUserData.LastLevelStartDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                            }
                        }
                        else
                        {
                            fetchedPayingUserData.LastLevelRetry = 0;
                            fetchedPayingUserData.LastLevelSession = 0;
                            fetchedPayingUserData.LastLevelStartDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss");
                        }
                       
                        // Save failures are only logged outside Live, and no response event is
                        // raised for them.
                        Context.SaveAsync<PayingUserData>(fetchedPayingUserData, (res) =>
                        {
                            if (res.Exception != null)
                            {
                                if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                                {
                                    DebugLogs("UpdatePayingUserData SaveAsync", res.Exception.Message);
                                }
                            }
                        });
                    }
                }
                else
                {
                    if (IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live)
                    {
                        DebugLogs("UpdatePayingUserData LoadAsync", result.Exception.Message);
                    }
                }
            });
        }
    }

}
