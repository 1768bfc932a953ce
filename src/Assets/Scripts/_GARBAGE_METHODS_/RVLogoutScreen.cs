/*
 * Account screen that fills in progress stats on Start and offers log out, reset password and
 * close actions. Each button handler runs only when InputController.canInput is set, blocks input
 * for 0.5 s and plays a tap sound before acting. Closing always goes through the StackManager back
 * action. Reset password closes this screen before spawning RVResetPasswordScreen.
 */
using LannoLin.Controllers;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;



public class RVLogoutScreen : MonoBehaviour
{
    public Transform ObjectiveContent;

    private void Start()
    {
        // Levels completed is one less than the last unlocked level, e.g. LastUnlokedLevel 8 gives
        // 7.
        int TempLevelcompleted = UserProfile.LastUnlokedLevel - 1;
        ObjectiveContent.Find("Text-LevelCompleted").GetComponent<Text>().text = TempLevelcompleted.ToString();
        ObjectiveContent.Find("Lable-LevelCompleted").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_levelcompleted") + " :";
        // Stars are summed over every entry in LevelDetails, so an empty list shows 0.
        int TempStarCollected = UserProfile.LevelDetails.Sum(f => f.LevelStar);
        ObjectiveContent.Find("Text-StarCollected").GetComponent<Text>().text = TempStarCollected.ToString();
        ObjectiveContent.Find("Lable-StarCollected").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_starcollected") + " :";
        // Integer math truncates the percent: 7 completed of 30 total gives 700 / 30 = 23%.
        int TempTotalPlayed = (TempLevelcompleted * 100) / UserProfile.TotalLevels;
        ObjectiveContent.Find("Text-TotalPlayed").GetComponent<Text>().text = TempTotalPlayed + "%";
        ObjectiveContent.Find("Lable-TotalPlayed").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.GetTextFromID("txt_totalplayed") + " :";
    }
    public void OnLogOutPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);

            Singleton<DataBaseManager>.Instance.RVLogout();
            OnClose();
        }
    }
    public void OnResetPasswordPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.blue_button_type_1);

            Invoke("OnResetClick", 0.4f);
        }
    }
    void OnResetClick()
    {
        // Runs 0.4 s after the tap and closes this screen before asking StackManager to spawn the
        // reset screen.
        OnClose();
        Singleton<StackManager>.Instance.SpawnUIScreen("RVResetPasswordScreen");
    }
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
    }
    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
    }
}
