/*
 * Wraps the Facebook Unity SDK for the game. It initializes the SDK after an age check, logs the
 * player in, and reads granted permissions, the profile, friends, app requests and email through
 * Graph API calls, then reports each result through static events. The usual path is FB_Init →
 * Start_Called → InitializeFacebook → OnInitComplete → MeHandler → GetGrantedPermissionList →
 * GetMeData → GetPlayingFriendsList or FetchImageFromUserId. Each later step relies on the
 * permission flags and MeId that the earlier steps set. Identity and login flags persist in
 * PlayerPrefs, while friend lists, image queues and permissions stay in instance collections that
 * Logout empties through ClearUserAllData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;
using LannoLin.JSON;
using System.Runtime.InteropServices;
using LannoLin.Controllers;

public class FacebookManager : Singleton<FacebookManager> {

	public const string FacebookAppID = "YOUR_FACEBOOK_APP_ID";

	/// <summary>
	/// Listeners subscribe to these static events to get the results of the asynchronous SDK calls;
	/// the bool events carry whether the step succeeded, mostly the value of FB.IsLoggedIn at that
	/// moment.
	/// </summary>
	public static event Action<bool> OnInitCompleted;
	public static event Action<bool> OnLoginCompleted;
	public static event Action<bool> OnLogoutCompleted;
	public static event Action<Dictionary<string, string>> OnGrantedPermissionListReceived;
	public static event Action<List<PlayingFriendsData>> OnPlayingFriendsListReceived;
	public static event Action<List<InvitableFriendsData>> OnInvitableFriendsListReceived;
	public static event Action<List<AppRequestsData>> OnApprequestListReceived;
	public static event Action<string> OnImageDownloadCompleted;
	public static event Action<bool> OnShareCompleted;

	public TWManager twitterInstance;

	/// <summary>
	/// The two permission flags are set from the access token's permission names and decide which
	/// fetches GetMeData and GetOtherDataAfterVarification start.
	/// </summary>
	[HideInInspector]
	public bool isUserFriendsPermission, isEmailPermission, isUserChanged;
	[HideInInspector]
	public bool isFBInitialized;
	[HideInInspector]
	public bool isTwitterAvaiable;
	[HideInInspector]
	public bool isInviteFriendAvaiable;
	/// <summary>
	/// Holds the completion handler of the latest SendAppRequest call, which that call's SDK result
	/// lambda reads when it runs.
	/// </summary>
	private Action<bool,List<object>> appRequestsCallback;
	[HideInInspector]
	public double currentFbTimestamp;
	/// <summary>
	/// Guards GetAppRequestData against overlapping requests: it is set before FB.API and cleared
	/// first thing in the callback.
	/// </summary>
	private bool isAppRequesCalled;

	/// <summary>
	/// Maps each granted permission name to "granted"; GetGrantedPermissionList fills it only while
	/// it is empty.
	/// </summary>
	private Dictionary<string, string> permissionList = new Dictionary<string, string>();
	public List<PlayingFriendsData> lstPlayingFriendsData = new List<PlayingFriendsData>();
	public List<InvitableFriendsData> lstInvitableFriendsData = new List<InvitableFriendsData> ();
	public List<AppRequestsData> lstAppRequestsData = new List<AppRequestsData>();
	public List<FriendsLevelData> lstFriendsLevelData = new List<FriendsLevelData>();

	[HideInInspector]
	public List<string> lstEpisodeNames = new List<string> ();
	/// <summary>
	/// Queues of uid and url pairs waiting for download; the download coroutines clear them after
	/// each pass.
	/// </summary>
	private List<ImageUrlDownload> lstPlayingFriendsImage = new List<ImageUrlDownload>();
	private List<ImageUrlDownload> lstInvitableFriendsImage = new List<ImageUrlDownload>();
	[HideInInspector]
	public List<int> lstFetchedLevelNo = new List<int>();

	[HideInInspector]
	public string MeName = "Guest User", MeId = "1", MeGender = "none", MeAge_Range = "none", DefaultId = "1", FBEmailId = string.Empty;

	/// <summary>
	/// Cooldown length in seconds between send_life requests to the same friend (86400 s is 24
	/// hours), used by UpdateRequest.
	/// </summary>
	[HideInInspector]
	public double hours = 86400;
	[HideInInspector]
	public string FBBanner_Path = "https://cdn.studio.example/fb-images/";
	[HideInInspector]
	public string FBStoreLink = "https://www.studio.example/gummy-paradise.html";
	[HideInInspector]
	public string TWStoreLink = "https://www.studio.example/gummy-paradise.html";

	/// <summary>
	/// The order matters: Start_Called calls twitterInstance.Init, and that instance is created in
	/// Awake_Called.
	/// </summary>
	public void FB_Init(){
		Awake_Called();
		Start_Called();
	}

	/// <summary>
	/// Resets the player id to the default "1", creates the Twitter manager and sets the store and
	/// banner links; it appends the ten episode names to lstEpisodeNames on every run.
	/// </summary>
	void Awake_Called () {
		MeId = DefaultId = "1";
		twitterInstance = new TWManager();

		isInviteFriendAvaiable = false;
		isTwitterAvaiable = false;
		FBStoreLink = "https://www.studio.example/gummy-paradise.html";
		FBStoreLink = "https://play.google.com/store/apps/details?id=com.example.gummyparadise";
        TWStoreLink = "https://www.studio.example/gummy-paradise.html";

		FBBanner_Path = "https://cdn.studio.example/fb-images/";

		lstEpisodeNames.Add ("Candy Garden");
		lstEpisodeNames.Add ("Honey Park");
		lstEpisodeNames.Add ("Marmalade Trail");
		lstEpisodeNames.Add ("Gumdrop Road");
		lstEpisodeNames.Add ("Lollipop Lane");
		lstEpisodeNames.Add ("Candy Joyride");
		lstEpisodeNames.Add ("Jellyroll Village");
		lstEpisodeNames.Add ("Candy Ocean Breeze");
		lstEpisodeNames.Add ("Seaside Treats");
		lstEpisodeNames.Add ("Pink Palace");
	}

	// Test internet connection availability
	public bool isInternetAvailable(){

		// Returns true only when Facebook is enabled and the device reaches a carrier or LAN
		// network, so every method gated by this check does nothing while Facebook is disabled.
		if (Constants.isFacebookAvaiable) {
			if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
				|| Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
				return true;
			}
		}
		return false;
	}

	void Start_Called() {
		// Restores the saved identity, falling back to guest defaults, and writes the id and name
		// back so those keys exist for later reads.
		MeId = PlayerPrefs.GetString ("FacebookId", DefaultId);
		MeName = PlayerPrefs.GetString ("FacebookName", "Guest User");
		MeGender = PlayerPrefs.GetString ("FacebookGender", "none");
		MeAge_Range = PlayerPrefs.GetString ("FacebookAgeRange", "0_0");

		PlayerPrefs.SetString ("FacebookId", MeId);
		PlayerPrefs.SetString ("FacebookName", MeName);
		// Facebook and Twitter are enabled only when the age flag is set; otherwise the SDK is
		// never initialized from here.
		if (Constants.isAgeAbove13) {
			Constants.isFacebookAvaiable = true;
			InitializeFacebook ();
			isTwitterAvaiable = true;
			twitterInstance.Init();
		}
	}

	void OnEnable(){
	}

	void OnDisable() {
	}

	public void InitializeFacebook() {
		// When the SDK is already initialized, OnInitComplete runs directly, so both branches
		// follow the same completion path.
		if (!FB.IsInitialized) {
			FB.Init(OnInitComplete, OnHideUnity, "rerequest");
		}else{
			OnInitComplete();
		}
	}

	public bool isUserLoggedIn() {
		// Reports false while offline even if the SDK still holds a session.
		return isInternetAvailable()? FB.IsLoggedIn : false;
	}

	/// <summary>
	/// Runs after SDK init: it records whether init worked, informs listeners, starts deferred app
	/// link handling and resumes a saved login.
	/// </summary>
	private void OnInitComplete() {
		if (FB.IsInitialized) {
			FB.ActivateApp();
		}
		isFBInitialized = FB.IsInitialized;
		// OnInitCompleted fires here only for players who have not logged in before; returning
		// players get it later from MeHandler.
		if (OnInitCompleted != null && PlayerPrefs.GetInt("isFacebookLoginDone",0) == 0){
			OnInitCompleted(FB.IsLoggedIn);
		}

		if (!FB.IsLoggedIn && Constants.AWSSync && isInternetAvailable()) {
			StartCoroutine(DataBaseManager.Instance.GetProfileWithDelay(1f));
		}

		// The deferred app link is fetched only while all three saved keys still hold the "NA"
		// default; the result is saved and campaign data is sent.
		if (PlayerPrefs.GetString("Facebook_Ref", "NA") == "NA" && PlayerPrefs.GetString("Facebook_TargetUrl", "NA") == "NA" && PlayerPrefs.GetString("Facebook_Url", "NA") == "NA") {
			FB.Mobile.FetchDeferredAppLinkData((IAppLinkResult result) => {

				if (result != null){
					PlayerPrefs.SetString ("Facebook_Ref", result.Ref);
					PlayerPrefs.SetString ("Facebook_TargetUrl", result.TargetUrl);
					PlayerPrefs.SetString ("Facebook_Url", result.Url);

					if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Facebook_Ref", "NA")) || !string.IsNullOrEmpty(PlayerPrefs.GetString("Facebook_TargetUrl", "NA")) || !string.IsNullOrEmpty(PlayerPrefs.GetString("Facebook_Url", "NA"))){
						UserProfile.instance.SendCampaignData(false);
					} else {
						PlayerPrefs.SetInt("FetchDeferredAppLinkData", 2);
					}
				}
			});
		} else if (PlayerPrefs.GetInt("FetchDeferredAppLinkData", 0) == 0) {
			if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Facebook_Ref", "NA")) || !string.IsNullOrEmpty(PlayerPrefs.GetString("Facebook_TargetUrl", "NA")) || !string.IsNullOrEmpty(PlayerPrefs.GetString("Facebook_Url", "NA"))){
				UserProfile.instance.SendCampaignData(false);
			} else {
				PlayerPrefs.SetInt("FetchDeferredAppLinkData", 2);
			}
		} else if (PlayerPrefs.GetInt("FetchDeferredAppLinkData", 0) == 1 && !string.IsNullOrEmpty(UserProfile.uniqueId)) {
			UserProfile.instance.SendCampaignData(true);
		}

		// Returning players resume through MeHandler after 0.5 s; Invoke looks the method up by
		// its string name, so renaming MeHandler breaks this.
		if (PlayerPrefs.GetInt("isFacebookLoginDone",0) == 1)
			Invoke ("MeHandler", 0.5f);
	}

	void RefreshCallback (IAccessTokenRefreshResult result) {
		if (FB.IsLoggedIn) {
		}
	}
		
	/// <summary>
	/// For a logged-in player it starts the permission → profile chain and refreshes the access
	/// token, then reports the login state through OnInitCompleted.
	/// </summary>
	public void MeHandler() {
		if (isInternetAvailable()) {
			if (FB.IsLoggedIn){
				GetGrantedPermissionList ();
				FB.Mobile.RefreshCurrentAccessToken (RefreshCallback);
			}
			if(OnInitCompleted!= null)
				OnInitCompleted(FB.IsLoggedIn);
		}
	}

	void OnHideUnity(bool isGameShown) {
	}

	/// <summary>
	/// Both permission flags are reset so the permission chain recomputes them.
	/// </summary>
	public void Login() {
		if (FB.IsInitialized) {
			isUserFriendsPermission = false;
			isEmailPermission = false;
			// Already logged in: success is reported at once and the permission chain starts
			// without showing a login dialog.
			if (FB.IsLoggedIn){
				OnLoginCompleted(FB.IsLoggedIn );
				if (FB.IsLoggedIn) {
					PlayerPrefs.SetInt("isFacebookLoginDone",1);
					PlayerPrefs.SetInt ("isFacebookLoginSucessfully", 1);
					GetGrantedPermissionList ();
				}
			}else {
				
				var perms = new List<string> () { "public_profile", "user_friends", "email" };
				FB.LogInWithReadPermissions(perms, handleFacebookLoginResult);
			}
		} else {
			// Without an initialized SDK, init starts in the background and failure is reported
			// right away, so the player has to call Login again.
			FB.Init(() => {FB.ActivateApp();}); 
			OnLoginCompleted( false );
		}
	}

	/// <summary>
	/// On success no event is raised here; GetMeData raises OnLoginCompleted once the profile
	/// arrives. A failed login reports false directly.
	/// </summary>
	protected void handleFacebookLoginResult(ILoginResult result){
		if (FB.IsLoggedIn) {
			PlayerPrefs.SetInt ("isFacebookLoginDone", 1);
			PlayerPrefs.SetInt ("isFacebookLoginSucessfully", 1);
			GetGrantedPermissionList ();
		}else {
			if (OnLoginCompleted!= null)
				OnLoginCompleted(FB.IsLoggedIn);
		}
	}

	/// <summary>
	/// Emptying these collections matters because GetGrantedPermissionList and the friend fetches
	/// skip the network while their collections are populated.
	/// </summary>
	public void ClearUserAllData(){
		lstPlayingFriendsData.Clear ();
		lstInvitableFriendsData.Clear ();
		lstAppRequestsData.Clear ();
		lstInvitableFriendsImage.Clear ();
		lstPlayingFriendsImage.Clear ();
		lstFetchedLevelNo.Clear ();
		lstFriendsLevelData.Clear ();
		permissionList.Clear ();
	}


	void OnApplicationPause(bool pause)
	{
		// Ignores resumes within the first 15 seconds after startup and logs an app activation on
		// later resumes, initializing the SDK first if needed.
		if (!pause && Time.realtimeSinceStartup > 15.0f) {
			if (FB.IsInitialized) {
				FB.ActivateApp();
			} else {
				FB.Init(() => {FB.ActivateApp();});
			}
		}
	}

	/// <summary>
	/// Reads the token's permissions only when permissionList is empty. Matching uses substring
	/// Contains, and a missing friends or email permission opens the "FacebookPermission" screen.
	/// GetMeData is always called next, even with permissions missing.
	/// </summary>
	public void GetGrantedPermissionList() {
		if (isInternetAvailable()) {
			if (permissionList == null || permissionList.Count == 0) {
				
				IEnumerable<string> ListPermission = AccessToken.CurrentAccessToken.Permissions;
				foreach (string permission in ListPermission){
					permissionList.Add(permission, "granted");
					if (permission.Contains("user_friends")) {
						isUserFriendsPermission = true;
					}
					if (permission.Contains("email")) {
						isEmailPermission = true;
					}
				}

				if (!isUserFriendsPermission || !isEmailPermission) {
					StackManager.Instance.SpawnUIScreen ("FacebookPermission", false, true);
				} 

			}
			if (OnGrantedPermissionListReceived!= null)
				OnGrantedPermissionListReceived (permissionList);

			GetMeData ();
		}
	}

	public void GetPlayingFriendsList() {
		if (isInternetAvailable()) {
			// Fewer than 2 entries triggers a fetch because GetMeData adds the player to this same
			// list. For example, a list holding only the player has count 1 and is fetched, while
			// a list with the player and one friend is reused.
			if (lstPlayingFriendsData == null || lstPlayingFriendsData.Count < 2) {

				FB.API ("/me/friends", HttpMethod.GET, (IGraphResult fbResult) => {

					CurrentTimeStep();
					if (fbResult.RawResult != null) {
						// The raw JSON is parsed with MiniJSON into nested dictionaries and lists.
						var dict = Json.Deserialize (fbResult.RawResult) as Dictionary<string, object>;
						if (dict.ContainsKey ("data")) {
							List<object> lstFriends = (List<object>)dict ["data"];

							foreach (Dictionary<string, object> friendNode in lstFriends) {
								PlayingFriendsData friendList = new PlayingFriendsData (friendNode ["id"] as string, friendNode ["name"] as string, "https://graph.facebook.com/" + (string)friendNode ["id"] + "/picture?type=small");
								// Entries are deduplicated by id across calls, so the player's own
								// entry and earlier friends appear once.
								if (!lstPlayingFriendsData.Any (friendData=> {return friendData.id == friendList.id;})) {
									lstPlayingFriendsData.Add (friendList);
								}
								if (!lstPlayingFriendsImage.Any (friendData=> {return friendData.uid == friendList.id;})) {
									lstPlayingFriendsImage.Add (new ImageUrlDownload (friendList.id, "https://graph.facebook.com/" + (string)friendNode ["id"] + "/picture?type=small"));
								}
							}
						}
						// Downloads start before OnPlayingFriendsListReceived fires, so listeners
						// receive entries without sprites and learn of each picture through
						// OnImageDownloadCompleted.
						FetchImageFromUserId ();

						if (Constants.AWSSync) {
							DataBaseManager.Instance.GetFriendsLastUnlockedLevels ();
						}

						if (OnPlayingFriendsListReceived != null)
							OnPlayingFriendsListReceived (lstPlayingFriendsData);
					}
				});
			} else {
				if (OnPlayingFriendsListReceived!= null)
					OnPlayingFriendsListReceived(lstPlayingFriendsData );
			}
		}
	}


	public void GetInvitableFriendsList() {
		if (isInternetAvailable()) {
			// A request is made only when the list is empty and isInviteFriendAvaiable is set,
			// which Awake_Called sets to false; otherwise the cached list, possibly empty, is
			// reported immediately.
			if (lstInvitableFriendsData == null || lstInvitableFriendsData.Count == 0) {
				if (isInviteFriendAvaiable) {
					FB.API ("/me/invitable_friends", HttpMethod.GET, (IGraphResult fbResult) => {
						if (fbResult.RawResult != null) {
							var dict = Json.Deserialize (fbResult.RawResult) as Dictionary<string, object>;
							List<object> lstFriends = (List<object>)dict ["data"];

							foreach (Dictionary<string, object> friendNode in lstFriends) {
								// Each friend's picture is nested as picture.data, which holds
								// is_silhouette and url.
								Dictionary<string, object> picture = (Dictionary<string, object>)((Dictionary<string, object>)friendNode ["picture"]) ["data"];
								InvitableFriendsData friendList = new InvitableFriendsData (friendNode ["id"] as string, friendNode ["name"] as string, (bool)picture ["is_silhouette"], picture ["url"] as string);

								if (!lstInvitableFriendsData.Any (friendData=> {return friendData.id == friendList.id;})) {
									lstInvitableFriendsData.Add (friendList);
								}
								if (!lstInvitableFriendsImage.Any (friendData=> {return friendData.uid == friendList.id;})) {
									lstInvitableFriendsImage.Add (new ImageUrlDownload (friendList.id, (string)picture ["url"]));
								}
							}

							if (OnInvitableFriendsListReceived != null)
									OnInvitableFriendsListReceived (lstInvitableFriendsData);

							if (lstInvitableFriendsImage.Count > 0) {
								StartCoroutine ("fetchInviteImageAtUrl");
							}else if (lstInvitableFriendsImage != null)
								lstInvitableFriendsImage.Clear ();
						}
					});
					// Returns so the event fires only from the request callback and not twice.
					return;
				}
			}
			if (OnInvitableFriendsListReceived!= null)
				OnInvitableFriendsListReceived(lstInvitableFriendsData );
		}
	}

	/// <summary>
	/// Requests id, name, age_range and gender. A reply without an id is reported as a failed
	/// login. tempMeId keeps the previous id (the guest "1" on first login) so
	/// CheckIfUserProfileExist receives both the old and the new id.
	/// </summary>
	public void GetMeData () {
		if (isInternetAvailable()) {
			FB.API ("/me?fields=id,name,age_range,gender", HttpMethod.GET, (IGraphResult fbResult) => {

				if (fbResult.RawResult != null) {
					string tempMeId = MeId;
					var dict = Json.Deserialize (fbResult.RawResult) as Dictionary<string, object>;
					if (!dict.ContainsKey ("id")) {
						if (OnLoginCompleted!= null)
							OnLoginCompleted (false);
						return;
					}
					MeName = dict.ContainsKey ("name") ? dict ["name"].ToString () : MeName;
					MeId = dict ["id"].ToString ();
					// The player is added to the playing friends list so their picture downloads
					// with the friends' pictures.
					PlayingFriendsData friendList = new PlayingFriendsData (MeId, MeName, "https://graph.facebook.com/" + MeId + "/picture?type=small");
					if (!lstPlayingFriendsData.Any (friendData => {return friendData.id == friendList.id;})) {
						lstPlayingFriendsData.Add (friendList);
					}
					if (!lstPlayingFriendsImage.Any (friendData=> {return friendData.uid == friendList.id;})) {
						lstPlayingFriendsImage.Add (new ImageUrlDownload (MeId, "https://graph.facebook.com/" + MeId + "/picture?type=small"));
					}

					if (OnLoginCompleted!= null)
						OnLoginCompleted(FB.IsLoggedIn );
					
					PlayerPrefs.SetString ("FacebookId", MeId);
					PlayerPrefs.SetString ("FacebookName", MeName);

					if (Constants.AWSSync) {
						DataBaseManager.Instance.CheckIfUserProfileExist(MeId, tempMeId);
					}
					// With the friends permission, GetPlayingFriendsList downloads the images
					// itself; without it only the queued pictures, here the player's own, are
					// fetched.
					if (isUserFriendsPermission) {
						GetPlayingFriendsList ();
					} else {
						FetchImageFromUserId ();
					}

					if (Constants.isAgeAbove13) {
						GameAnalyticsController.Instance.SetUserFBID( MeId);
					}

					if (dict.ContainsKey ("gender")) {
						MeGender = dict ["gender"].ToString ();
					}
					PlayerPrefs.SetString ("FacebookGender", MeGender);
					string maxAge = "0";
					string minAge = "0";
					if (dict.ContainsKey ("age_range")) {
						Dictionary<string, object> _age_range = (Dictionary<string, object>)dict ["age_range"];
						if (_age_range.ContainsKey ("max")) {
							maxAge = _age_range ["max"].ToString ();
						}
						if (_age_range.ContainsKey ("min")) {
							minAge = _age_range ["min"].ToString ();
						}
					}
					// Stored as "min_max", for example min 18 and max 20 gives "18_20"; a missing
					// bound stays "0", so a reply with only min 21 gives "21_0".
					MeAge_Range = minAge + "_" + maxAge;
					PlayerPrefs.SetString ("FacebookAgeRange", MeAge_Range);
				}
			});
		}
	}

	public void GetEmailAddress() {
		if (isInternetAvailable()) {
			// Stores the email in FBEmailId when the reply contains it; nothing is raised.
			FB.API ("/me?fields=email", HttpMethod.GET, (IGraphResult fbResult) => {

				if (fbResult.RawResult != null && !string.IsNullOrEmpty(fbResult.RawResult)) {
					var dict = Json.Deserialize (fbResult.RawResult) as Dictionary<string, object>;
					if (dict.ContainsKey ("email"))
						FBEmailId = dict ["email"].ToString ();
				}
			});
		}
	}

	/// <summary>
	/// Every path ends by raising OnApprequestListReceived with lstAppRequestsData, either at once
	/// or from the request callback; only logged-in players with an initialized SDK and no request
	/// already running trigger a fetch.
	/// </summary>
	public void GetAppRequestData () {
		if (isInternetAvailable() && !isAppRequesCalled) {
			if (lstAppRequestsData != null && FB.IsInitialized && FB.IsLoggedIn) {
				isAppRequesCalled = true;
				FB.API ("/me/apprequests", HttpMethod.GET, (IGraphResult fbResult) => {
					isAppRequesCalled = false;
					// Refreshes the send_life cooldown flags before the request list is parsed.
					UpdateRequest();
					if (fbResult.RawResult != null && !string.IsNullOrEmpty(fbResult.RawResult)) {
						var dict = Json.Deserialize (fbResult.RawResult) as Dictionary<string, object>;
						List<object> data = (List<object>)dict ["data"];
						foreach (Dictionary<string, object> jsonData in data) {
							Dictionary<string, object> jsonfromnode = (Dictionary<string, object>)jsonData ["from"];
							AppRequestsData requestData = new AppRequestsData (jsonData ["id"] as string, jsonfromnode ["id"] as string, jsonData ["data"] as string, jsonfromnode ["name"] as string, jsonData ["data"] as string, jsonData ["data"] as string);

							// Requests whose data contains "invite" are deleted on the server and
							// never listed. A new sender and data pair is added; if that pair is
							// already listed under another request id, the incoming request is
							// deleted from the server.
							if (!requestData.data.Contains ("invite")) {
								if (!lstAppRequestsData.Any (friendData => {
									return friendData.sender_uid == requestData.sender_uid && friendData.data == requestData.data;
								})) {
									lstAppRequestsData.Add (requestData);
								} else {
									if (lstAppRequestsData.Any (friendData => {
										return friendData.sender_uid == requestData.sender_uid && friendData.data == requestData.data && friendData.request_id != requestData.request_id;
									})) {
										DeleteAppRequests (requestData.request_id);
									} else if(!lstAppRequestsData.Any (friendData => {
										return friendData.sender_uid == requestData.sender_uid && friendData.data == requestData.data;
									})) {
										DeleteAppRequests (requestData.request_id);
									}
								}
							} else {
								DeleteAppRequests (requestData.request_id);
							}
						}
					}
						
					if (OnApprequestListReceived != null) {
						OnApprequestListReceived (lstAppRequestsData);
					}
				});
			}else {
				if (!FB.IsInitialized) {
					FB.Init(() => {FB.ActivateApp();});
				}

				if (OnApprequestListReceived != null) {
					OnApprequestListReceived (lstAppRequestsData);
				}
			}
		}else if (OnApprequestListReceived != null) {
			OnApprequestListReceived (lstAppRequestsData);
		}
	}

	/// <summary>
	/// Does nothing unless logged in. Resetting isFacebookLoginDone stops OnInitComplete from
	/// resuming the session on the next launch.
	/// </summary>
	public void Logout() {
		if (FB.IsLoggedIn) {
			FB.LogOut ();
			isUserFriendsPermission = false;
			this.ClearUserAllData ();
			PlayerPrefs.SetInt("isFacebookLoginDone",0);
			if (OnLogoutCompleted!= null)
				OnLogoutCompleted(true);
		}
	}

	/// <summary>
	/// The friends permission unlocks the playing friends, invitable friends and app request
	/// fetches; the email permission unlocks GetEmailAddress.
	/// </summary>
	public void GetOtherDataAfterVarification(){
		if (isUserFriendsPermission) {
            CurrentTimeStep ();
			GetPlayingFriendsList ();
			GetInvitableFriendsList ();
			GetAppRequestData ();
		}
		if (isEmailPermission) {
			GetEmailAddress ();
		}
	}

	public void ReAuthorized(){
		if (isInternetAvailable()) {
			if (FB.IsLoggedIn){
				// Asks again for the two optional permissions; ReAuthorized_Callback handles the
				// result.
				FB.LogInWithReadPermissions(new List<string>(){"user_friends", "email"}, ReAuthorized_Callback);
			}
		}
	}

	/// <summary>
	/// Uses the indexer, so permissions already in permissionList are overwritten without error; it
	/// runs the follow-up fetches whatever the login result was.
	/// </summary>
	public void ReAuthorized_Callback(ILoginResult result){
		IEnumerable<string> ListPermission = AccessToken.CurrentAccessToken.Permissions;
		foreach (string permission in ListPermission){
			permissionList[permission] = "granted";
			if (permission.Contains("user_friends")){
				isUserFriendsPermission = true;
			}
			if (permission.Contains("email")){
				isEmailPermission = true;
			}
		}
		GetOtherDataAfterVarification (); 
	}

	public void ShareMessage(string title, string message, string contentURL, string photoURL, Action<bool> completionHandler)
	{
		// The handler is stored in the static OnShareCompleted event and then invoked from the
		// share result.
		OnShareCompleted = completionHandler;
		if (FB.IsInitialized) {
			FB.FeedShare (string.Empty, new Uri (contentURL), title, message, string.Empty, new Uri (photoURL), string.Empty, delegate (IShareResult fbResult) {
				if (fbResult.RawResult != null) {
					JSONObject dict = JSONObject.Parse (fbResult.RawResult);
					// The share counts as failed when the JSON reply marks cancelled or error, or
					// when there is no raw result at all.
					if (dict.GetBoolean_Result ("cancelled") || dict.GetBoolean_Result ("error")) {
						OnShareCompleted (false);
					} else {
						OnShareCompleted (true);
					}
				} else {
					OnShareCompleted (false);
				}
			});
		} else {
			FB.Init(() => {FB.ActivateApp();});
			OnShareCompleted( false );
		}
	}

	public void DeleteAppRequests(string requestId){
		// Sends a Graph DELETE to the path made of the request id; the result is ignored.
		FB.API (requestId + string.Empty, HttpMethod.DELETE, (IGraphResult fbResult) => {
			return;
		});
	}

	/// <summary>
	/// to is a comma-separated id list, e.g. "11,22" becomes ["11", "22"]. data is sent as the
	/// request payload and also used as its type.
	/// </summary>
	public void SendAppRequest(string title, string msg, string data, string to, Action<bool,List<object>> completionHandler){
		appRequestsCallback = completionHandler;
		if (FB.IsInitialized && FB.IsLoggedIn) {
			string[] toArray = to.Split (new char[]{ ',' });
			string appRequestType = data;
			FB.AppRequest (msg, toArray, null, null, null, data, title, (IAppRequestResult fbResult) => {
				List<object> lstToIds = new List<object>();
				CurrentTimeStep();
				// A null RequestID is treated as failure, and the handler receives an empty id
				// list.
				if (fbResult.RequestID != null){
					foreach (string toID in fbResult.To){
						lstToIds.Add (toID);
						// Unless LifeSentFromMessage is set, each recipient who is a playing
						// friend has the stored node removed; for "send_life" a new node is stored
						// with the current timestamp and canSendLife is cleared, which starts the
						// cooldown.
						if (PlayerPrefs.GetInt("LifeSentFromMessage", 0) == 0) {
							int ChildIndex = -1;
							bool isCreate = false;
							ChildIndex = lstPlayingFriendsData.FindIndex (delegate(PlayingFriendsData d) { return d.id == toID; });
							if (ChildIndex != -1) {
								GameDataManager.Instance.Remove_FBAppRequestNode (MeId, toID, appRequestType);
								switch (appRequestType) {
								case "send_life":
									isCreate = true;
									lstPlayingFriendsData [ChildIndex].canSendLife = false;
									break;
								}
							}
							if (isCreate) {
								GameDataManager.Instance.Insert_FBAppRequestNode (MeId, toID, appRequestType, currentFbTimestamp.ToString ());
							}
						}
					}
					appRequestsCallback (true, lstToIds);
				}else {
					appRequestsCallback (false, lstToIds);
				}
				// The flag is reset after every result, so it only affects one send.
				PlayerPrefs.SetInt("LifeSentFromMessage", 0);
				
			});
		} else {
			List<object> lstToIds = new List<object>();
			if (!FB.IsInitialized){
				FB.Init(() => {FB.ActivateApp();});
			}
			appRequestsCallback (false, lstToIds);
		}
	}

	/// <summary>
	/// Starts the coroutine by string name, which also lets StopCoroutine address it by that name.
	/// </summary>
	void FetchImageFromUserId () {
		if (lstPlayingFriendsImage != null && lstPlayingFriendsImage.Count > 0)
			StartCoroutine ("fetchServerImageAtUrl");
	}

	/// <summary>
	/// Downloads queued pictures one at a time and skips failures. Afterwards it requeues every
	/// friend still without a picture and runs again only if this pass downloaded at least one. For
	/// example, with 5 queued and 3 failing, the 3 are retried; if all 3 fail again, the retries
	/// stop.
	/// </summary>
	public IEnumerator fetchServerImageAtUrl() {
		bool downloadedAny = false;
		for (int i = 0 ; i < lstPlayingFriendsImage.Count ; i++) {
			WWW www = new WWW(lstPlayingFriendsImage[i].userUrl);
			yield return www;
			if (!System.String.IsNullOrEmpty(www.error))
				continue;
			// Checks the count again because the queue may have been cleared, for example by
			// ClearUserAllData, while the download was pending.
			if (lstPlayingFriendsImage.Count > i) {
				int ChildIndex = lstPlayingFriendsData.FindIndex(delegate (PlayingFriendsData f) {return f.id == lstPlayingFriendsImage[i].uid;});
				if (ChildIndex > -1) {
					// A pivot of Vector2.one puts the sprite's pivot at its top-right corner.
					lstPlayingFriendsData [ChildIndex].sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), Vector2.one);
					lstPlayingFriendsData [ChildIndex].isImageDownloaded = true;
					downloadedAny = true;
					if (OnImageDownloadCompleted != null)
						OnImageDownloadCompleted (lstPlayingFriendsImage [i].uid);
				}
			}
		}
		lstPlayingFriendsImage.Clear ();
		List<PlayingFriendsData> result = lstPlayingFriendsData.FindAll(delegate (PlayingFriendsData f) {return !f.isImageDownloaded;});
		if (result.Count > 0 && downloadedAny) {
			foreach (PlayingFriendsData k in result) {
				string downloadURL = "https://graph.facebook.com/" + k.id + "/picture?type=small";
				lstPlayingFriendsImage.Add (new ImageUrlDownload (k.id, downloadURL));
			}
			FetchImageFromUserId ();
		}
	}

	/// <summary>
	/// Same download loop for invitable friends, but it makes a single pass with no retry and
	/// raises no per-image event.
	/// </summary>
	public IEnumerator fetchInviteImageAtUrl() {

		for (int i = 0 ; i < lstInvitableFriendsImage.Count ;i++) {
			WWW www = new WWW(lstInvitableFriendsImage[i].userUrl);
			yield return www;
			if (!System.String.IsNullOrEmpty(www.error))
				continue;
			int ChildIndex = lstInvitableFriendsData.FindIndex(delegate (InvitableFriendsData f) {return f.id == lstInvitableFriendsImage[i].uid;});
			if (ChildIndex > -1) {
				lstInvitableFriendsData [ChildIndex].sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), Vector2.one);
				lstInvitableFriendsData [ChildIndex].isImageDownloaded = true;
			}
			if (lstInvitableFriendsImage == null)
				break;
		}
		if (lstInvitableFriendsImage != null)
			lstInvitableFriendsImage.Clear ();
	}

	public void CurrentTimeStep() {
		currentFbTimestamp = DateTimeToUnixTimestamp (System.DateTime.Now);
	}

	public double DateTimeToUnixTimestamp(DateTime dateTime) {
		// new DateTime(1970, 1, 1) has unspecified kind, which ToLocalTime treats as UTC and
		// shifts to local time, so subtracting it from a local time gives seconds since the Unix
		// epoch.
		return (dateTime - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds;
	}

	/// <summary>
	/// For every friend other than the player, send_life becomes allowed once the stored timestamp
	/// plus hours lies in the past, and the stored node is then removed. For example, a life sent
	/// at 1000 allows the next one when now exceeds 87400.
	/// </summary>
	public void UpdateRequest () {
		CurrentTimeStep ();
		if (lstPlayingFriendsData != null) {
			for (int i = 0; i < lstPlayingFriendsData.Count; i++) {
				if (lstPlayingFriendsData [i].id != MeId) {
					double timeStamp = GameDataManager.Instance.Get_RequestTimeStamp (MeId, lstPlayingFriendsData [i].id, "send_life");
					if (currentFbTimestamp - (timeStamp + hours) > 0.0d) {
						GameDataManager.Instance.Remove_FBAppRequestNode (MeId, lstPlayingFriendsData [i].id, "send_life");
						lstPlayingFriendsData [i].canSendLife = true;
					} else {
						lstPlayingFriendsData [i].canSendLife = false;
					}
				}
			}
		}
	}

	public void SetFBPostImage (string ImgName, string friendId = "123") {
		StartCoroutine (CoroutineSetFBPostImage(ImgName, friendId));
	}

	/// <summary>
	/// Sends the image name and both ids as query parameters of a GET request; the response is not
	/// read.
	/// </summary>
	IEnumerator CoroutineSetFBPostImage (string ImgName, string friendId) {
		WWWForm form = new WWWForm();
		form.AddField("type", ImgName);
		form.AddField("fbid1", MeId);
		form.AddField("fbid2", friendId);
		WWW www = new WWW("http://203.0.113.10/serverdata/icecreamparadise/image-post.php?type=" + ImgName + "&fbid1=" + MeId + "&fbid2=" + friendId);
		yield return www;
	}

	/// <summary>
	/// Logs the event with a single parameter, and only for users whose type is Live.
	/// </summary>
	public void LogOtherEvents(string eventName, string eventParam, string eventValue, float valueToSum = 0f){
		if (IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live) {
			Dictionary<string, object> eventParams = new Dictionary<string, object>();
			eventParams.Add(eventParam, eventValue);
			FB.LogAppEvent(eventName, valueToSum, eventParams);
		}
	}

	/// <summary>
	/// Logs a purchase with its price and currency (default "USD"), and only for Live users.
	/// </summary>
	public void LogInAppEvents(float productPrice, Dictionary<string, object> dict, string currencyCode = "USD"){
        if(IpAddressManager.Instance.gameUserType == IpAddressManager.GameUser.Live)
		    FB.LogPurchase(productPrice,currencyCode,dict);
	}
}
