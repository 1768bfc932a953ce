#region TWManager
#region Using Directives

using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using LannoLin.JSON;

#endregion
/// <summary>
/// Subscribes to static Twitter events on construction. Each instance stays subscribed until
/// UnregisterDelegates is called, and extra instances receive every event too.
/// </summary>
public class TWManager
{
		#region declaration
		public string TWUserName = string.Empty;
		#endregion
		#region delegates
		Action<bool> loginCallbackInstance;
		Action<bool> postDialogHandlerInstance;
		Action<bool> postRequestHandlerInstance;
		Action<bool> followeUsStatusCallback;
		Action<bool> makeFollowUsCallback;
		#endregion

		//init
		public TWManager ()
		{
				RegisterDelegates ();
		}

		/// <summary>
		/// regiter notofication for TW
		/// </summary>
		void RegisterDelegates ()
		{
				TwitterManager.loginSucceededEvent += loginSucceeded;
				TwitterManager.loginFailedEvent += loginFailed;
				TwitterManager.requestDidFinishEvent += requestDidFinishEvent;
				TwitterManager.requestDidFailEvent += requestDidFailEvent;
				TwitterManager.tweetSheetCompletedEvent += tweetSheetCompletedEvent;
		}

		/// <summary>
		/// unregiseter the notification
		/// </summary>
		public void UnregisterDelegates ()
		{
				// Remove all the event handlers
				TwitterManager.loginSucceededEvent -= loginSucceeded;
				TwitterManager.loginFailedEvent -= loginFailed;
				TwitterManager.requestDidFinishEvent -= requestDidFinishEvent;
				TwitterManager.requestDidFailEvent -= requestDidFailEvent;
				TwitterManager.tweetSheetCompletedEvent -= tweetSheetCompletedEvent;
		}

