/*
 * Runs the settings screen. While enabled it listens to locale, Facebook, game-services and
 * account-login events and uses them to refresh the language flags, the Facebook, account and
 * Google buttons, the player id, the version text and the notification checkmark. Button handlers
 * lock input for 0.5 s, play a tap sound and usually act after a delayed Invoke, often closing the
 * parent RightSide_Panel before spawning another screen through StackManager. Online actions check
 * internet availability first and show a shared error message when it is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class SettingsScreen : MonoBehaviour {
	

	public Image languageFlag;
	public Image language_Flag;
	
	public Transform BtnFacebookConnect;
	
	public Transform BtnGoogleLogin;
	public Text txt_GoogleLogin;
	
	public Text txt_email;
	public Text txt_appverstion;
	public Text txt_playerid;
	
	public Transform BtnRVConnect;
	public GameObject notificationContainer;
	
	public GameObject BtnSupport;
	
	/// <summary>
	/// Each subscription here has a matching removal in OnDisable; keep them paired so a disabled
	/// screen stops receiving these events.
	/// </summary>
	void OnEnable () {
		
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		
		FacebookManager.OnLoginCompleted += OnLoginCompleted;
		FacebookManager.OnLogoutCompleted += OnLogoutCompleted;

		GameServices.AuthenticationResult += OnGoogleLoginStatusChanged;
		GameServices.onSignOut += OnGoogleSignOut;
		
		DataBaseManager.OnRVLoginResponse += OnRVLoginResponse;
		
		SetLanguageFlag();

		txt_appverstion.text =  "V " + UserProfile.instance.AppVersion;

		Invoke("UpdateFacebookButton", 0.1f);

		// The player id is built from the piece between the first and second colon, split on
		// hyphens, showing only the last two pieces; for device:ab12-cd34-ef56 that gives
		// cd34-ef56. Ids shorter than 15 characters or without a colon leave the text unchanged.
		if(UserProfile.uniqueId != string.Empty && UserProfile.uniqueId!=string.Empty && UserProfile.uniqueId.Length>=15)
		{
			string[] strSpl = UserProfile.uniqueId.Split(new char[]{':'});
			if(strSpl.Length>1)
			{
				strSpl = strSpl[1].Split(new char[]{'-'});
				// Only the EN locale prefixes the localized txtUserId label; other locales show
				// the bare id.
				if(Singleton<LocaleManager>.Instance.currentLocale.languageLocale!="EN")
				{
					txt_playerid.text =  strSpl[strSpl.Length-2]+"-"+strSpl[strSpl.Length-1];
				}
				else
				{
					txt_playerid.text =  Singleton<LocaleManager>.Instance.GetTextFromID("txtUserId")+": "+strSpl[strSpl.Length-2]+"-"+strSpl[strSpl.Length-1];
				}
			}
		}

		// The support button is hidden first and shown only when Constants.isAgeAbove13 is true.
		BtnSupport.SetActive(false);
		if(Constants.isAgeAbove13)
			BtnSupport.SetActive(true);


		BtnGoogleLogin.gameObject.SetActive(false);			
		// notificationsEnabled defaults to 1, so notifications count as on until the player turns
		// them off.
		if(UnityEngine.PlayerPrefs.GetInt("notificationsEnabled",1) == 1)
		{
			notificationContainer.transform.Find("Image-icon-1/img-checkmark").gameObject.SetActive(true);
		}else
		{
			notificationContainer.transform.Find("Image-icon-1/img-checkmark").gameObject.SetActive(false);
		}

		Invoke("UpdateRVButton", 0.1f);
	}
	
	void OnDisable(){
		
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
		
		FacebookManager.OnLoginCompleted -= OnLoginCompleted;
		FacebookManager.OnLogoutCompleted -= OnLogoutCompleted;
		
		GameServices.AuthenticationResult -= OnGoogleLoginStatusChanged;
		GameServices.onSignOut -= OnGoogleSignOut;
		
		DataBaseManager.OnRVLoginResponse -= OnRVLoginResponse;
	}
	
	/// <summary>
	/// Any login response, whatever its content, triggers a refresh of the account button.
	/// </summary>
	private void OnRVLoginResponse(DataBaseManager.UserCustomLoginResponse loginResponse)
	{
		UpdateRVButton();
	}
	
	/// <summary>
	/// Facebook login and logout both lock input and refresh the Facebook button 0.5 s later.
	/// </summary>
	void OnLoginCompleted(bool isSuccess) {
		
		//disable input for short time
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		
		Invoke("UpdateFacebookButton", 0.5f);
		
	}

	private void DisableSidePanel()
	{
		transform.parent.GetComponent<RightSide_Panel>().onClosePresses(true);
	}

	
	void OnLogoutCompleted(bool isSuccess) {

		//disable input for short time
		Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		
		Invoke("UpdateFacebookButton", 0.5f);
		
	}
	
	void OnLocaleChanged(Locale locale){
		languageFlag.sprite = locale.languageFlag;
		language_Flag.sprite = locale.languageFlag;
	}
	
	void SetLanguageFlag(){
		
		int availbleLocales = 0;
		
		// Counts the locales flagged isAvailable; with fewer than two, both flag buttons are
		// hidden by deactivating the parents of the flag images.
		foreach(Locale l in Singleton<LocaleManager>.Instance.locales)
		{
			if(l.isAvailable)
				availbleLocales++;
		}
		
		//hide language button if more then 1 locale are not avalible
		if(availbleLocales >= 2)
		{
			Locale tLocale = Singleton<LocaleManager>.Instance.GetCurrentLocale();
			languageFlag.sprite = tLocale.languageFlag;
			language_Flag.sprite = tLocale.languageFlag;
		}
		else{
			languageFlag.transform.parent.gameObject.SetActive(false);
			language_Flag.transform.parent.gameObject.SetActive(false);
		}
	}
	
	public void OnExitButtonPressed(Transform clickedButton){
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			
			Invoke("ExitEpisode",0.35f);
		}
	}
	
	/// <summary>
	/// Leaving the episode is delegated to the parent RightSide_Panel.
	/// </summary>
	void ExitEpisode(){
		
		transform.parent.GetComponent<RightSide_Panel>().onExitEpisode();
	}


	public void OnNotificationPressed(Transform clickedButton){
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			
			// Flips the stored flag and its checkmark together, then saves PlayerPrefs so the
			// choice is written out at once.
			if(UnityEngine.PlayerPrefs.GetInt("notificationsEnabled",1) == 1)
			{
				clickedButton.Find("Image-icon-1/img-checkmark").gameObject.SetActive(false);
				UnityEngine.PlayerPrefs.SetInt("notificationsEnabled",0);
			}else
			{
				clickedButton.Find("Image-icon-1/img-checkmark").gameObject.SetActive(true);
				UnityEngine.PlayerPrefs.SetInt("notificationsEnabled",1);
			}
			UnityEngine.PlayerPrefs.Save();
			
		}
	}
	
	public void OnRVButtonPressed(Transform clickedButton){
		
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			
			Invoke("OnRVLoginClick",0.5f);
		}
	}
	
	/// <summary>
	/// The parent panel is closed first. Without internet, input is re-enabled and an error is
	/// shown. Otherwise a UserEmailId other than NA counts as signed in and opens the logout
	/// screen, and NA opens the login screen.
	/// </summary>
	private void OnRVLoginClick()
	{
		transform.parent.GetComponent<RightSide_Panel>().Close_Restart();
		if(!UserProfile.instance.isInternetAvailable())
		{
			Singleton<InputController>.Instance.EnableInput();
			Singleton<StackManager>.Instance.ShowMessage("txt_error","msg_internet",false);
		}
		else
		if(UserProfile.UserEmailId != "NA")
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("RVLogoutScreen",false);
		}
		else
		{
			Singleton<StackManager>.Instance.SpawnUIScreen("RVLoginScreen",false);
		}
	}
	
	private void UpdateRVButton()
	{
		// The account section is handled only when there is neither a current Facebook session nor
		// a stored successful Facebook login. Inside it, a real email with internet shows the
		// logout panel and the email; otherwise it shows the login panel with empty email text.
		if(!Singleton<FacebookManager>.Instance.isUserLoggedIn() && UnityEngine.PlayerPrefs.GetInt("isFacebookLoginSucessfully",0)==0){
			if(BtnRVConnect!=null)
			{
				if(UserProfile.UserEmailId != "NA" && UserProfile.instance.isInternetAvailable())
				{
					BtnRVConnect.Find("Login-Panel").gameObject.SetActive(false);
					BtnRVConnect.Find("Logout-Panel").gameObject.SetActive(true);
					
					txt_email.text =  UserProfile.UserEmailId;
				}
				else
				{
					BtnRVConnect.Find("Login-Panel").gameObject.SetActive(true);
					BtnRVConnect.Find("Logout-Panel").gameObject.SetActive(false);
					txt_email.text = string.Empty;
				}
			}
			BtnRVConnect.gameObject.SetActive(true);
			
		}
		else{
			BtnRVConnect.gameObject.SetActive(false);
		}
		BtnRVConnect.gameObject.SetActive(false);
	}
	
	private void UpdateFacebookButton()
	{
		// Label and order follow the Facebook session only while online. Logged in shows the
		// logout text, hides the reward panel and moves the button last; logged out shows the
		// login text and moves it first.
		if(BtnFacebookConnect!=null && UserProfile.instance.isInternetAvailable() )
		{
			if(Singleton<FacebookManager>.Instance.isUserLoggedIn())
			{
				BtnFacebookConnect.Find("Text-title").GetComponent<Text>().setTextWithID("txt_logout");
				BtnFacebookConnect.Find("Reward-Panel").gameObject.SetActive(false);
				BtnFacebookConnect.SetAsLastSibling();
				
			}
			else
			{
				BtnFacebookConnect.Find("Text-title").GetComponent<Text>().setTextWithID("txt_fb_login");
				BtnFacebookConnect.SetAsFirstSibling();
			}
		}
		
		// A stored successful Facebook login hides the reward panel even when offline.
		if(UnityEngine.PlayerPrefs.GetInt("isFacebookLoginSucessfully",0)==1)
		{
			BtnFacebookConnect.Find("Reward-Panel").gameObject.SetActive(false);
		}
		// Final visibility comes from Constants.isFacebookAvaiable alone.
		if(!Constants.isFacebookAvaiable){
			BtnFacebookConnect.gameObject.SetActive(false);
		}else{
			BtnFacebookConnect.gameObject.SetActive(true);
		}
	}

	
	
	public void OnSupportButtonPressed(){
		
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			Invoke("SupportClick",0.4f);
		}
	}
	
	void SupportClick () {

		transform.parent.GetComponent<RightSide_Panel>().Close_Restart();
		Singleton<StackManager>.Instance.SpawnUIScreen("SupportScreen",false,0.4f);

	}
	public void OnCloseButtonPressed(Transform clickedButton){
		if(InputController.canInput)
		{
			Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.close_button,true);
			transform.parent.GetComponent<RightSide_Panel>().onClosePresses(false);
		}
	}
	
	void OnClose(){
		transform.parent.GetComponent<RightSide_Panel>().onClosePresses(false);
	}
	
	public void OnSelectLanguageButtonPressed(){
		
		if(InputController.canInput){
			
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			
			// The WindowTransition, if present, is set to skip its despawn animation and use a
			// zero despawn delay before the side panel is closed.
			if(GetComponent<WindowTransition>()!=null)
			{
				GetComponent<WindowTransition>().doAnimateOnDespawn = false;
				GetComponent<WindowTransition>().DespawnDelay = 0f;
			}
			
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			
			transform.parent.GetComponent<RightSide_Panel>().Close_Restart();
			
			Singleton<StackManager>.Instance.SpawnUIScreen("SelectLanguage",false,1f);
		}
		
	}
	public void OnFacebookConnectButtonPressed(){
		
		if(InputController.canInput){
			
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();

			
			// Offline, the connection screen is spawned with isConnectionCalled cleared. Online, a
			// logged-in user is logged out directly, and otherwise the same screen is spawned
			// without touching that flag.
			if(!UserProfile.instance.isInternetAvailable())
			{
				GameObject fcScreen = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection",false,0.5f);
				fcScreen.GetComponent<LoginToFacebook>().isConnectionCalled = false;
			}
			else if(Singleton<FacebookManager>.Instance.isUserLoggedIn()){
				Singleton<FacebookManager>.Instance.Logout();
			}
			else{
				Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection",false,0.5f)	;			
				
			}
			
			
		}
		
	}
	
	public void OnGoogleButtonPressed(){
		
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		}
	}
	
	public void OnRestorePurchasesButtonPressed(){
		
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		}
	}
	
	public void OnFAQButtonPressed(){
		
		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
		}
		
	}
	
	
	
	public void OnAchievementClick(Transform clickedButton){

		if(InputController.canInput){
			//disable input for short time
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			// The tap effect plays only when sound is enabled; the delayed action runs either way.
			if(AudioManager.isSoundEnabled)
			{
				
				Singleton<UIAudioController>.Instance.OnButtonTap (clickedButton, ButtonTypes.Circlebutton_orange,true);
			}
			Invoke("AchievementClick",0.4f);
		}
	
	}
	
	/// <summary>
	/// With internet, a signed-in user gets the achievements screen and anyone else gets
	/// authentication started instead; without internet an error message is shown.
	/// </summary>
	private void AchievementClick(){
		
		
		if(UserProfile.instance.isInternetAvailable())
		{
			if(Singleton<GameServices>.Instance.IsuserSignedIn())
			Singleton<GameServices>.Instance.ShowAchievementsScreen();
			else
			Singleton<GameServices>.Instance.AuthenticateGameServices();
		}
		else
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_error","msg_internet",false);
		}
	}
	
	public void onGoogleLoginClick(Transform clickedButton)
	{
		if(InputController.canInput){
			//disable input for short time
	
			Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
			Singleton<UIAudioController>.Instance.PlayButtonTapSound();
			
			Invoke("GoogleLoginClick",0.4f);
		}
	}
	
	private void GoogleLoginClick()
	{
		if(UserProfile.instance.isInternetAvailable())
		{
			// Signing out updates the label at once through OnGoogleSignOut; signing in updates it
			// later, when AuthenticationResult fires OnGoogleLoginStatusChanged.
			if(Singleton<GameServices>.Instance.IsuserSignedIn())
			{
				Singleton<GameServices>.Instance.LogOutFromGameServices();
				OnGoogleSignOut(true);
				
			}
			else
			{
				Singleton<GameServices>.Instance.AuthenticateGameServices();
				
			}				
		}
		else
		{
			Singleton<StackManager>.Instance.ShowMessage("txt_error","msg_internet",false);
		}
	}
	
	void OnGoogleLoginStatusChanged(bool isLoggedIn){
		
		if(txt_GoogleLogin!=null)
		{
			txt_GoogleLogin.setTextWithID(isLoggedIn? "txt_logout":"txt_login");
			// When isGoogleLoginRewarded is 1, the reward panel on the Google button is hidden.
			if(UnityEngine.PlayerPrefs.GetInt("isGoogleLoginRewarded",0) == 1)
			{
				BtnGoogleLogin.Find("Reward-Panel").gameObject.SetActive(false);
			}
			
		}
	}
	
	/// <summary>
	/// Whatever the flag, the label reverts to the login text.
	/// </summary>
	private void OnGoogleSignOut(bool isSignedIn = true){
		if(txt_GoogleLogin!=null)
		{
			txt_GoogleLogin.setTextWithID("txt_login");
		}
	}
	

}
