/*
 * Builds a list of friends returned by FacebookManager, lets the player tick them, and sends
 * Facebook app-request invites to the ticked ones. OnEnable subscribes to the manager's static
 * list events and then asks for the invitable list. Each received friend becomes a cloned row
 * whose name ends in '_<index>', matching its entry in lstAllFriendsData. Toggle handlers write
 * the tick state into those entries' Status. The accept button copies the Status 1 entries into
 * lstSendFriendData, which SendInvitation drains in batches of up to 50 through SendAppRequest and
 * its OnSuccessfulSent callback.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;


public class FacebookInviteFriends : MonoBehaviour
{
    /// <summary>
    /// Parent that receives every cloned friend row; its child toggles are what the select-all
    /// logic scans.
    /// </summary>
    public Transform FriendsDataPanel;
    /// <summary>
    /// Row prefab cloned per friend; it needs "Text-name" and "Friend-image/Image-Profilepic"
    /// children, since the handlers look them up by those paths.
    /// </summary>
    public Transform FriendDataPanelTemplate;
    public Button BtnAccept;
    public Toggle ToggleSelectAll;
    /// <summary>
    /// Set while a row handler changes ToggleSelectAll, so that OnSelectAllButtonPressed, if run
    /// from that change, skips rewriting every row.
    /// </summary>
    bool isFriendSelectCalled = false;
    /// <summary>
    /// Queue of friends still to be invited; filled on accept and consumed from the front, at most
    /// 50 at a time.
    /// </summary>
    List<FriendsData> lstSendFriendData = new List<FriendsData>();
    /// <summary>
    /// One entry per invitable row, stored at the position given by the index in the row's name, so
    /// a parsed index addresses it directly.
    /// </summary>
    List<FriendsData> lstAllFriendsData = new List<FriendsData>();

    #region FriendsData Class
    /// <summary>
    /// Tick state and identity of one friend row; Status 1 means selected, 0 unselected, and
    /// friendUid is the id placed in the request.
    /// </summary>
    public class FriendsData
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
        // Subscribing before the request below lets the list reply reach this screen; OnDisable
        // removes the same handlers so a hidden screen gets no replies.
        FacebookManager.OnInvitableFriendsListReceived += OnInvitableFriendsListReceivedEvent;
        FacebookManager.OnPlayingFriendsListReceived += OnPlayingFriendsListReceivedEvent;
        // A zero-delay Invoke runs the request on a later frame rather than inside OnEnable.
        Invoke("UpdateFrindsdata", 0.0f);

        Singleton<FlurryController>.Instance.LogFlurryScreen("FB_Invite_Screen", false, true, "Flurry;GoogleAnalytics;Firebase");
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1.0f);
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, 0.0f, -700.0f);
    }

    void OnDisable()
    {
        FacebookManager.OnInvitableFriendsListReceived -= OnInvitableFriendsListReceivedEvent;
        FacebookManager.OnPlayingFriendsListReceived -= OnPlayingFriendsListReceivedEvent;
    }

    /// <summary>
    /// Called by a row toggle. Reads the row index from the part after the first '_' in the toggle
    /// object's name, e.g. "Row_7" gives 7, and stores the tick as Status. Unticking any row clears
    /// select-all; ticking one sets select-all only when every toggle under FriendsDataPanel is on.
    /// </summary>
    public void OnFriendSelectStateChanged(Toggle selectedToggle)
    {
        if (InputController.canInput)
        {
            isFriendSelectCalled = false;
            string[] nameParts = selectedToggle.transform.name.Split(new char[] { '_' });
            // Objects without an '_' suffix, such as rows from the playing-friends list, have no
            // data entry and are ignored.
            if (nameParts.Length < 2)
                return;
            int selectedIndex = int.Parse(nameParts[1]);
            lstAllFriendsData[selectedIndex].Status = selectedToggle.isOn ? 1 : 0;
            if (!selectedToggle.isOn)
            {                
                isFriendSelectCalled = true;
                ToggleSelectAll.isOn = false;
            }
            else
            {
                bool allToggleStatus = true;
                foreach (Toggle toggle in FriendsDataPanel.GetComponentsInChildren<Toggle>())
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

            // Cleared again so later select-all changes made by the player take effect.
            isFriendSelectCalled = false;
        }
    }

    /// <summary>
    /// Sets every row toggle to state and mirrors it into Status, using the same name-suffix index
    /// as the single-row handler. Skipped while input is blocked or while a row handler is updating
    /// select-all; the flag is cleared either way.
    /// </summary>
    public void OnSelectAllButtonPressed(bool state)
    {
        if (InputController.canInput && !isFriendSelectCalled)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            foreach (Toggle toggle in FriendsDataPanel.GetComponentsInChildren<Toggle>())
            {
                toggle.isOn = state;
                string[] nameParts = toggle.transform.name.Split(new char[] { '_' });
                if (nameParts.Length < 2)
                    continue;
                int selectedIndex = int.Parse(nameParts[1]);
                lstAllFriendsData[selectedIndex].Status = toggle.isOn ? 1 : 0;
            }
        }

        isFriendSelectCalled = false;
    }

    /// <summary>
    /// Creates one row per invitable friend, numbering them from 0 in list order; the number goes
    /// into both the row name and the FriendsData entry, and every friend starts ticked with Status
    /// 1.
    /// </summary>
    void OnInvitableFriendsListReceivedEvent(List<InvitableFriendsData> InvitableFriendsList)
    {
        int _index = 0;
        foreach (InvitableFriendsData data in InvitableFriendsList)
        {
            if (FriendDataPanelTemplate != null)
            {
                Transform panel = Instantiate(FriendDataPanelTemplate) as Transform;
                panel.SetParent(FriendsDataPanel, false);
                panel.localScale = Vector3.one;
                // Example: a clone named "Row(Clone)" with index 4 becomes "Row_4"; the template
                // name must hold no '_' of its own so that the index is the second part when
                // split.
                panel.name = (panel.name + "_" + _index).Replace("(Clone)", string.Empty);
                panel.Find("Text-name").GetComponent<Text>().text = data.name;
                // The friend's cached record in the manager decides the picture: a downloaded
                // sprite is used directly, otherwise a FacebookImageUpdator carrying the friend's
                // id is added to the image object.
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
                panel.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Adds name-only rows for friends who already play; they get no index suffix and no
    /// FriendsData entry, so they never take part in an invite.
    /// </summary>
    void OnPlayingFriendsListReceivedEvent(List<PlayingFriendsData> playingFriendsList)
    {
        foreach (PlayingFriendsData data in playingFriendsList)
        {
            if (FriendDataPanelTemplate != null)
            {
                Transform panel = Instantiate(FriendDataPanelTemplate) as Transform;
                panel.SetParent(FriendsDataPanel, false);
                panel.localScale = Vector3.one;

                panel.Find("Text-name").GetComponent<Text>().text = data.name;
                panel.gameObject.SetActive(true);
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
            // The actual send waits 0.5 s, matching the input lock set above.
            Invoke("OnAcceptButtonClick", 0.5f);
        }
    }

    /// <summary>
    /// Without a connection, opens the "Facebook-Connection" screen instead; with one, queues every
    /// ticked friend and starts the batched send, doing nothing when none is ticked.
    /// </summary>
    void OnAcceptButtonClick()
    {
        if (UserProfile.instance.isInternetAvailable())
        {
            lstSendFriendData = lstAllFriendsData.FindAll(f => f.Status == 1);
            if (lstSendFriendData.Count > 0)
            {
                SendInvitation();
            }
        }
        else
        {
            GameObject popUp = StackManager.Instance.SpawnUIScreen("Facebook-Connection", false, 0.5f, true);
            popUp.GetComponent<LoginToFacebook>().isConnectionCalled = false;
        }
    }

    /// <summary>
    /// Sends the next batch: takes up to 50 ids from the front of the queue, removes them, and
    /// posts one app request with the ids comma-joined. Example: 120 queued friends go out as 50,
    /// 50 and 20, each batch started by OnSuccessfulSent; an empty queue ends the chain.
    /// </summary>
    void SendInvitation()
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
            lstSendFriendData.RemoveRange(0, count);
            Fb_InviteFriend(toListValues);
        }
    }

    void Fb_InviteFriend(List<string> friendId)
    {
        string title = "Invite Friends!";
        // The greeting uses only the first space-separated word of the player's name.
        string message = Singleton<FacebookManager>.Instance.MeName.Split(' ')[0] + " has invited you to play Ice Cream Paradise!";
        Singleton<FacebookManager>.Instance.SendAppRequest(title, message, "invite", string.Join(",", friendId.ToArray()), OnSuccessfulSent);
        title = message = null;
    }

    /// <summary>
    /// Callback for each request. On failure the queue is emptied, so the rescheduled
    /// SendInvitation finds nothing and stops; on success the next batch follows 0.5 s later.
    /// </summary>
    void OnSuccessfulSent(bool isRequestSent, List<object> lstFriendIds)
    {
        if (isRequestSent)
        {
            if (lstSendFriendData.Count < 0)
                OnSelectAllButtonPressed(true);
        }
        else
        {
            lstSendFriendData.Clear();
        }
        Invoke("SendInvitation", 0.5f);
    }

    /// <summary>
    /// Asks the manager for the invitable list; the reply arrives through
    /// OnInvitableFriendsListReceivedEvent.
    /// </summary>
    void UpdateFrindsdata()
    {
        Singleton<FacebookManager>.Instance.GetInvitableFriendsList();
    }
    #endregion

}
