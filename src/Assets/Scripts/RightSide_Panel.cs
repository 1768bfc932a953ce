/*
 * Drives a right-hand side panel with three tabs (settings, map, inbox). A tab click spawns that
 * tab's screen through StackManager, parents it under this panel and plays a DOTween slide chosen
 * by id. Closing plays the reverse slide and destroys the spawned content, mostly after a short
 * delay. The open or closed state lives in GameUIController.Instance.isSidePanelOpen, and
 * currentPanel records which tab is showing. Clicking a different tab while one is open tears the
 * current one down and, after a short wait, restarts managePanel for the new tab.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin;
using LannoLin.Controllers;

public class RightSide_Panel : MonoBehaviour {
	[HideInInspector]
	public Transform SettingContent; // to store the content of the prefabs instantiated 
	[HideInInspector]
	public Transform MapContent;
	[HideInInspector]
	public Transform MessageContent;

	public Image SettingsButton;
	public Image MapButton;
	public Image InboxButton;
	[HideInInspector]
	public int currentPanel;
	public Sprite sprite_enable;
	public Sprite sprite_disable;
	public GameObject go_Background;
	public GameObject FBBadge;
	public Sprite small_bg;
	/// <summary>
	/// Holds the episode id from onChangeMap until MapChange reads it after its delay.
	/// </summary>
	private int MapNumber=1;
	void Start(){
		// For users not above 13 the panel background is swapped and shrunk, and the inbox button
		// is hidden; the child is looked up by the name "right-side-panel", so renaming it breaks
		// this.
		if(!Constants.isAgeAbove13){
			Image background = this.transform.Find("right-side-panel").GetComponent<Image>();
			background.sprite = small_bg;
			background.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(130,210);
			this.transform.Find("right-side-panel").GetComponent<VerticalLayoutGroup>().spacing = 10;
			InboxButton.gameObject.SetActive(false);
		}
	}
	void OnEnable(){
		// The dimming background is hidden whenever the panel is enabled or disabled, so it only
		// shows once managePanel opens a tab.
		this.go_Background.SetActive(false);
	}
	void OnDisable(){
		this.go_Background.SetActive(false);
	}
	void DisableSettingsContent()
	{
		SettingsButton.sprite = sprite_disable;
		MapButton.sprite = sprite_disable;
		InboxButton.sprite = sprite_disable;
		SettingContent.gameObject.SetActive(false); // Hide the settings screen

	}
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape only acts when input is allowed, the panel is open and the top of the screen
			// stack is one of the side-panel screens; passing the current tab's name closes it,
			// because managePanel flips the open flag before choosing what to do.
			if(InputController.canInput && GameUIController.Instance.isSidePanelOpen && isSidePenalScreen(StackManager.Instance.PeekScreen().name)){
				SetPanelActive(CurrentPanelName(currentPanel));
				return;
			}
		}
	}

	private bool isSidePenalScreen(string name){
		// Compares against the same screen names that managePanel passes to SpawnUIScreen.
		if(name.Equals("settings-screen-content") || name.Equals("Map-screen-content") || name.Equals("Facebook-Inbox")){
			return true;
		}
		return false;
	}
		
	int CurrentPanel(string ClickedButton)
	{
		if (ClickedButton.Equals("map")) 
		{
			return 2;
		}
		else if (ClickedButton.Equals("inbox")) 
		{
			return 3;
		}
		else if (ClickedButton.Equals("settings")) 
		{
			return 1;
		} 
		else
		{
			return 0;
		}
	}

	string CurrentPanelName(int Clickid)
	{
		if (Clickid==1) 
			return "settings";
		else if (Clickid==2) 
			return "map";
		else if (Clickid==3) 
			return "inbox";
		return string.Empty;
	}

	public void UpdateBadge(int Number){
		// Zero hides the badge; any other number, negatives included, shows it with that number as
		// text.
		if(Number==0){
			this.FBBadge.SetActive(false);
		}else{
			this.FBBadge.SetActive(true);
			this.FBBadge.transform.Find("txt-badge").GetComponent<Text>().text=Number.ToString();
		}
	}
	IEnumerator managePanel(string clickedButton)  // Call when side panel is clicked
	{
		// Flipping first means the same call opens a closed panel and closes an open one; the
		// button name only decides which content appears or which close path runs.
		GameUIController.Instance.isSidePanelOpen = !GameUIController.Instance.isSidePanelOpen; 

		if (GameUIController.Instance.isSidePanelOpen)  // if the side panel for map is open
		{
			
			switch (clickedButton) 
			{
			case "map":
				MapButton.sprite = sprite_enable;
				currentPanel = 2; 
				// The spawned screen is reparented under this panel, placed at sibling index 1 and
				// given a fixed anchored position, zero local z, fixed size and unit scale, so it
				// sits inside the panel wherever the stack spawned it.
				MapContent = StackManager.Instance.SpawnUIScreen("Map-screen-content",false,0,true).transform;
				MapContent.transform.SetParent(this.transform); // set the Content of map to be child of right panel
				MapContent.gameObject.SetActive (true);  // enable map content
				MapContent.transform.SetSiblingIndex(1);
				MapContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(100f, 140f);
				MapContent.localPosition = new Vector3(MapContent.localPosition.x, MapContent.localPosition.y, 0f);
				MapContent.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 800f);
				MapContent.localScale = Vector3.one;
				UIAudioController.Instance.OnButtonTap(MapButton.transform, ButtonTypes.None);
				FlurryController.Instance.LogFlurryScreen("Map_Progress");
				break;
			case "inbox":
				InboxButton.sprite = sprite_enable;
				currentPanel = 3; 
				MessageContent = StackManager.Instance.SpawnUIScreen("Facebook-Inbox",false,0,true).transform;
				MessageContent.transform.SetParent(this.transform); // set the Content of map to be child of right panel
				MessageContent.transform.SetSiblingIndex(1);
				MessageContent.gameObject.SetActive (true);  // enable map content
				MessageContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(100f, 140f);
				MessageContent.localPosition = new Vector3(MessageContent.localPosition.x, MessageContent.localPosition.y, 0f);
				MessageContent.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 800f);
				MessageContent.localScale = Vector3.one;
				UIAudioController.Instance.OnButtonTap(InboxButton.transform, ButtonTypes.None);
				break;
			case "settings":
				
				SettingsButton.sprite = sprite_enable;
				currentPanel = 1; 
				SettingContent = StackManager.Instance.SpawnUIScreen("settings-screen-content",false,0,true).transform;
				SettingContent.transform.SetParent(this.transform); // set the Content of map to be child of right panel
				SettingContent.transform.SetSiblingIndex(1);
				SettingContent.gameObject.SetActive (true);  // enable map content
				SettingContent.GetComponent<RectTransform>().anchoredPosition = new Vector3(100f, 140f, 0f);
				SettingContent.localPosition = new Vector3(SettingContent.localPosition.x, SettingContent.localPosition.y, 0f);
				// Settings content is shorter than the map and inbox content (300 high against
				// 800).
				SettingContent.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 300f);
				SettingContent.localScale = Vector3.one;
				UIAudioController.Instance.OnButtonTap(SettingsButton.transform, ButtonTypes.None);

				FlurryController.Instance.LogFlurryScreen("Settings_Screen");
				break;
			default:
				break;
			}

			go_Background.SetActive (true);
			// A running tween on this transform is killed so the slide-in with id "0" starts
			// cleanly instead of overlapping a close that is still playing.
			if (DOTween.IsTweening(transform))
				DOTween.Kill(transform);
			GetComponent<DOTweenAnimation>().DORestartById ("0"); // dotween creating MapContent sliding effect
		}
		else     // if the map panel is closed
		{	
			// Code of the clicked tab in the currentPanel numbering; an unknown name leaves it 0.
			int SelectPanel=0;
			switch (clickedButton) 
			{
			case "map":
				SelectPanel = 2;
				break;
			case "inbox":
				SelectPanel = 3;
				break;
			case "settings":
				SelectPanel = 1;
				break;
			}

			MapButton.sprite = sprite_disable;
			InboxButton.sprite = sprite_disable;
			SettingsButton.sprite = sprite_disable;

			switch (clickedButton) 
			{
			case "map":
				UIAudioController.Instance.OnButtonTap(MapButton.transform, ButtonTypes.None);
				break;
			case "inbox":
				UIAudioController.Instance.OnButtonTap(InboxButton.transform, ButtonTypes.None);
				break;
			case "settings":
				UIAudioController.Instance.OnButtonTap(SettingsButton.transform, ButtonTypes.None);
				break;
			}


			GameUIController.Instance.isSidePanelOpen = false;
			go_Background.SetActive (false);
			// Clicking the tab that is already open (or an unknown name) plays slide-out "1" and
			// destroys the content after 0.35 s so the animation can finish; e.g. map open
			// (currentPanel 2) and map clicked gives SelectPanel 2, so the panel just closes.
			if(currentPanel == SelectPanel || SelectPanel == 0){
				GetComponent<DOTweenAnimation>().DORestartById ("1"); // dotween to make the map slide in 
				Invoke("DeActivatePanel",0.35f);
			}else{
				// A different tab: tween "2" plays, the old content is torn down at once, and
				// after 0.15 s input is re-enabled and managePanel restarts; DeActivatePanel has
				// set the flag false, so the restart flips it to true and opens the new tab. E.g.
				// settings open (1), map clicked (2): settings is removed, then map opens.
				GetComponent<DOTweenAnimation>().DORestartById ("2"); 
				DeActivatePanel();
				yield return new WaitForSeconds(0.15f);
				InputController.Instance.EnableInput();
				StartCoroutine("managePanel",clickedButton);
			}
		}
	}

	public void SetPanelActive(string clickedButton) 
	{
		// Input is locked for 0.6 s so repeated clicks cannot start overlapping toggles; the tap
		// sound below plays even when input is blocked.
		if (InputController.canInput) {
			InputController.Instance.DisableInputForDelay (0.6f);
			StartCoroutine("managePanel",clickedButton);// refer coroutines
		}
		UIAudioController.Instance.PlayButtonTapSound();
	}

	public void DeActivatePanel()
	{	if(SettingContent !=null){
			Destroy(SettingContent.gameObject); // Destroy after the sliding animation is complete
		}
		if(MapContent !=null){
			Destroy(MapContent.gameObject); // Destroy after the sliding animation is complete
		}
		if(MessageContent !=null){
			Destroy(MessageContent.gameObject); // Destroy after the sliding animation is complete
		}
		StackManager.Instance.PopScreeen();
		SettingContent = null;
		MapContent = null;
		MessageContent =null;
		currentPanel = 0;
		GameUIController.Instance.isSidePanelOpen = false;
	}
	/// <summary>
	/// Tears the panel down like DeActivatePanel, but if another screen X sits on top of the stack,
	/// X and the content are both popped and X is pushed back, leaving X on top with the side-panel
	/// screen gone.
	/// </summary>
	public void SyncCompleted(){
		MapButton.sprite = sprite_disable;
		InboxButton.sprite = sprite_disable;
		SettingsButton.sprite = sprite_disable;
		go_Background.SetActive (false);
		GameObject screenName = null;
		// The top screen is read once, before any popping, so every branch below compares against
		// the same object.
		if(StackManager.Instance.PeekScreen()!=null){
			screenName = StackManager.Instance.PeekScreen();
		}
		if(SettingContent !=null){
			if(screenName!=null && screenName.name !=SettingContent.name){
				StackManager.Instance.PopScreeen();
				StackManager.Instance.PopScreeen();
				StackManager.Instance.PushScreen(screenName);

			}else{
				StackManager.Instance.PopScreeen();
			}
			Destroy(SettingContent.gameObject); // Destroy after the sliding animation is complete
		}
		if(MapContent !=null){
			if(screenName!=null && screenName.name !=MapContent.name){
				StackManager.Instance.PopScreeen();
				StackManager.Instance.PopScreeen();
				StackManager.Instance.PushScreen(screenName);

			}else{
				StackManager.Instance.PopScreeen();
			}
			Destroy(MapContent.gameObject); // Destroy after the sliding animation is complete
		}
		if(MessageContent !=null){
			if(screenName!=null && screenName.name !=MessageContent.name){
				StackManager.Instance.PopScreeen();
				StackManager.Instance.PopScreeen();
				StackManager.Instance.PushScreen(screenName);

			}else{
				StackManager.Instance.PopScreeen();
			}
			Destroy(MessageContent.gameObject); // Destroy after the sliding animation is complete
		}
		SettingContent = null;
		MapContent = null;
		MessageContent =null;
		currentPanel = 0;
		GameUIController.Instance.isSidePanelOpen = false;
	}
	public void onClosePresses(bool isLoginCalled = false)
	{
		if (InputController.canInput) 
		{
			InputController.Instance.DisableInputForDelay (0.7f);
			MapButton.sprite = sprite_disable;
			InboxButton.sprite = sprite_disable;
			SettingsButton.sprite = sprite_disable;
			go_Background.SetActive (false);
			GetComponent<DOTweenAnimation> ().DORestartById ("1"); 
			if(!isLoginCalled)
				Invoke ("DeActivatePanel", 0.35f);
			else
				Invoke("SyncCompleted",0.35f);
		}
	}
	public void Close_Restart()
	{
		MapButton.sprite = sprite_disable;
		InboxButton.sprite = sprite_disable;
		SettingsButton.sprite = sprite_disable;
		go_Background.SetActive (false);
		GetComponent<DOTweenAnimation>().DORestartById ("2"); 
		DeActivatePanel ();
	}
	public void onExitEpisode()
	{
		Close_Restart ();
		Invoke ("ExitEpisode", 0.5f);
	}
	void ExitEpisode()
	{
		if (InputController.canInput) {
			InputController.Instance.DisableInputForDelay (0.5f);
			StackManager.Instance.OnBackButtonPressed(true);
		}
	}
	public void onChangeMap(int EpisodeId)
	{
		MapNumber = EpisodeId;
		onExitEpisode ();
		Invoke ("MapChange", 0.2f);
	}
	void MapChange()
	{
		EpisodeScreen.instance.onPagingButton(MapNumber);
	}
}
