/*
 * Builds the quest list panel each time it is enabled. It copies icons from the episode screen's
 * quest definitions onto the stored quests, and on the first launch it sets quest statuses from
 * the highest unlocked level. It then marks Active quests that have reached their target as
 * Complete and creates one row per Active, Complete or Claimed quest. Each row's collect button
 * calls OnCollectButton with that row's quest, which saves the quest as Claimed. After three or
 * more claims it finishes those quests, activates up to three Deactive ones and rebuilds the list
 * through OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class QuestRewardManager : MonoBehaviour
{
    /// <summary>
    /// Parent of the row instances; its children are destroyed and recreated on each OnEnable.
    /// </summary>
    public Transform questContainer;
    /// <summary>
    /// Template row that is cloned once per shown quest; it must have the children CollectBtn,
    /// TargetBG/checkmark, TargetBG/TargetText, disableCollectBtn, Tital_Text and TargetImg.
    /// </summary>
    public Transform questObj;
    private List<QuestData> currentRunningQuests = new List<QuestData>();

    

    private void OnEnable()
    {
        // Stays null unless a Complete quest is found while the displayQuestCompleteHelp flag is
        // still 0; only then is a help overlay shown.
        Transform QuestTransformToHelp = null;
        QuestData currentQuestData = new QuestData();
        foreach (var data in EpisodeScreenManager.instance.questDetails.questData)
        {
            // Matches stored quests to definitions by id; a definition with no stored quest is
            // skipped, and stored quests with no definition keep their current icon.
            int index = UserProfile.QuestDetails.FindIndex(o => o.id == data.id);
            if (index > -1)
                UserProfile.QuestDetails[index].icon = data.icon;
        }
        //this is only for initial launch of the app
        if (PlayerPrefs.GetInt("QuestLaunchCount", 0) == 0)
        {
            // The flag is set before the loop, so this seeding runs only once per install,
            // whatever the loop does.
            PlayerPrefs.SetInt("QuestLaunchCount", 1);
            // Tiers by highest unlocked level: for level 130 the second branch applies, so ids 1–9
            // become Finished, ids 10–12 become Active, and ids 13 and up keep their status. At
            // level 40 or below no status changes.
            foreach (QuestData quest in UserProfile.QuestDetails)
            {
                // Above 160, ids 1–12 are finished. A higher id falls through to the next branch,
                // where it matches neither id test and stays unchanged.
                if (UserProfile.LastUnlokedLevel > 160 && quest.id < 13)
                {
                    quest.status = QuestStatus.Finished;
                }
                else if (UserProfile.LastUnlokedLevel > 120)
                {
                    if (quest.id < 10)
                    {
                        quest.status = QuestStatus.Finished;
                    }
                    else if (quest.id < 13)
                        quest.status = QuestStatus.Active;
                }
                else if (UserProfile.LastUnlokedLevel > 80)
                {
                    if (quest.id < 7)
                    {
                        quest.status = QuestStatus.Finished;
                    }
                    else if (quest.id < 10)
                        quest.status = QuestStatus.Active;
                }
                else if (UserProfile.LastUnlokedLevel > 40)
                {
                    if (quest.id < 4)
                    {
                        quest.status = QuestStatus.Finished;
                    }
                    else if (quest.id < 7)
                        quest.status = QuestStatus.Active;
                }
                // Runs for every quest, including those whose status did not change in this pass.
                UserProfile.instance.UpdateQuestStatus(quest.id, quest.status.ToString());
            }
        }

        // A snapshot of the Active quests; changing a status inside the loop does not alter which
        // items are visited.
        List<QuestData> ActiveList = UserProfile.QuestDetails.FindAll(o => o.status == QuestStatus.Active);
        for (int i = 0; i < ActiveList.Count; i++)
        {
            // count is the target and completed_Count the progress; with a target of 5 and
            // progress of 5 or more the quest becomes Complete.
            if (ActiveList[i].count <= ActiveList[i].completed_Count)
            {
                ActiveList[i].status = QuestStatus.Complete;
                UserProfile.instance.UpdateQuestStatus(ActiveList[i].id, ActiveList[i].status.ToString());
            }
        }
        // Finished and Deactive quests are left out, so they get no row.
        currentRunningQuests = UserProfile.QuestDetails.FindAll(o => o.status == QuestStatus.Active || o.status == QuestStatus.Complete || o.status == QuestStatus.Claimed);
        // Clears rows from an earlier build so that re-enabling, or the rebuild after a third
        // claim, does not stack duplicates.
        foreach (Transform child in questContainer)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < currentRunningQuests.Count; i++)
        {
            GameObject ctn = Instantiate(questObj.gameObject) as GameObject;
            ctn.transform.SetParent(questContainer);
            // OnCollectButton later finds the row by this exact name, so both places must use the
            // same format.
            ctn.name = "Content_" + currentRunningQuests[i].id;
            ctn.transform.localScale = Vector3.one;
            // Per-iteration copies, so each button's lambda captures its own quest rather than the
            // loop variable.
            int id = currentRunningQuests[i].id;
            QuestData questData = currentRunningQuests[i];
            ctn.transform.Find("CollectBtn").GetComponent<Button>().onClick.AddListener(() => OnCollectButton(questData));
            // Claimed rows hide both collect buttons and the progress text and show a checkmark
            // instead.
            if (currentRunningQuests[i].status == QuestStatus.Claimed)
            {
                ctn.transform.Find("CollectBtn").gameObject.SetActive(false);
                ctn.transform.Find("TargetBG/checkmark").gameObject.SetActive(true);
                ctn.transform.Find("TargetBG/TargetText").gameObject.SetActive(false);
                ctn.transform.Find("disableCollectBtn").gameObject.SetActive(false);
            }
            else if (currentRunningQuests[i].status == QuestStatus.Complete)
            {
                
                    // For Complete rows, only the disabled overlay is hidden, which leaves the
                    // live CollectBtn visible; Active rows keep the template's state.
                    ctn.transform.Find("disableCollectBtn").gameObject.SetActive(false);
            }
            ctn.transform.Find("Tital_Text").GetComponent<Text>().text = getQuestString(id, currentRunningQuests[i].count);
            ctn.transform.Find("TargetImg").GetComponent<Image>().sprite = currentRunningQuests[i].icon;
            ctn.transform.Find("TargetImg").GetComponent<Image>().SetNativeSize();
            // Progress is capped at the target: 7 of 5 is shown as "5/5".
            if (currentRunningQuests[i].completed_Count < currentRunningQuests[i].count)
                ctn.transform.Find("TargetBG/TargetText").GetComponent<Text>().text = currentRunningQuests[i].completed_Count + "/" + currentRunningQuests[i].count;
            else
            {
                ctn.transform.Find("TargetBG/TargetText").GetComponent<Text>().text = currentRunningQuests[i].count + "/" + currentRunningQuests[i].count;
            }
            // The flag is set on the first match, so only one Complete quest ever gets the help
            // overlay, across this loop and later launches.
            if((currentRunningQuests[i].status==QuestStatus.Complete && PlayerPrefs.GetInt("displayQuestCompleteHelp",0)==0))
            {
                PlayerPrefs.SetInt("displayQuestCompleteHelp",1);
                QuestTransformToHelp = ctn.transform;
                currentQuestData = questData;
            }
            ctn.SetActive(true);
        }
        if(QuestTransformToHelp != null)
        {
             // Moves the helped row to the top of the container so it is in view under the
             // overlay.
             QuestTransformToHelp.SetAsFirstSibling();
             StartCoroutine(DisplayHelp(QuestTransformToHelp,currentQuestData));
        }
        UserProfile.instance.questDetails_completed_count(4, "LastUnlokedLevel");
        UserProfile.instance.questDetails_completed_count(10, "LastUnlokedLevel");
        UserProfile.instance.questDetails_completed_count(2, "EpisodeNumber");
        UserProfile.instance.questDetails_completed_count(13, "EpisodeNumber");
    }

    /// <summary>
    /// Blocks input, waits half a second, then loads the quest_help prefab under the UI canvas and
    /// pushes it onto the screen stack. Its button is placed over the row's CollectBtn and given
    /// the quest to collect.
    /// </summary>
    private IEnumerator DisplayHelp(Transform Container, QuestData currentQuestData)
    {
        Singleton<InputController>.Instance.DisableInputForDelay(1.0f*GamePlay.TimeDecreaseFactor);
        yield return new WaitForSeconds(.5f);
        GameObject cagemodehelp = (GameObject)Instantiate(Resources.Load("quest_help"));
        // Removes Unity's "(Clone)" suffix so the screen's name matches the prefab name.
        cagemodehelp.name = cagemodehelp.name.Replace("(Clone)", string.Empty);
        cagemodehelp.transform.SetParent(Singleton<GameUIController>.Instance.UICanvas.transform);
        cagemodehelp.transform.localScale = Vector3.one;
        Singleton<StackManager>.Instance.PushScreen(cagemodehelp);
        // questHelp reads these fields in its Start, which runs after this coroutine step.
        cagemodehelp.GetComponent<questHelp>().HelpState = "Collect";
        cagemodehelp.GetComponent<questHelp>().TextId = "txt_questwon";
        cagemodehelp.GetComponent<questHelp>().OkButtonPosition = Container.Find("CollectBtn");
        cagemodehelp.GetComponent<questHelp>().questData = currentQuestData;
        cagemodehelp.SetActive(true);
        cagemodehelp.transform.GetComponent<Canvas>().sortingOrder = 5;
    }

    /// <summary>
    /// Maps a quest id to a localization key and puts count in place of "###". Ids 3 and 14 share a
    /// key, as do 5 and 11; for example, id 11 with count 20 uses txt_quests_5 with "20". Unlisted
    /// ids pass an empty key.
    /// </summary>
    private string getQuestString(int questId, int count)
    {
        string str = string.Empty;
        switch (questId)
        {
            case 1:
                str = "txt_quests_1";
                break;
            case 2:
                str = "txt_quests_2";
                break;
            case 3:
            case 14:
                str = "txt_quests_3";
                break;
            case 4:
                str = "txt_quests_4";
                break;
            case 5:
            case 11:
                str = "txt_quests_5";
                break;
            case 6:
                str = "txt_quests_6";
                break;
            case 7:
                str = "txt_quests_7";
                break;
            case 8:
                str = "txt_quests_8";
                break;
            case 9:
                str = "txt_quests_9";
                break;
            case 10:
                str = "txt_quests_10";
                break;
            case 12:
                str = "txt_quests_12";
                break;
            case 13:
                str = "txt_quests_13";
                break;
            case 15:
                str = "txt_quests_15";
                break;
            default:
                break;
        }
        return Singleton<LocaleManager>.Instance.GetFormattedTextFromID(str, new TextFormation("###", count.ToString()));
    }

    /// <summary>
    /// Runs when the panel closes. It shows the boost screen if the episode data asks for it, and
    /// hides the quest button's alert icon once no stored quest is still Complete.
    /// </summary>
    void OnDisable()
    {
        if(EpisodeScreenManager.instance.EpisodeData._callBoostScreen){
            EpisodeScreenManager.instance.CheckandCallBoost();
        }
        
        int val = UserProfile.QuestDetails.FindIndex(o => o.status == QuestStatus.Complete);
        if(val == -1)
        {
            EpisodeScreenManager.instance.transform.Find("Right-Side-Panel/Quest_button/button/alert_icon").gameObject.SetActive(false);
        }
    }

    public void OnCloseButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
    }
    /// <summary>
    /// Opens the reward screen with this quest's rewards, then saves the quest as Claimed and
    /// changes its row to the claimed look. With three Claimed quests, all three become Finished,
    /// the first three Deactive quests in list order become Active, and OnEnable rebuilds the rows.
    /// </summary>
    public void OnCollectButton(QuestData questData)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            GameObject questRewards = Singleton<StackManager>.Instance.SpawnUIScreen("QuestRewardSuccess", false, true);
            // rewards is assigned here before the success screen's Start runs, which reads it.
            questRewards.GetComponent<QuestRewardSuccess>().rewards = questData.rewardData;

            questData.status = QuestStatus.Claimed;
            GameObject container = questContainer.Find("Content_" + questData.id).gameObject;
            if (container != null)
            {
                container.transform.Find("CollectBtn").gameObject.SetActive(false);
                container.transform.Find("TargetBG/checkmark").gameObject.SetActive(true);
                container.transform.Find("TargetBG/TargetText").gameObject.SetActive(false);
                container.transform.Find("disableCollectBtn").gameObject.SetActive(false);
            }
            UserProfile.instance.UpdateQuestStatus(questData.id, questData.status.ToString());
            List<QuestData> claimedList = UserProfile.QuestDetails.FindAll(o => o.status == QuestStatus.Claimed);
            if (claimedList.Count >= 3)
            {
                for (int i = 0; i < claimedList.Count; i++)
                {
                    claimedList[i].status = QuestStatus.Finished;
                    UserProfile.instance.UpdateQuestStatus(claimedList[i].id, claimedList[i].status.ToString());
                }
                List<QuestData> deactiveList = UserProfile.QuestDetails.FindAll(o => o.status == QuestStatus.Deactive);
                // Activates at most three: min(Deactive count, 3).
                for (int i = 0; i < (deactiveList.Count >= 3 ? 3 : deactiveList.Count); i++)
                {
                    deactiveList[i].status = QuestStatus.Active;
                    UserProfile.instance.UpdateQuestStatus(deactiveList[i].id, deactiveList[i].status.ToString());
                }
                // Calling OnEnable directly reruns the whole build; the first-launch seeding is
                // skipped because its PlayerPrefs flag is already set.
                OnEnable();
            }
        }
    }
    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
