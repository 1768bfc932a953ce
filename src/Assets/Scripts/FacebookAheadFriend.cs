/*
 * A Unity screen component that shows the player next to a Facebook friend they have passed at the
 * current level, or alone when ahead of all friends, and offers to post that on Facebook.
 * SetAhedadFriendData fills both profile panels after a short delay. The share button checks
 * connectivity and login before building a post with a random banner. A successful share closes
 * the screen through StackManager. facebooksharestatus tracks share progress, and OnDisable reads
 * it when the screen goes away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
public class FacebookAheadFriend : MonoBehaviour
{

	bool isAheadAll;
	int LevelNo = 0;
	string FriendName = string.Empty;
	public GameObject beatingFriend;
	public GameObject beatedFriend;
	/// <summary>
	/// 0 means no share was attempted, 1 means ShareMessage was called, and 2 means the share
	/// callback reported success.
	/// </summary>
	int facebooksharestatus = 0;

	void OnEnable()
	{
	

	}
	void Start()
	{
		Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Ahead_Friend_Screen");

	}

	void OnDisable()
	{
		// Records only a share that was started but never confirmed; a confirmed one was already
		// recorded in OnShareCompleted with its extra arguments.
		if (facebooksharestatus == 1) {
			Singleton<DataBaseManager>.Instance.InsertSharingData ("FacebookAhead", "Facebook");
		}
	}

	public void SetAhedadFriendData(int _levelNo, bool _isAheadAll = false)
	{
		StartCoroutine(AhedadFriendWithDelay(_levelNo, _isAheadAll));
	}

	/// <summary>
	/// After a 0.1 second wait, LevelNo is taken from UserProfile.CurrentLevel.
	/// </summary>
	IEnumerator AhedadFriendWithDelay(int _levelNo, bool _isAheadAll){
		yield return new WaitForSeconds(0.1f);
		isAheadAll = _isAheadAll;
		LevelNo = UserProfile.CurrentLevel;		

		int index1 = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == Singleton<FacebookManager>.Instance.MeId);

		// If the player's own picture is not downloaded yet, a FacebookImageUpdator is attached
		// with MeId instead of setting the sprite.
		if(Singleton<FacebookManager>.Instance.lstPlayingFriendsData [index1].isImageDownloaded)
		{
			beatingFriend.transform.Find("Image-Profilepic").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData [index1].sprite;
		}else{
			
			beatingFriend.transform.Find("Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = Singleton<FacebookManager>.Instance.MeId;
		}


		// Only the first word of the name is shown, so "Ann Lee" becomes "Ann".
		string name = Singleton<FacebookManager>.Instance.MeName.Split(' ')[0];
		beatingFriend.transform.Find("Text-Name").GetComponent<Text>().text = name;

		if (!isAheadAll)
		{
			// Only the first friend, other than the player, whose LastUnlockedLevel equals LevelNo
			// is shown, because the loop breaks after one. With no match, beatedFriend keeps its
			// old content and FriendName stays empty.
			List<PlayingFriendsData> friendsList = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindAll(data => data.LastUnlockedLevel == LevelNo && data.id != Singleton<FacebookManager>.Instance.MeId);
			foreach (PlayingFriendsData playingFriends in friendsList)
			{
				FriendName = playingFriends.name.Split(' ')[0];
				name = FriendName;
				if (playingFriends.isImageDownloaded) {
					beatedFriend.transform.Find ("Image-Profilepic").GetComponent<Image> ().sprite = playingFriends.sprite;
				} else {
					
					beatedFriend.transform.Find ("Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator> ().Fb_Id = playingFriends.id;
				}				
				beatedFriend.transform.Find("Text-Name").GetComponent<Text>().text = name;

				break;
			}
		}
		
	}

 	public void OnShareButtonPressed(Button clickedButton){
				if(InputController.canInput){
					Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
					Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.green_button_type_2);

					// The share logic runs 0.4 seconds later, while input stays disabled for 0.5
					// seconds.
					Invoke("ShareButtonClickCalled",0.4f);

						}
	}

	void ShareButtonClickCalled(){
		// When offline, the connection screen opens with isConnectionCalled set to false. When the
		// user is logged out, it opens without that change.
		if(!UserProfile.instance.isInternetAvailable()){
					GameObject closeObject = Singleton<StackManager>.Instance.SpawnUIScreen ("Facebook-Connection");
					closeObject.GetComponent<LoginToFacebook> ().isConnectionCalled = false;

				} else if(Singleton<FacebookManager>.Instance.isUserLoggedIn()){
					ShareDialogCalled ();

				} else{
					Singleton<StackManager>.Instance.SpawnUIScreen ("Facebook-Connection");
					
				}
			
	}

	/// <summary>
	/// After a login attempt, ShareDialogCalled runs 0.5 seconds later; it checks the login again.
	/// </summary>
	void OnLoginCompleted(bool isSuccess){
		Invoke ("ShareDialogCalled", 0.5f);
	}

	void ShareDialogCalled(){
		if(Singleton<FacebookManager>.Instance.isUserLoggedIn()){

			string caption = string.Empty;
			string message = string.Empty;
			string imageurl = string.Empty;
			List<int> lstBannerNo = new List<int>() 
						{1,3,4,5,6,8,9,11,14
							};
			// The integer Random.Range excludes the maximum, so the index is 0 to 8. For example,
			// an index of 3 picks banner 5.
			int _randno = UnityEngine.Random.Range(0, lstBannerNo.Count);
			if (isAheadAll) {
				message = "Passed level " + LevelNo + " and got ahead of all friends.";
				caption = "Yeah! I got ahead of all friends";
				imageurl = Singleton<FacebookManager>.Instance.FBBanner_Path + "level_completed_banner_"+ lstBannerNo[_randno] +".jpg";
			}else{
				message = "Passed level " + LevelNo + " and got ahead of you.";
				caption = "Yeah! I got ahead of " + FriendName;
				imageurl = Singleton<FacebookManager>.Instance.FBBanner_Path + "level_completed_banner_"+ lstBannerNo[_randno] +".jpg";
			}
			StartLoadingIndicator();
			// The status is set before ShareMessage, so closing the screen before the callback
			// still records the attempt in OnDisable.
			facebooksharestatus = 1;
			Singleton<FacebookManager>.Instance.ShareMessage(caption, message, Singleton<FacebookManager>.Instance.FBStoreLink, imageurl, OnShareCompleted);

		}

	}

	void OnShareCompleted(bool isDone){
		StopLoadingIndicator ();
		// On failure, the indicator stops but the screen stays open with the status still at 1.
		if (isDone) {
			facebooksharestatus = 2;
			Singleton<DataBaseManager>.Instance.InsertSharingData ("FacebookAhead", "Facebook", false, true);
			OnClose ();
		}

	}

	void StartLoadingIndicator()
	{
		Singleton<DataBaseManager>.Instance.EnableCommonSync(true, UserProfile.DefaultThresoldTime);

	}

	void StopLoadingIndicator()
	{
		Singleton<DataBaseManager>.Instance.DisableCommonSync(false);

	}

	public void OnCloseButtonPressed(Transform clickedButton){
		if(InputController.canInput){
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton,ButtonTypes.close_button);
			OnClose ();
		}
	}

	void OnClose(){
		Singleton<StackManager>.Instance.OnBackButtonPressed(true);
	}
}
