/*
 * Runs the inbox panel. It shows one of three dialogs: the login dialog, the inbox dialog, or a
 * send-lives dialog with either an invite or a send-lives button, chosen from login state and
 * pending app requests. On enable it asks FacebookManager for app requests, and the received-list
 * event merges them by request id into lstAppRequestData and rebuilds toggleable rows. Accepting
 * selected rows adds a life for each received life and answers life requests by sending a
 * send_life request, whose callback removes the answered requests and rebuilds. Row names end in
 * an index into lstAppRequestData that AcceptButton parses back, so rows must be rebuilt whenever
 * that list changes.
 */
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class FacebookInbox : MonoBehaviour
{
    public GameObject LoginDialog;
    public GameObject InboxDialog;
    public GameObject SendLivesDialog;
    public Transform MessagesPanel;
    public Transform MessagesDataPanelTemplate;
    public Button BtnAccept;
    public Toggle ToggleSelectAll;
    /// <summary>
    /// Set while a row handler changes ToggleSelectAll in code, so OnSelectAllButtonPressed ignores
    /// the callback this triggers and does not flip every row.
    /// </summary>
    bool isFriendSelectCalled = false;

    public Sprite image_life;
    public GameObject btnInvite;
    public GameObject btnSendLives;

    /// <summary>
    /// Select-all state kept here; OnSelectAllButtonPressed inverts this flag and ignores the
    /// toggle's own value.
    /// </summary>
    private bool isAllSelectCheck = true;
    /// <summary>
    /// Set once a life is accepted or sent; OnDisable then requests the app requests again.
    /// </summary>
    private bool isInboxChanges = false;
    /// <summary>
    /// Requests shown as rows. Each row's name holds its index in this list.
    /// </summary>
    private List<AppRequestsData> lstAppRequestData = new List<AppRequestsData>();

    /// <summary>
    /// Subscribes before requesting, so a response that arrives after this call is handled.
    /// </summary>
    void OnEnable()
    {
        FacebookManager.OnApprequestListReceived += OnApprequestListReceivedEvent;
        UpdateFriendsdata();
    }
    /// <summary>
    /// Chooses the first dialog from cached state. If the feature is off, the device is offline or
    /// the user is logged out, it shows login. If the user is logged in with no cached requests, it
    /// shows send-lives with the invite button when invites are available, otherwise the send-lives
    /// button. Otherwise it shows the inbox. Each branch logs its own screen name.
    /// </summary>
    private void Start()
    {
        if (Constants.isFacebookAvaiable && UserProfile.instance.isInternetAvailable() && Singleton<FacebookManager>.Instance.isUserLoggedIn())
        {
            if (Singleton<FacebookManager>.Instance.lstAppRequestsData.Count < 1)
            {
                LoginDialog.SetActive(false);
                InboxDialog.SetActive(false);
                SendLivesDialog.SetActive(true);
                btnSendLives.SetActive(false);
                btnInvite.SetActive(false);

                if(Singleton<FacebookManager>.Instance.isInviteFriendAvaiable)
                {
                    Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Invite_Settings_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
                    btnInvite.SetActive(true);
                }
                else
                {
                    Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Send_Lives_Settings_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
                    btnSendLives.SetActive(true);
                }


                
            }
            else
            {
                LoginDialog.SetActive(false);
                InboxDialog.SetActive(true);
                SendLivesDialog.SetActive(false);
                Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Inbox_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
            }


        }
        else
        {
            LoginDialog.SetActive(true);
            InboxDialog.SetActive(false);
            SendLivesDialog.SetActive(false);

            Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Login_Settings_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
        }

        // Login text variants. For non-English locales, the coin image is hidden in favour of a
        // text version, and once the stored login flag is 1 the play-with-friends text is shown
        // instead. For English, the same flag chooses between the free-coins image and
        // play-with-friends.
        if (LoginDialog.activeSelf)
        {
            LoginDialog.transform.Find("MainContent/Text-playwithfrined").gameObject.SetActive(false);
            if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale != "EN")
            {
                LoginDialog.transform.Find("MainContent/free-coins").gameObject.SetActive(false);
                LoginDialog.transform.Find("MainContent/Text-coinsFree-other").gameObject.SetActive(true);
                if (PlayerPrefs.GetInt("isFacebookLoginSucessfully", 0) == 1)
                {
                    LoginDialog.transform.Find("MainContent/Text-coinsFree-other").gameObject.SetActive(false);
                    LoginDialog.transform.Find("MainContent/Text-playwithfrined").gameObject.SetActive(true);
                }
                else
                {
                    Text Coin_bag = LoginDialog.transform.Find("MainContent/Text-coinsFree-other").GetComponent<Text>();
                    string text = Coin_bag.text;

                    // Wraps each "15" in the localized text with rich-text color and size tags and
                    // a leading plus sign.
                    text = text.Replace("15", "<color=#FF0505FF><size=50>+15</size></color>");
                    Coin_bag.text = text;
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("isFacebookLoginSucessfully", 0) == 1)
                {
                    LoginDialog.transform.Find("MainContent/free-coins").gameObject.SetActive(false);
                    LoginDialog.transform.Find("MainContent/Text-coinsFree-other").gameObject.SetActive(false);

                    LoginDialog.transform.Find("MainContent/Text-playwithfrined").gameObject.SetActive(true);
                }
                else
                {
                    LoginDialog.transform.Find("MainContent/Text-playwithfrined").gameObject.SetActive(false);
                    LoginDialog.transform.Find("MainContent/Text-coinsFree-other").gameObject.SetActive(false);

                    LoginDialog.transform.Find("MainContent/free-coins").gameObject.SetActive(true);
                }
            }
        }
    }
   

    /// <summary>
    /// Re-requests the app requests when this panel accepted or sent anything, then unsubscribes.
    /// </summary>
    void OnDisable()
    {
        if (isInboxChanges)
        {
            UpdateFriendsdata();
        }

        FacebookManager.OnApprequestListReceived -= OnApprequestListReceivedEvent;

    }
    void UpdateFriendsdata()
    {
        if (Constants.isFacebookAvaiable && UserProfile.instance.isInternetAvailable() &&(Singleton<FacebookManager>.Instance.isUserLoggedIn()))
        {
            Singleton<FacebookManager>.Instance.GetAppRequestData();
        }

    }
    /// <summary>
    /// Switches to the inbox when any request arrives. It adds only request ids not already in the
    /// local list, so repeated responses add no duplicate rows, and it adds nothing while the row
    /// template is unset. It rebuilds with iscallEvent true, so the badge is left alone.
    /// </summary>
    void OnApprequestListReceivedEvent(List<AppRequestsData> AppRequestsList)
    {
        if (AppRequestsList.Count > 0)
        {
            LoginDialog.SetActive(false);
            InboxDialog.SetActive(true);
            SendLivesDialog.SetActive(false);
        }
        foreach (var data in AppRequestsList)
        {
            if (MessagesDataPanelTemplate != null)
            {
                int index = lstAppRequestData.FindIndex(f => f.request_id == data.request_id);

                if (index < 0)
                {
                    lstAppRequestData.Add(data);
                }
            }

        }
        CreateMessageContainer(true);
    }


    /// <summary>
    /// Rebuilds all rows from lstAppRequestData; only active children of MessagesPanel are
    /// destroyed, so inactive children stay.
    /// </summary>
    private void CreateMessageContainer(bool iscallEvent = false)
    {
        foreach (Transform Contents in MessagesPanel)
        {
            if (Contents.gameObject.activeInHierarchy)
            {
                Destroy(Contents.gameObject);
            }
        }

        // The badge count is updated only on rebuilds after an accept or a send, not after a
        // fetch.
        if (!iscallEvent)
        {
            transform.parent.GetComponent<RightSide_Panel>().UpdateBadge(lstAppRequestData.Count);
        }

        if (lstAppRequestData.Count > 0)
        {


            foreach (var data in lstAppRequestData)
            {
                Transform msgTransform = Instantiate(MessagesDataPanelTemplate);

                msgTransform.SetParent(MessagesPanel, false);
                msgTransform.localScale = Vector3.one;
                // "send" is tested before "ask", so data containing both gets the life image and
                // the accept text. Data containing neither keeps the template's text.
                if (data.data.Contains("send"))
                {
                    msgTransform.Find("Image-message").GetComponent<Image>().sprite = image_life;
                    msgTransform.Find("Image-message").GetComponent<Image>().SetNativeSize();
                    msgTransform.Find("Text-messgae").GetComponent<Text>().setFormattedTextWithID("txt_fbmsglifeaccept", new TextFormation("###", data.senderName));
                }
                else if(data.data.Contains("ask"))
                {
                    msgTransform.Find("Text-messgae").GetComponent<Text>().setFormattedTextWithID("txt_fbmsglifesend", new TextFormation("###", data.senderName));
                }
                

                // If the sender is in the playing-friends list, uses the downloaded picture or
                // attaches an updater to fetch it later; otherwise the picture is left as in the
                // template.
                int _extra = Singleton<FacebookManager>.Instance.lstPlayingFriendsData.FindIndex(f => f.id == data.sender_uid);
                if (_extra > -1)
                {
                    if (Singleton<FacebookManager>.Instance.lstPlayingFriendsData[_extra].isImageDownloaded)
                    {
                        msgTransform.Find("Friend-image/Image-Profilepic").GetComponent<Image>().sprite = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[_extra].sprite;
                    }
                    else
                    {
                        msgTransform.Find("Friend-image/Image-Profilepic").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = Singleton<FacebookManager>.Instance.lstPlayingFriendsData[_extra].id;
                    }
                }
                msgTransform.gameObject.SetActive(true);
                // Names the row by its index in lstAppRequestData, with "(Clone)" removed; with
                // three requests, the names end in _0, _1 and _2.
                _extra = lstAppRequestData.FindIndex(f => f.request_id == data.request_id);
                msgTransform.name = (msgTransform.name + "_" + _extra).Replace("(Clone)", string.Empty);
            }
            // After a rebuild with rows, select-all is turned on.
            ToggleSelectAll.isOn = true;
        }
        else
        {
            // No requests left, so the send-lives dialog replaces the inbox, choosing invite or
            // send-lives the same way as at start.
            LoginDialog.SetActive(false);
            InboxDialog.SetActive(false);
            SendLivesDialog.SetActive(true);
            btnSendLives.SetActive(false);
            btnInvite.SetActive(false);

            if (Singleton<FacebookManager>.Instance.isInviteFriendAvaiable)
            {
                btnInvite.SetActive(true);
            }
            else
            {
                btnSendLives.SetActive(true);
            }
        }
    }

    /// <summary>
    /// When a row is unchecked, it marks not-all-selected and unchecks ToggleSelectAll under the
    /// guard. When a row is checked, it scans every active toggle in MessagesPanel, and only if all
    /// are on does it check ToggleSelectAll under the guard.
    /// </summary>
    public void OnFriendSelectStateChanged(Toggle selectedToggle)
    {
        if (InputController.canInput)
        {
            isFriendSelectCalled = false;
            if (!selectedToggle.isOn)
            {
                isAllSelectCheck = false;

                isFriendSelectCalled = true;
                ToggleSelectAll.isOn = false;
            }
            else
            {
                bool isAllFriendSelected = true;

                Toggle[] availableToggles = MessagesPanel.GetComponentsInChildren<Toggle>();
                foreach (Toggle toggle in availableToggles)
                {
                    if (!toggle.isOn)
                    {
                        isAllSelectCheck = false;
                        isAllFriendSelected = false;
                    }
                }
                if (isAllFriendSelected)
                {
                    isAllSelectCheck = true;
                    isFriendSelectCalled = true;
                    ToggleSelectAll.isOn = true;
                }
            }
            isFriendSelectCalled = false;
        }
    }

    /// <summary>
    /// Flips the stored state and applies it to every row. Example: with all rows on, pressing
    /// select-all gives c_state false and turns every row off. The guard is cleared whether or not
    /// the flip ran.
    /// </summary>
    public void OnSelectAllButtonPressed(bool state)
    {
       
        if (InputController.canInput && !isFriendSelectCalled)
        {
            bool c_state = !isAllSelectCheck;
            isAllSelectCheck = c_state;

            Toggle[] availableToggles = MessagesPanel.GetComponentsInChildren<Toggle>();
            foreach (Toggle toggle in availableToggles)
            {
                toggle.isOn = c_state;
            }
        }
        isFriendSelectCalled = false;
    }

    public void OnCloseButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            transform.parent.GetComponent<RightSide_Panel>().onClosePresses(false);
        }
    }

    void OnClose()
    {
        transform.parent.GetComponent<RightSide_Panel>().onClosePresses(false);
    }

    /// <summary>
    /// Disables input for 0.5 s and runs OnInviteClick by name after the same delay, so renaming
    /// that method stops the call without a compile error.
    /// </summary>
    public void OnInviteButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect, true);
            Invoke("OnInviteClick", 0.5f);

        }
    }

    /// <summary>
    /// Closes the panel, then opens the connection screen when offline or the invite screen when
    /// online.
    /// </summary>
    void OnInviteClick()
    {
        transform.parent.GetComponent<RightSide_Panel>().Close_Restart();
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject item = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            item.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-InviteFriends", false, true);

        }
    }
    public void OnSendLivesButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1, true);
            Invoke("OnSendLives", 0.5f);
        }
    }

    void OnSendLives()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject item = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            item.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
        else
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-SendLives", false, 0.7f, true);
        }
    }
    public void OnAcceptButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1, true);
            Invoke("AcceptButton", 0.5f);
        }
    }

    /// <summary>
    /// With rows present and a connection, it collects the checked rows. The index is parsed from
    /// the text after the first '_' in each row name, which requires the template's base name to
    /// contain no underscore. send_life rows are lives to take, and ask_life rows give sender ids
    /// to answer.
    /// </summary>
    void AcceptButton()
    {
        if (lstAppRequestData.Count > 0)
        {
            if (UserProfile.instance.isInternetAvailable())
            {
                List<string> acceptFBIds = new List<string>();
                List<AppRequestsData> askLifeFBIds = new List<AppRequestsData>();

                foreach (var toggle in MessagesPanel.GetComponentsInChildren<Toggle>())
                {
                    if (toggle.isOn)
                    {
                        int index = int.Parse(toggle.transform.name.Split('_')[1]);
                        if (lstAppRequestData[index].data.Contains("send_life"))
                        {
                            askLifeFBIds.Add(lstAppRequestData[index]);
                        }
                        else if (lstAppRequestData[index].data.Contains("ask_life"))
                        {
                            acceptFBIds.Add(lstAppRequestData[index].sender_uid);
                        }

                    }
                }
                if (askLifeFBIds.Count > 0 || acceptFBIds.Count > 0)
                {
                    // For each received life it adds one life, refreshes the life timer and
                    // deletes the request through FacebookManager. Removal from both lists matches
                    // sender and send_life rather than request id, so the first such entry from
                    // that sender is removed.
                    for (int i = 0; i < askLifeFBIds.Count; i++)
                    {
                        isInboxChanges = true;
                        Singleton<LifeController>.Instance.AddLife(1, false);
                        Singleton<LifeController>.Instance.RefreshTimerData();
                        Singleton<FacebookManager>.Instance.DeleteAppRequests(askLifeFBIds[i].request_id);
                        int index = Singleton<FacebookManager>.Instance.lstAppRequestsData.FindIndex(f => f.sender_uid == askLifeFBIds[i].sender_uid && f.data.Contains("send_life"));
                        if (index > -1)
                        {
                            Singleton<FacebookManager>.Instance.lstAppRequestsData.RemoveAt(index);
                        }
                        int _extra = lstAppRequestData.FindIndex(f => f.sender_uid == askLifeFBIds[i].sender_uid && f.data.Contains("send_life"));
                        if (_extra > -1)
                        {
                            lstAppRequestData.RemoveAt(_extra);
                        }

                    }

                    // When answering life requests, the rebuild waits for the send callback;
                    // otherwise rows are rebuilt now with the badge update.
                    if(acceptFBIds.Count>0)
                    {
                        SendMessages(acceptFBIds);
                    }
                    else
                    {
                        CreateMessageContainer();
                    }

                    
                    askLifeFBIds.Clear();
                    acceptFBIds.Clear();

                }

            }
            else
            {
                // Offline, so the connection screen opens and nothing is accepted.
                GameObject item = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
                item.GetComponent<LoginToFacebook>().isConnectionCalled = false;
            }

        }
        else
        {
            // Nothing to accept, so it falls back to the send-lives dialog.
            LoginDialog.SetActive(false);
            InboxDialog.SetActive(false);
            SendLivesDialog.SetActive(true);
            btnSendLives.SetActive(false);
            btnInvite.SetActive(false);

            if (Singleton<FacebookManager>.Instance.isInviteFriendAvaiable)
            {
                btnInvite.SetActive(true);
            }
            else
            {
                btnSendLives.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Sets a stored flag, builds the message from the first word of the user's name, and sends one
    /// send_life request to all ids joined with commas. OnSuccessfulMessageSent is the callback.
    /// </summary>
    void SendMessages(List<string> toId)
    {
        PlayerPrefs.SetInt("LifeSentFromMessage",1);
        string title = "Send Life!";
        string Msg = Singleton<FacebookManager>.Instance.MeName.Split(' ')[0] + " Sent You A Life In Gummy Paradise!";
        Singleton<FacebookManager>.Instance.SendAppRequest(title, Msg, "send_life", string.Join(",", toId.ToArray()), OnSuccessfulMessageSent);

    }


    void OnSuccessfulMessageSent1(bool isMessageSent, List<string> lstFriendIds)
    {
        if (isMessageSent)
        {
            for (int i = 0; i < lstFriendIds.Count; i++)
            {
                isInboxChanges = true;
                int index = Singleton<FacebookManager>.Instance.lstAppRequestsData.FindIndex(f => f.sender_uid == lstFriendIds[i].ToString() && f.data.Contains("ask_life"));
                if (index > -1)
                {
                    Singleton<FacebookManager>.Instance.lstAppRequestsData.RemoveAt(index);
                }
                int _extra = lstAppRequestData.FindIndex(f => f.sender_uid == lstFriendIds[i].ToString() && f.data.Contains("ask_life"));
                if (_extra > -1)
                {
                    lstAppRequestData.RemoveAt(_extra);
                }

            }

        }

        CreateMessageContainer();
    }


    /// <summary>
    /// For each friend id, it deletes the first ask_life request from that sender through
    /// FacebookManager and removes it from both lists. Rows and badge are rebuilt whether or not
    /// the send succeeded.
    /// </summary>
    void OnSuccessfulMessageSent(bool isMessageSent, List<object> lstFriendIds)
    {
        if (isMessageSent)
        {
            for (int i = 0; i < lstFriendIds.Count; i++)
            {
                isInboxChanges = true;
                int index = Singleton<FacebookManager>.Instance.lstAppRequestsData.FindIndex(f => f.sender_uid == lstFriendIds[i].ToString() && f.data.Contains("ask_life"));
                if (index > -1)
                {
                    Singleton<FacebookManager>.Instance.DeleteAppRequests(Singleton<FacebookManager>.Instance.lstAppRequestsData[index].request_id);
                    Singleton<FacebookManager>.Instance.lstAppRequestsData.RemoveAt(index);
                }
                int _extra = lstAppRequestData.FindIndex(f => f.sender_uid == lstFriendIds[i].ToString() && f.data.Contains("ask_life"));
                if (_extra > -1)
                {
                    lstAppRequestData.RemoveAt(_extra);
                }

            }

        }

        CreateMessageContainer();
    }

    /// <summary>
    /// Input is disabled for 0.5 s, but LoginButton runs after 0.1 s.
    /// </summary>
    public void OnLoginButtonPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_fconnect, true);
            Invoke("LoginButton", 0.1f);
        }
    }

    /// <summary>
    /// Offline, it opens the connection screen with LastScreen set to "Message_Box"; online, it
    /// opens the same screen with 1 s as the timing argument.
    /// </summary>
    void LoginButton()
    {
        transform.parent.GetComponent<RightSide_Panel>().Close_Restart();
        if (!UserProfile.instance.isInternetAvailable())
        {
            GameObject item = Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            item.GetComponent<LoginToFacebook>().isConnectionCalled = false;
            item.GetComponent<LoginToFacebook>().LastScreen = "Message_Box";
        }
        else
        {
            Singleton<StackManager>.Instance.SpawnUIScreen("Facebook-Connection", false, 1f, true);
        }
    }
}