		#region TW API region
		/// <summary>
		/// Inits the /config TW app
		/// </summary>
		public void Init ()
		{
				TwitterCombo.init ("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		}

		/// <summary>
		/// Login with your application.
		/// </summary>
		public void Login (Action<bool> isLoggedIn)
		{
				// A null callback keeps the previously stored one.
				if (isLoggedIn != null) {
						loginCallbackInstance = isLoggedIn;
				}
				// When already logged in, success is reported synchronously with no dialog.
				// Otherwise the result comes through loginSucceeded or loginFailed.
				if (TwitterCombo.isLoggedIn ()) {
						TWUserName = TwitterCombo.loggedInUsername ();
						LogMsg ("Successfully logged in to Twitter: " + TWUserName);
						if (loginCallbackInstance != null) {
								loginCallbackInstance (true);
						}

				} else {
						TwitterCombo.showLoginDialog ();
				}
		}

		/// <summary>
		/// Logout TW
		/// </summary>
		public void Logout ()
		{
				TwitterCombo.logout ();
		}

		/// <summary>
		/// Check the users is already signed in or not
		/// </summary>
		public bool isUserLoggin ()
		{
				return	TwitterCombo.isLoggedIn ();
		}

		/// <summary>
		/// Posts some text to TW
		/// </summary>
		/// <param name="Messages">Messages to post on wall.</param>
		/// <param name="completionHandler">Callbacks.</param>
		public void PostDialog (string Messages = "", Action<bool> completionHandler =null)
		{
				// Only one pending callback per kind is kept. A second call replaces the first,
				// which then never fires.
				postDialogHandlerInstance = completionHandler;
				LogMsg ("requestDidFinishEvent ::::  " + Messages);
				TwitterCombo.postStatusUpdate (Messages);   
		}

		/// <summary>
		/// Posts image to TW.
		/// </summary>
		/// <param name="Messages">Messages to post on wall.</param>
		/// <param name="imgPath">Image path which is to be shared.</param>
		/// <param name="completionHandler">callback.</param>
		public void PostDialog (string Messages, string imgPath, Action<bool> completionHandler)
		{
				postDialogHandlerInstance = completionHandler;
				TwitterCombo.postStatusUpdate (Messages, imgPath);   
		}

		/// <summary>
		/// Post a reqest with different methodType, query and dictionary
		/// </summary>
		/// <param name="MethodType">Method type.</param>
		/// <param name="Query">Query.</param>
		/// <param name="dict">Key Value pair.</param>
		/// <param name="completionHandler">Callbacks.</param>
		public void PostRequest (string MethodType, string Query, Dictionary<string,string> dict, Action<bool>completionHandler)
		{
				postRequestHandlerInstance = completionHandler;
				TwitterCombo.performRequest (MethodType, Query, dict);
		}

		/// <summary>
		/// Checks the follow us staus.
		/// </summary>
		/// <param name="completionHandler">callbacks.</param>
		public void FollowUsStatus (Action<bool> completionHandler)
		{
				var parameters = new Dictionary<string, string> ();
				parameters.Add ("screen_name", "LannoLin");
				followeUsStatusCallback = completionHandler;
				TwitterCombo.performRequest ("GET", "1.1/friendships/lookup.json", parameters);
		}

		/// <summary>
		/// Following the LannoLin page.
		/// </summary>
		/// <param name="completionHandler">callback.</param>
		public void MakeFollowUs (Action<bool> completionHandler)
		{
				var parameters = new Dictionary<string, string> ();
				parameters.Add ("follow", "true");
				parameters.Add ("screen_name", "LannoLin");
				makeFollowUsCallback = completionHandler;
				TwitterCombo.performRequest ("POST", "1.1/friendships/create.json", parameters);
		}
		#endregion
		#region TW CALLBACKS
		/// <summary>
		/// login successfull
		/// </summary>
		/// <param name="username">Username.</param>
		void loginSucceeded (string username)
		{
				// Without a stored login callback the event is ignored and TWUserName is not
				// updated.
				if (loginCallbackInstance != null) {
						LogMsg ("Successfully logged in to Twitter: " + username);
						TWUserName = username.ToString ();
						loginCallbackInstance (true);
				}

		}

		/// <summary>
		/// Loins the failed.
		/// </summary>
		/// <param name="error">Error.</param>
		void loginFailed (string error)
		{
				if (loginCallbackInstance != null) {
						LogMsg ("Twitter login failed: " + error);
						loginCallbackInstance (false);
				}
		}

		/// <summary>
		/// Requests the did fail event.
		/// </summary>
		/// <param name="error">Error.</param>
		void requestDidFailEvent (string error)
		{
				LogMsg ("requestDidFailEvent: " + error);
				// Request events do not say which request they belong to. The first pending
				// callback in this order gets the result, so overlapping requests can be completed
				// out of turn.
				if (postDialogHandlerInstance != null) {
						postDialogHandlerInstance (false);
						postDialogHandlerInstance = null;
				} else if (postRequestHandlerInstance != null) {
						postRequestHandlerInstance (false);
						postRequestHandlerInstance = null;
				} else if (followeUsStatusCallback != null) {
						followeUsStatusCallback (false);
						followeUsStatusCallback = null;
				} else if (makeFollowUsCallback != null) {
						makeFollowUsCallback (false);
						makeFollowUsCallback = null;
				}
		}

		/// <summary>
		/// Requests the did finish event.
		/// </summary>
		/// <param name="result">Result.</param>
		void requestDidFinishEvent (object result)
		{
				LogMsg ("requestDidFinishEvent :::: 152152 ");

				if (result != null) {
						Utils.logObject (result);
						if (postDialogHandlerInstance != null) {
								postDialogHandlerInstance (true);
								postDialogHandlerInstance = null;
						} else if (postRequestHandlerInstance != null) {
								postRequestHandlerInstance (true);	
								postRequestHandlerInstance = null;
						} else if (followeUsStatusCallback != null) {
								LogMsg (result.ToString ());
								// The follow-status callback is cleared inside JsonResult, not
								// here.
								JsonResult (result);
						} else if (makeFollowUsCallback != null) {
								makeFollowUsCallback (true);
								makeFollowUsCallback = null;
						}
				} else {
						if (postDialogHandlerInstance != null) {
								postDialogHandlerInstance (false);
								postDialogHandlerInstance = null;
						} else if (postRequestHandlerInstance != null) {
								postRequestHandlerInstance (false);	
								postRequestHandlerInstance = null;
						} else if (followeUsStatusCallback != null) {
								followeUsStatusCallback (false);
								followeUsStatusCallback = null;
						} else if (makeFollowUsCallback != null) {
								makeFollowUsCallback (false);
								makeFollowUsCallback = null;
						}
				}


		}
		/// <summary>
		/// Notification calls when TwitterCombo.showTweetSheet() is called
		/// </summary>
		/// <param name="didSucceed">cancled or success.</param>
		void tweetSheetCompletedEvent (bool didSucceed)
		{
				LogMsg ("tweetSheetCompletedEvent didSucceed: " + didSucceed);
		}

		/// <summary>
		/// Follows the user result.
		/// </summary>
		/// <param name="result">Result.</param>
		void JsonResult (object result)
		{
				string jsonResult = Json.jsonEncode (result);
				JSONArray arrayJson = JSONArray.Parse (jsonResult);
				JSONObject jsonObject = JSONObject.Parse (arrayJson [0].ToString ());
				string connectionResult = jsonObject.GetValue ("connections").ToString ();
				LogMsg (connectionResult.ToString ());
				// Takes the first element's "connections" value and reads the text between its
				// first pair of quotes. ["following"] gives true. A value with no quote throws
				// here and leaves the callback uncleared.
				if ((connectionResult.Split ('"')) [1] == "following") {
						followeUsStatusCallback (true);
				} else {
						followeUsStatusCallback (false);
				}
				followeUsStatusCallback = null;
		}
		#endregion

		/// <summary>
		/// Messages are discarded, so every LogMsg call has no effect.
		/// </summary>
		public void LogMsg (string msg)
		{

		}

}
#endregion
