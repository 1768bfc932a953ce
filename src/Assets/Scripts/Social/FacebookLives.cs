/*
 * Shows two tabs of friends, one with everyone and one with friends who already play, lets the
 * player tick friends on the visible tab, and sends them batched "ask_life" app requests through
 * FacebookManager. OnEnable makes the all-friends panel current, subscribes to the manager's
 * static list events and requests both lists. Each reply clones rows whose names end in '_<index>'
 * and fills the matching FriendsData list. currentActiveTab decides which panel the toggle
 * handlers scan and which list they write to. The accept button queues that list's ticked entries
 * into lstSendFriendData, which is drained 50 at a time through OnSuccessfulSent.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;


public class FacebookLives : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Panel for the all-friends tab; holds playing friends first, then invitable ones, under one
    /// shared index sequence.
    /// </summary>
    public Transform AllFriendsDataPanel;
    public Transform AllFriendDataPanelTemplate;
    /// <summary>
    /// Panel for the playing-friends tab, whose rows are indexed separately from 0.
    /// </summary>
    public Transform PlayingFriendsDataPanel;
    public Transform PlayingFriendDataPanelTemplate;
    public Button BtnAccept;
    public Toggle ToggleSelectAll;

    /// <summary>
    /// The selected tab button shows ActiveTabSprite; the tab handlers compare sprite names against
    /// it to tell whether a tab is already open.
    /// </summary>
    public Sprite ActiveTabSprite;
    public Sprite NormalTabSprite;

    public Color ActiveTabFontColor;
    public Color NormalTabFontColor;

    public Button BtnAllFriendsTab;
    public Button BtnPlayingFriendsTab;
    /// <summary>
    /// Panel of the open tab; it is compared by reference to AllFriendsDataPanel to pick
    /// lstAllFriendsData or lstPlayingFriendsData.
    /// </summary>
    Transform currentActiveTab;

    /// <summary>
    /// Set while a row handler changes ToggleSelectAll, so OnSelectAllButtonPressed, if run from
    /// that change, does not rewrite every row.
    /// </summary>
    bool isFriendSelectCalled = false;
    /// <summary>
    /// Entries for the all-friends tab, positioned to match the '_index' suffix of its rows.
    /// </summary>
    List<FriendsData> lstAllFriendsData = new List<FriendsData>();
    /// <summary>
    /// Entries for the playing-friends tab, positioned to match its own row suffixes.
    /// </summary>
    List<FriendsData> lstPlayingFriendsData = new List<FriendsData>();
    /// <summary>
    /// Ticked friends waiting to be asked; consumed from the front in batches of up to 50.
    /// </summary>
    List<FriendsData> lstSendFriendData = new List<FriendsData>();
    #endregion

    #region FriendsData Class
    /// <summary>
    /// Tick state and identity of one row; Status 1 is ticked, 0 unticked, and friendUid is the id
    /// placed in the request.
    /// </summary>
    class FriendsData
    {
        public int Status, Index;
        public string friendUid;
        public string friendName;
        public FriendsData(int status, int index, string uid, string fname)
        {
            Status = status;
            Index = index;
            friendUid = uid;
            friendName = fname;
        }
    }
    #endregion

    #region Methods

    void OnEnable()
    {
        // Each enable starts on the all-friends tab, so the handlers write to lstAllFriendsData
        // until a tab switch.
        currentActiveTab = AllFriendsDataPanel;

        FacebookManager.OnInvitableFriendsListReceived += OnInvitableFriendsListReceivedEvent;
        FacebookManager.OnPlayingFriendsListReceived += OnPlayingFriendsListReceivedEvent;
        // The zero-delay Invoke requests both lists on a later frame, after the handlers above are
        // attached.
        Invoke("UpdateFriendsdata", 0.0f);

        Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Ask_Lives_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
    }

    void OnDisable()
    {
        FacebookManager.OnInvitableFriendsListReceived -= OnInvitableFriendsListReceivedEvent;
        FacebookManager.OnPlayingFriendsListReceived -= OnPlayingFriendsListReceivedEvent;
    }

    /// <summary>
    /// Called by a row toggle. Parses the row index after the first '_' of the toggle object's
    /// name, e.g. "Row_5" gives 5, and stores the tick in the open tab's list; the name must
    /// contain '_' followed by a number for the parse to succeed. Unticking clears select-all;
    /// ticking sets it only when every toggle on the open tab is on.
    /// </summary>
    public void OnFriendSelectStateChanged(Toggle selectedToggle)
    {
        if (InputController.canInput)
        {
            isFriendSelectCalled = false;
            int selectedIndex = int.Parse(selectedToggle.transform.name.Split(new char[] { '_' })[1]);
            if (currentActiveTab == AllFriendsDataPanel)
            {
                lstAllFriendsData[selectedIndex].Status = selectedToggle.isOn ? 1 : 0;
            }
            else
            {
                lstPlayingFriendsData[selectedIndex].Status = selectedToggle.isOn ? 1 : 0;
            }

            if (!selectedToggle.isOn)
            {                
                isFriendSelectCalled = true;
                ToggleSelectAll.isOn = false;
            }
            else
            {
                bool allToggleStatus = true;
                foreach (Toggle toggle in currentActiveTab.GetComponentsInChildren<Toggle>())
                {
                    if (!toggle.isOn)
                    {
                        allToggleStatus = false;
                    }

                }
                if (allToggleStatus)
                {
                    isFriendSelectCalled = true;
                    ToggleSelectAll.isOn = true;
                }
            }

            // Cleared so later select-all changes by the player apply normally.
            isFriendSelectCalled = false;
        }
    }

    /// <summary>
    /// Applies state to every toggle on the open tab and mirrors it into that tab's list, using
    /// each toggle's name suffix as the index. Skipped while input is blocked or while a row
    /// handler is updating select-all.
    /// </summary>
    public void OnSelectAllButtonPressed(bool state)
    {
        if (InputController.canInput && !isFriendSelectCalled)
        {
            foreach (Toggle toggle in currentActiveTab.GetComponentsInChildren<Toggle>())
            {
                toggle.isOn = state;
                int selectedIndex = int.Parse(toggle.transform.name.Split(new char[] { '_' })[1]);
                if (currentActiveTab == AllFriendsDataPanel)
                {
                    lstAllFriendsData[selectedIndex].Status = toggle.isOn ? 1 : 0;
                }
                else
                {
                    lstPlayingFriendsData[selectedIndex].Status = toggle.isOn ? 1 : 0;
                }
            }
        }

        isFriendSelectCalled = false;
    }

    /// <summary>
    /// Fills the all-friends tab when the invitable list arrives. Playing friends come first,
    /// skipping the player's own id, then invitable friends follow with the index continuing.
    /// Example: playing list [self, A, B] and invitable list [C] give rows and entries A=0, B=1,
    /// C=2, all ticked.
    /// </summary>
    void OnInvitableFriendsListReceivedEvent(List<InvitableFriendsData> InvitableFriendsList)
    {
        int _index = 0;
        // Uses whatever playing list the manager holds at this moment, not the list passed to this
        // handler.
        foreach (PlayingFriendsData data in Singleton<FacebookManager>.Instance.lstPlayingFriendsData)
        {
            if (PlayingFriendDataPanelTemplate != null)
            {
                if (data.id != Singleton<FacebookManager>.Instance.MeId)
                {
                    Transform panel = Instantiate(PlayingFriendDataPanelTemplate) as Transform;
                    panel.SetParent(AllFriendsDataPanel, false);
                    panel.localScale = Vector3.one;

                    panel.Find("Text-name").GetComponent<Text>().text = data.name;
                    // Example: "Row(Clone)" with index 1 becomes "Row_1"; the template name needs
                    // no '_' of its own for the index to be the second split part.
                    panel.name = (panel.name + "_" + _index).Replace("(Clone)", string.Empty);
                    // A downloaded sprite from the manager's cached record is used directly;
                    // otherwise a FacebookImageUpdator holding the friend's id is attached to the
                    // image object.
                    int iIndex = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == data.id);
                    if (iIndex > -1)
                    {
                        if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[iIndex].isImageDownloaded)
                        {
                            panel.Find("Friend-image/Image-Profilepic").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[iIndex].sprite;
                        }
                        else
                        {
                            panel.Find("Friend-image/Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = data.id;
                        }
                    }
                    panel.gameObject.SetActive(true);
                    lstAllFriendsData.Add(new FriendsData(1, _index, data.id, data.name));
                    _index++;
                }
            }
        }

        foreach (InvitableFriendsData data in InvitableFriendsList)
        {
            if (AllFriendDataPanelTemplate != null)
            {
                Transform panel = Instantiate(AllFriendDataPanelTemplate) as Transform;
                panel.SetParent(AllFriendsDataPanel, false);
                panel.localScale = Vector3.one;
                panel.name = (panel.name + "_" + _index).Replace("(Clone)", string.Empty);
                panel.Find("Text-name").GetComponent<Text>().text = data.name;
                panel.gameObject.SetActive(true);
                int iIndex = Singleton<FacebookManager>.Instance.lstInvitableFriendsData.FindIndex(f => f.id == data.id);
                if (iIndex > -1)
                {
                    if (Singleton<FacebookManager>.Instance.lstInvitableFriendsData[iIndex].isImageDownloaded)
                    {
                        panel.Find("Friend-image/Image-Profilepic").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstInvitableFriendsData[iIndex].sprite;
                    }
                    else
                    {
                        panel.Find("Friend-image/Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = Singleton<FacebookManager>.Instance.lstInvitableFriendsData[iIndex].id;
                    }
                }
                lstAllFriendsData.Add(new FriendsData(1, _index, data.id, data.name));
                _index++;
            }
        }
    }

    /// <summary>
    /// Fills the playing-friends tab from its own event, excluding the player's id and indexing
    /// rows from 0 in list order, with every entry ticked.
    /// </summary>
    void OnPlayingFriendsListReceivedEvent(List<PlayingFriendsData> playingFriendsList)
    {
        int _index = 0;
        foreach (PlayingFriendsData data in playingFriendsList)
        {
            if (PlayingFriendDataPanelTemplate != null)
            {
                if (data.id != Singleton<FacebookManager>.Instance.MeId)
                {
                    Transform panel = Instantiate(PlayingFriendDataPanelTemplate) as Transform;
                    panel.SetParent(PlayingFriendsDataPanel, false);
                    panel.localScale = Vector3.one;
                    panel.Find("Text-name").GetComponent<Text>().text = data.name;
                    panel.name = (panel.name + "_" + _index).Replace("(Clone)", string.Empty);
                    int iIndex = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == data.id);
                    if (iIndex > -1)
                    {
                        if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[iIndex].isImageDownloaded)
                        {
                            panel.Find("Friend-image/Image-Profilepic").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[iIndex].sprite;
                        }
                        else
                        {
                            panel.Find("Friend-image/Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = data.id;
                        }
                    }
                    panel.gameObject.SetActive(true);
                    lstPlayingFriendsData.Add(new FriendsData(1, _index, data.id, data.name));
                    _index++;
                }
            }
        }
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
    }

    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }

    public void OnAcceptButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            // Without a connection the "Facebook-Connection" screen is spawned and its
            // isConnectionCalled cleared. With one, the open tab's ticked entries are queued and
            // sending starts at once; nothing happens when none is ticked.
            if (UserProfile.instance.isInternetAvailable())
            {
                lstSendFriendData.Clear();
                if (currentActiveTab == AllFriendsDataPanel)
                {
                    lstSendFriendData = lstAllFriendsData.FindAll(f => f.Status == 1);
                }
                else
                {
                    lstSendFriendData = lstPlayingFriendsData.FindAll(f => f.Status == 1);
                }
                if (lstSendFriendData.Count > 0)
                {
                    SendLifeRequest();
                }
            }
            else
            {
                GameObject popUp = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
                popUp.GetComponent<LoginToFacebook>().isConnectionCalled = false;
            }
        }
    }

    /// <summary>
    /// Takes up to 50 ticked entries from the front of the queue, removes that many, and sends one
    /// request with the ids comma-joined. Example: 70 queued go out as 50 then 20. If no id was
    /// collected, OnSuccessfulSent(false) empties the queue so the chain ends.
    /// </summary>
    void SendLifeRequest()
    {
        if (lstSendFriendData.Count > 0)
        {
            int count = lstSendFriendData.Count;
            if (count > 50)
                count = 50;
            var toList = lstSendFriendData.FindAll(f => f.Status == 1).Take(count);
            List<string> toListValues = new List<string>();
            toListValues.Clear();
            foreach (FriendsData data in toList)
            {
                toListValues.Add(data.friendUid);
            }
            if (toListValues.Count > 0)
            {
                lstSendFriendData.RemoveRange(0, count);
                Fb_InviteFriend(toListValues);
            }
            else
            {
                OnSuccessfulSent(false);
            }
        }
    }

    void Fb_InviteFriend(List<string> friendId)
    {
        string title = "Ask Life!";
        // Only the first space-separated word of the player's name is used.
        string message = Singleton<FacebookManager>.Instance.MeName.Split(' ')[0] + " has asked you to send life. True friend always helps!";               
        Singleton<FacebookManager>.Instance.SendAppRequest(title, message, "ask_life", string.Join(",", friendId.ToArray()), OnSuccessfulSent);
        title = message = null;
    }

    /// <summary>
    /// Callback for each request, and also called directly with false. Failure empties the queue;
    /// in both cases SendLifeRequest runs again after 0.5 s and stops once the queue is empty.
    /// </summary>
    void OnSuccessfulSent(bool isRequestSent, List<object> lstFriendIds = null)
    {
        if (isRequestSent)
        {
        }
        else
        {
            lstSendFriendData.Clear();
        }
        Invoke("SendLifeRequest", 0.5f);
    }

    public void OnGameFriendsTabSelected()
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);            
        }
    }

    /// <summary>
    /// Switches to the all-friends tab unless its button already shows the active sprite: hides the
    /// playing panel and its parent, shows this one, ticks every row and entry, turns select-all on
    /// and swaps the tab sprites.
    /// </summary>
    public void OnAllFriendsTabSelected()
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            if (!BtnAllFriendsTab.GetComponent<Image>().sprite.name.Equals(ActiveTabSprite.name))
            {
                Transform clickedButton = null;
                UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect, true);
                PlayingFriendsDataPanel.gameObject.SetActive(false);
                PlayingFriendsDataPanel.parent.gameObject.SetActive(false);
                AllFriendsDataPanel.gameObject.SetActive(true);
                AllFriendsDataPanel.parent.gameObject.SetActive(true);
                currentActiveTab = AllFriendsDataPanel;
                // Switching resets the tab to fully ticked, so the UI toggles and the Status
                // values agree again.
                foreach (Toggle toggle in currentActiveTab.GetComponentsInChildren<Toggle>())
                {
                    toggle.isOn = true;
                }
                foreach (FriendsData data in lstAllFriendsData)
                {
                    data.Status = 1;
                }

                ToggleSelectAll.isOn = true;
                BtnAllFriendsTab.GetComponent<Image>().sprite = ActiveTabSprite;
                BtnPlayingFriendsTab.GetComponent<Image>().sprite = NormalTabSprite;
            }
        }
    }

    /// <summary>
    /// Does the same as OnAllFriendsTabSelected, but for the playing-friends panel and
    /// lstPlayingFriendsData.
    /// </summary>
    public void OnPlayingFriendsTabSelected()
    {
        if (InputController.canInput)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            if (!BtnPlayingFriendsTab.GetComponent<Image>().sprite.name.Equals(ActiveTabSprite.name))
            {
                Transform clickedButton = null;
                UIAudioController.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect, true);
                AllFriendsDataPanel.gameObject.SetActive(false);
                AllFriendsDataPanel.parent.gameObject.SetActive(false);
                PlayingFriendsDataPanel.gameObject.SetActive(true);
                PlayingFriendsDataPanel.parent.gameObject.SetActive(true);
                currentActiveTab = PlayingFriendsDataPanel;
                foreach (Toggle toggle in currentActiveTab.GetComponentsInChildren<Toggle>())
                {
                    toggle.isOn = true;
                }
                foreach (FriendsData data in lstPlayingFriendsData)
                {
                    data.Status = 1;
                }
                ToggleSelectAll.isOn = true;
                BtnPlayingFriendsTab.GetComponent<Image>().sprite = ActiveTabSprite;
                BtnAllFriendsTab.GetComponent<Image>().sprite = NormalTabSprite;
            }
        }
    }

    /// <summary>
    /// The playing list is requested first; the all-friends tab reads the manager's cached playing
    /// list when the invitable reply arrives.
    /// </summary>
    void UpdateFriendsdata()
    {
        Singleton<FacebookManager>.Instance.GetPlayingFriendsList();
        Singleton<FacebookManager>.Instance.GetInvitableFriendsList();
    }
    #endregion

}
