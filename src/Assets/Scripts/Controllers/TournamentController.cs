/*
 * Runs a server-backed tournament. InitTournament picks the API base, chooses a display name and
 * restores saved state from PlayerPrefs, then either requests an entry (no saved id) or rechecks
 * the saved tournament's time. Each JSON response updates fields and PlayerPrefs key by key. A
 * positive remaining time starts the TournamentTimerController, and the player list is fetched,
 * merged by id and sorted by score. Once completed, the refetched list yields the user's rank and
 * a Win or Close screen, while claiming a reward or a rejected response resets all state. Static
 * events tell listeners about data, list and screen changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
public class TournamentDetails
{
	public string CompletionTime;
	public string StartTime;
	public string EndTime;
	public string Unique_Id;
	public int Tournament_Id;
	public int SlotNo;
	public int isClaim;
	public string Message;
	public int Score;	
}
public class TournamentController :Singleton <TournamentController>
{
	#region Public Declarations
	/// <summary>
	/// Sent through OnTournamentScreenStatus: Start after joining, Win for ranks 1 to 10, Close for
	/// lower ranks.
	/// </summary>
	public enum TournamentScreen {Start, Close, Win};
	/// <summary>
	/// Raised with true when a running tournament's data is ready, and false when it ends or is
	/// reset.
	/// </summary>
	public static event Action<bool> OnTournamentDataFetched;
	public static event Action OnTournamentUserListFetched;
	public static event Action<TournamentScreen> OnTournamentScreenStatus;

	/// <summary>
	/// Zero means no tournament is saved; InitTournament uses this to choose between the entry
	/// check and the time check.
	/// </summary>
	[HideInInspector]
	public int TournamentId;

	[HideInInspector]
	public int TournamentSlotId;
	[HideInInspector]
	public string TournamentStartTime = string.Empty;
	/// <summary>
	/// Nonzero values from the isClaim key make both checks reset the tournament instead of
	/// continuing.
	/// </summary>
	[HideInInspector]

	public int TournamentRewardClaimStatus;
	[HideInInspector]

	public int TournamentTotalScore;

	/// <summary>
	/// Leaderboard entries matched by Unique_Id so each player appears once; reassigned sorted by
	/// descending Score after every merge.
	/// </summary>
	public List<TournamentPlayersDetails>lstTournamentPlayersDetails = new List<TournamentPlayersDetails>();
 	[HideInInspector] 

	public bool isTournamentCompleted;
	[HideInInspector]

	public bool doShowRewardScreen;
	[HideInInspector]

	public bool doShowStartScreen;
	[HideInInspector]

	public bool doShowCloseScreen;
	/// <summary>
	/// Set to -1 on reset and to the computed rank once a completed tournament's list is processed.
	/// </summary>
	[HideInInspector]

	public int UserRank;
	[HideInInspector]

	public bool isTournamentStarted;
	[HideInInspector]

	public bool isRewardpopupViewed = true;
	/// <summary>
	/// Gates InitTournament, score uploads, list fetches, claims and resets; when false those calls
	/// do nothing.
	/// </summary>
	[HideInInspector]

	public bool isTournamentAvailable = true;
	#endregion
	#region Private Declarations 
	/// <summary>
	/// Base for every request path; InitTournament may replace it before any request is made.
	/// </summary>
	string API_URL = "https://api.example/games/gummyparadise/gp_api/";
 	#endregion

	#region Public Methods
	public void InitTournament ()
	{
		// Non-Live users are pointed at a second endpoint, which all later coroutines then use.
		if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
			API_URL = "https://api.example/games2/gummyparadise/gp_api/";
		}

		if (isTournamentAvailable && !isTournamentStarted) {
			// Continues only if the last unlocked level is below the total level count or below
			// the per-version value stored in PlayerPrefs, or if a tournament id is already saved.
			if (UserProfile.LastUnlokedLevel < UserProfile.TotalLevels || UserProfile.LastUnlokedLevel < PlayerPrefs.GetInt ("LevelUpdateForVersion_" + UserProfile.instance.AppVersion) || PlayerPrefs.GetInt ("TournamentId", 0) != 0) {
				// The name comes from Facebook if logged in, then from game services if signed in,
				// and otherwise from the short unique id.
				if (Constants.isFacebookAvaiable && Singleton<FacebookManager>.Instance != null && Singleton<FacebookManager>.Instance.isUserLoggedIn ()) {
					UserProfile.UserName = Singleton<FacebookManager>.Instance.MeName;
				} else if (Singleton<GameServices>.Instance != null && Singleton<GameServices>.Instance.IsuserSignedIn ()) {
					UserProfile.UserName = Singleton<GameServices>.Instance.GPGSName;
				} else {
					UserProfile.UserName = UserProfile.instance.GetShortUniqueId ();
				}

				if (UserProfile.UserName != null && UserProfile.UserName.Length > 0) {

					TournamentId = PlayerPrefs.GetInt ("TournamentId", 0);
					TournamentSlotId = PlayerPrefs.GetInt ("TournamentSlotId", 0);
					TournamentStartTime = PlayerPrefs.GetString ("TournamentStartTime", string.Empty);
					TournamentRewardClaimStatus = PlayerPrefs.GetInt ("TournamentRewardClaimStatus", 0);
					TournamentTotalScore = PlayerPrefs.GetInt ("TournamentTotalScore", 0);

					if (TournamentId == 0) {
						//Check for Tournament entry
						StartCoroutine (CheckTournamentEntry ());
					} else {
						// Check for already started tournament if closing time is greater then current time
						StartCoroutine (CheckForTournamentTime ());
					}
				}
			}
		}
	}

	/// <summary>
	/// Posts uid and username; the response's Message key, parsed as a bool, decides whether the
	/// entry is accepted. The optional delay postpones the request.
	/// </summary>
	public IEnumerator CheckTournamentEntry (float delay = 0)
	{
		yield return new WaitForSeconds (delay);

		bool responseStatus = false;
		string url = API_URL + "tournamentchk.php";
		WWWForm form = new WWWForm ();

		form.AddField ("uid", UserProfile.uniqueId);
		form.AddField ("username", UserProfile.UserName);

		WWW www = new WWW (url, form);
		yield return www;
		if (www.error == null) {
			// The cast expects a top-level JSON object, and int.Parse and bool.Parse throw if a
			// value has an unexpected form.
			Dictionary<string,object> dictionary = (Dictionary<string,object>)Facebook.MiniJSON.Json.Deserialize (www.text);
			foreach (KeyValuePair<string,object>keyPair in dictionary) {
				switch (keyPair.Key) {
				case "CompletionTime":
					// CompletionTime is turned into the timer's remaining seconds.
					CalculateTotalSeconds (keyPair.Value.ToString ());
					break;
				case "StartTime":
					TournamentStartTime = keyPair.Value.ToString ();
					PlayerPrefs.SetString ("TournamentStartTime", TournamentStartTime);
					break;
				case "EndTime":
					break;
				case "Tournament_Id":
					TournamentId = int.Parse (keyPair.Value.ToString ());
					PlayerPrefs.SetInt ("TournamentId", TournamentId);
					break;
				case "SlotNo":
					TournamentSlotId = int.Parse (keyPair.Value.ToString ());
					PlayerPrefs.SetInt ("TournamentSlotId", TournamentSlotId);
					break;
				case "Score":
					TournamentTotalScore = int.Parse (keyPair.Value.ToString ());
					PlayerPrefs.SetInt ("TournamentTotalScore", TournamentTotalScore);
					break;
				case "isClaim":
					TournamentRewardClaimStatus = int.Parse (keyPair.Value.ToString ());
					break;
				case "Message":
					responseStatus = bool.Parse (keyPair.Value.ToString ());
					break;
				}
			}
			// Proceeds only when Message is true and no tournament is already running; a nonzero
			// claim status or a rejection resets everything.
			if (responseStatus && !isTournamentStarted) {
				if (TournamentRewardClaimStatus == 0) {
					Debug.LogError ("TournamentTimerController.Instance.TournamentRemainingTime: " + Singleton<TournamentTimerController>.Instance.TournamentRemainingTime);
					// The timer and Start screen appear only when CompletionTime gave positive
					// seconds, but GetUsersList runs either way.
					if (Singleton<TournamentTimerController>.Instance.TournamentRemainingTime > 0) {
						Singleton<TournamentTimerController>.Instance.StartTimer ();
						// Inserts or updates the local player's entry with the placeholder name,
						// so the player is listed before the server list is merged.
						int index = lstTournamentPlayersDetails.FindIndex (f => f.Unique_Id == UserProfile.uniqueId);
						if (index == -1) {
							lstTournamentPlayersDetails.Add (new TournamentPlayersDetails (UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, "Guest User"));
						} else {
							lstTournamentPlayersDetails [index].Tournament_Id = TournamentId;
							lstTournamentPlayersDetails [index].SlotNo = TournamentSlotId;
							lstTournamentPlayersDetails [index].Score = TournamentTotalScore;
						}
						lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending (f => f.Score).ToList ();
						if (OnTournamentDataFetched != null) {
							OnTournamentDataFetched (true);
						}
						doShowStartScreen = true;
						if (OnTournamentScreenStatus != null) {
							OnTournamentScreenStatus (TournamentScreen.Start);
						}
						isTournamentStarted = true;
						PlayerPrefs.SetInt ("TournamentShowRescue", 0);
					}
					GetUsersList ();
				} else {
					ResetTournamentData ();
				}
			} else {
				ResetTournamentData ();
			}   
		} else {
			Debug.LogError ("ICP CheckTournamentEntry Exception: " + www.error);
		}
	}

	/// <summary>
	/// Sets remaining seconds from an "H:M:S" string: "01:30:15" gives 3600 + 1800 + 15 = 5415.
	/// Fewer than three parts leaves the timer unchanged, and parts after the third are ignored.
	/// </summary>
	void CalculateTotalSeconds (string time)
	{
		if (time.Split (':').Length > 2) {
			int Hours = int.Parse (time.Split (':') [0]);
			int Minutes = int.Parse (time.Split (':') [1]);
			int Seconds = int.Parse (time.Split (':') [2]);
			Singleton<TournamentTimerController>.Instance.TournamentRemainingTime = Hours * 60 * 60 + Minutes * 60 + Seconds;
		}
	}

	/// <summary>
	/// Rechecks a saved tournament by id. Unlike the entry check, it does not skip when already
	/// started. A non-positive remaining time marks the tournament completed, so the following
	/// GetUsersList computes the rank.
	/// </summary>
	public IEnumerator CheckForTournamentTime ()
	{
		bool responseStatus = false;
		string url = API_URL + "tournament_time.php";
		WWWForm form = new WWWForm ();

		form.AddField ("uid", UserProfile.uniqueId);
		form.AddField ("tournamentid", TournamentId);

		WWW www = new WWW (url, form);
		yield return www;
		if (www.error == null) {
			Dictionary<string,object> dictionary = (Dictionary<string,object>)Facebook.MiniJSON.Json.Deserialize (www.text.Trim ());
			foreach (KeyValuePair<string,object>keyPair in dictionary) {
				switch (keyPair.Key) {
				case "CompletionTime":
					CalculateTotalSeconds (keyPair.Value.ToString ());
					break;
				case "EndTime":
					break;
				case "StartTime":
					TournamentStartTime = keyPair.Value.ToString ();
					PlayerPrefs.SetString ("TournamentStartTime", TournamentStartTime);
					break;
				case "Tournament_Id":
					TournamentId = int.Parse (keyPair.Value.ToString ());
					PlayerPrefs.SetInt ("TournamentId", TournamentId);
					break;
				case "SlotNo":
					TournamentSlotId = int.Parse (keyPair.Value.ToString ());
					PlayerPrefs.SetInt ("TournamentSlotId", TournamentSlotId);
					break;
				case "isClaim":
					TournamentRewardClaimStatus = int.Parse (keyPair.Value.ToString ());
					break;
				case "Message":
					responseStatus = bool.Parse (keyPair.Value.ToString ());
					break;
				case "Score":
					TournamentTotalScore = int.Parse (keyPair.Value.ToString ());
					PlayerPrefs.SetInt ("TournamentTotalScore", TournamentTotalScore);
					break;
				}
			}
			if (responseStatus) {
				if (TournamentRewardClaimStatus == 0) {
					PlayerPrefs.SetInt ("TournamentShowRescue", 0);
					if (Singleton<TournamentTimerController>.Instance.TournamentRemainingTime > 0) {
						isTournamentStarted = true;
						Singleton<TournamentTimerController>.Instance.StartTimer ();
						if (OnTournamentDataFetched != null) {
							OnTournamentDataFetched (true);
						}
					} else {
						isTournamentStarted = false;
						isTournamentCompleted = true;
					}

					int index = lstTournamentPlayersDetails.FindIndex (f => f.Unique_Id == UserProfile.uniqueId);
					if (index == -1) {
						lstTournamentPlayersDetails.Add (new TournamentPlayersDetails (UserProfile.uniqueId, TournamentId, TournamentSlotId, TournamentTotalScore, "Guest User"));
					} else {
						lstTournamentPlayersDetails [index].Tournament_Id = TournamentId;
						lstTournamentPlayersDetails [index].SlotNo = TournamentSlotId;
						lstTournamentPlayersDetails [index].Score = TournamentTotalScore;
						// Here the local entry's name is also refreshed to the current UserName.
						lstTournamentPlayersDetails [index].Name = UserProfile.UserName;
					}
					lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending (f => f.Score).ToList ();
					GetUsersList ();
				} else {
					ResetTournamentData ();
				}
			} else {
				ResetTournamentData ();
			}
		} else {
			Debug.LogError ("ICP CheckForTournamentTime Exception: " + www.error);
		}
		yield return new WaitForSeconds (0);
	}

	public void CallUpdateTournamentScore ()
	{
		if (isTournamentAvailable && UserProfile.instance.isInternetAvailable ()) {
			StartCoroutine (UpdateTournamentScore ());
		}
	}

	/// <summary>
	/// The server's response to this score upload is not read.
	/// </summary>
	public IEnumerator UpdateTournamentScore ()
	{
		string url = API_URL + "tournament_scoreudp.php";
		WWWForm form = new WWWForm ();

		form.AddField ("uid", UserProfile.uniqueId);
		form.AddField ("tournamentid", TournamentId);
		form.AddField ("slotno", TournamentSlotId);
		form.AddField ("starttime", TournamentStartTime);
		form.AddField ("score", TournamentTotalScore);
		form.AddField ("username", UserProfile.UserName);

		WWW www = new WWW (url, form);
		yield return www;
		yield return new WaitForSeconds (0);
	}

	public void GetUsersList ()
	{
		if (isTournamentAvailable && UserProfile.instance.isInternetAvailable ()) {
			StartCoroutine (GetUsersListHelper ());
		}
	}

	/// <summary>
	/// Sends the same fields as the score upload. Each record in "data" maps a field name to a
	/// nested dictionary whose values are assigned under the outer key, so if there are several,
	/// the last one wins.
	/// </summary>
	public IEnumerator GetUsersListHelper ()
	{
		string url = API_URL + "tournament_scorelist.php";
		WWWForm form = new WWWForm ();

		form.AddField ("uid", UserProfile.uniqueId);
		form.AddField ("tournamentid", TournamentId);
		form.AddField ("slotno", TournamentSlotId);
		form.AddField ("starttime", TournamentStartTime);
		form.AddField ("score", TournamentTotalScore);
		form.AddField ("username", UserProfile.UserName);

		WWW www = new WWW (url, form);
		yield return www;
		if (www.error == null) {
			Dictionary<string,object> dictionary = (Dictionary<string,object>)Facebook.MiniJSON.Json.Deserialize (www.text);

			if (dictionary.ContainsKey ("data")) {
				List<object> lstResponseData = (List<object>)dictionary ["data"];

				foreach (Dictionary<string,object> response in lstResponseData) {
					TournamentPlayersDetails playerData = new TournamentPlayersDetails ();
					playerData.Name = "Guest User";
					foreach (KeyValuePair<string,object> jsonValue in response) {
						Dictionary<string,object> dictionaryData = (Dictionary<string,object>)jsonValue.Value;
						foreach (KeyValuePair<string,object> data in dictionaryData) {
							switch (jsonValue.Key) {
							case "Unique_Id":
								playerData.Unique_Id = data.Value.ToString ();
								break;
							case "Tournament_Id":
								playerData.Tournament_Id = int.Parse (data.Value.ToString ());
								break;
							case "SlotNo":
								playerData.SlotNo = int.Parse (data.Value.ToString ());
								break;
							case "Score":
								playerData.Score = int.Parse (data.Value.ToString ());
								break;
							case "UserName":
								playerData.Name = data.Value.ToString ();
								break;
							default:
								break;
							}
						}
					}
					int index = lstTournamentPlayersDetails.FindIndex (f => f.Unique_Id == playerData.Unique_Id);
					if (index == -1) {
						lstTournamentPlayersDetails.Add (playerData);
					} else {
						lstTournamentPlayersDetails [index].Tournament_Id = playerData.Tournament_Id;
						lstTournamentPlayersDetails [index].SlotNo = playerData.SlotNo;
						lstTournamentPlayersDetails [index].Score = playerData.Score;
						// Other players take the server's name. The local player keeps UserName,
						// and the server's score replaces the local TournamentTotalScore.
						if (lstTournamentPlayersDetails [index].Unique_Id != UserProfile.uniqueId) {
							lstTournamentPlayersDetails [index].Name = playerData.Name;
						} else {
							lstTournamentPlayersDetails [index].Name = UserProfile.UserName;
							TournamentTotalScore = playerData.Score;
						}
					}
				}

				lstTournamentPlayersDetails = lstTournamentPlayersDetails.OrderByDescending (f => f.Score).ToList ();
				if (OnTournamentUserListFetched != null) {
					OnTournamentUserListFetched ();
				}
			}
			// The rank is computed only after the tournament has been marked completed, either by
			// the timer stop or by a time check with no time left.
			if (isTournamentCompleted) {
				int rank = 1;
				if (lstTournamentPlayersDetails.Count > 0) {
					if (lstTournamentPlayersDetails.Count > 1) {
						// The list is sorted by descending score, so Distinct yields the scores in
						// descending order. The rank changes to i + 1 at each new score, so tied
						// players share a rank: scores 90, 90, 70 give ranks 1, 1, 3. The loop
						// stops at the local player.
						List<int> distincValues = lstTournamentPlayersDetails.Select (f => f.Score).Distinct().ToList();
						int distinctValueIndex = 0;
						for (int i = 0; i < lstTournamentPlayersDetails.Count; i++) {
							if (distincValues[distinctValueIndex] == lstTournamentPlayersDetails [i].Score) {
								rank = rank;
							} else {
								distinctValueIndex++;
								rank = i + 1;
							}
							if (lstTournamentPlayersDetails [i].Unique_Id == UserProfile.uniqueId) {
								UserRank = rank;
								break;
							}
						}
 					} else {
						rank = 1;
					}
 				}
				// Ranks 1 to 10 raise the Win screen and set the reward flag, while a lower rank
				// with players listed raises Close.
				if (rank > 0 && rank < 11) {
					UserRank = rank;
					doShowRewardScreen = true;
					if (OnTournamentScreenStatus != null) {
						OnTournamentScreenStatus (TournamentScreen.Win);
					}
				} else if (lstTournamentPlayersDetails.Count > 0) {
					doShowCloseScreen = true;
					if (OnTournamentScreenStatus != null) {
						OnTournamentScreenStatus (TournamentScreen.Close);
					}
				} else {
					ResetTournamentData ();
				}
			}
		}
		yield return new WaitForSeconds (0);
	}

	/// <summary>
	/// Acts only while a tournament is running, so repeated calls after the first do nothing. It
	/// marks completion, reports false, then refetches the list so the rank and result screen are
	/// computed.
	/// </summary>
	public void CallAfterTimerStop ()
	{
		if (isTournamentStarted) {
			Debug.LogError ("Timer Completed");
			isTournamentStarted = false;
			isTournamentCompleted = true;
			if (OnTournamentDataFetched != null) {
				OnTournamentDataFetched (false);
			}
			GetUsersList ();
		}
	}

	/// <summary>
	/// Reports Success as is and maps any other result to Exception. If the tournament is
	/// unavailable, the callback is never invoked.
	/// </summary>
	public void CallClaim (Action<DataBaseManager.RequestStatus> callback)
	{
		if (isTournamentAvailable) {
			StartCoroutine (ClaimReward (delegate(DataBaseManager.RequestStatus obj) {
				if (obj == DataBaseManager.RequestStatus.Success) {
					callback (DataBaseManager.RequestStatus.Success);
				} else {
					callback (DataBaseManager.RequestStatus.Exception);
				}
				
			}));
		}
	}

	/// <summary>
	/// Succeeds only when Message parses to true. State is reset before the callback runs, so the
	/// caller sees cleared data.
	/// </summary>
	public IEnumerator ClaimReward (Action<DataBaseManager.RequestStatus> callback)
	{
		bool responseStatus = false;
		string url = API_URL + "userclaim.php";
		WWWForm form = new WWWForm ();

		form.AddField ("uid", UserProfile.uniqueId);
		form.AddField ("tournamentid", TournamentId);

		WWW www = new WWW (url, form);
		yield return www;
		if (www.error == null) {
			Dictionary<string,object> dictionary = (Dictionary<string,object>)Facebook.MiniJSON.Json.Deserialize (www.text.Trim ());
			foreach (KeyValuePair<string,object>keyPair in dictionary) {
				switch (keyPair.Key) {
				case "Message":
					responseStatus = bool.Parse (keyPair.Value.ToString ());
					break;
				}
			}
			if (responseStatus) {
				doShowRewardScreen = false;
				ResetTournamentData ();
				callback (DataBaseManager.RequestStatus.Success);
			} else {
				callback (DataBaseManager.RequestStatus.Exception);
			}
		} else {
			callback (DataBaseManager.RequestStatus.Exception);
		}
		yield return new WaitForSeconds (0);
	}

	/// <summary>
	/// Clears the persisted keys and in-memory fields, zeroes the timer, sets UserRank to -1 and
	/// raises OnTournamentDataFetched(false).
	/// </summary>
	public void ResetTournamentData ()
	{
		if (isTournamentAvailable) {
			PlayerPrefs.SetInt ("TournamentId", 0);
			PlayerPrefs.SetInt ("TournamentSlotId", 0);
			PlayerPrefs.SetString ("TournamentStartTime", string.Empty);
			PlayerPrefs.SetInt ("TournamentRewardClaimStatus", 0);
			PlayerPrefs.SetInt ("TournamentTotalScore", 0);

			TournamentId = 0;
			TournamentSlotId = 0;
			TournamentRewardClaimStatus = 0;
			TournamentStartTime = string.Empty;
			TournamentTotalScore = 0;
			lstTournamentPlayersDetails.Clear ();

			Singleton<TournamentTimerController>.Instance.TournamentRemainingTime = 0;

			isTournamentCompleted = false;
			isTournamentStarted = false;
			doShowRewardScreen = false;
			doShowCloseScreen = false;
			doShowStartScreen = false;
			UserRank = -1;
			if (OnTournamentDataFetched != null) {
				OnTournamentDataFetched (false);
			}
		}
	}

	/// <summary>
	/// Adds points only while a tournament is running and the device is online, then uploads the
	/// new total. The total is not written to PlayerPrefs here.
	/// </summary>
	public void IncreamentTournamentScore (int score)
	{
		if (isTournamentAvailable && isTournamentStarted && UserProfile.instance.isInternetAvailable ()) {
			TournamentTotalScore += score;
			CallUpdateTournamentScore ();
		}
	}
 	#endregion
}
