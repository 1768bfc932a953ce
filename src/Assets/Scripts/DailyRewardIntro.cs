/*
 * Builds the reward preview for the current day's special mode and starts that mode's gameplay.
 * When enabled, it asks DailyRewardManager for today's FairyModeRewardsData. It counts how many
 * fields carry a positive value to decide whether the second panel is shown, then clones the
 * RewardContent template once per positive reward through SetData. The close button pops the
 * screen stack. The start button runs OnStartPressed, which switches UserProfile to Cage mode,
 * replaces this screen with the GamePlay screen and adds the gameplay components to its root
 * panel.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardIntro : MonoBehaviour {

    private List<RewardDetails> RewardDetails;
    public Transform RewardContent, RewardContainer;
    GameObject Panel1, Panel2;
    /// <summary>
    /// Running number of tiles created by SetData; it names each tile, and its parity picks the
    /// panel.
    /// </summary>
    int count = 0;
    public void OnEnable()
    {
        // Nothing is built when no rewards data comes back for today.
        FairyModeRewardsData data = Singleton<DailyRewardManager>.Instance.GetRewardsForCurrentDay(true);
        if(data!=null)
        {
            Panel1 = RewardContainer.Find("panel-1").gameObject;
            Panel2 = RewardContainer.Find("panel-2").gameObject;
            // Every public field of FairyModeRewardsData is checked by reflection; SequenceId is
            // skipped in the count.
            FieldInfo[] fields = typeof(FairyModeRewardsData).GetFields();
            int effeciveFields = 0;
            for (int i = 0; i < fields.Length; i++)
			{
                // A field counts when its text form, passed through TryParseInt with -1 as the
                // argument, gives a result above zero.
                if (fields[i].GetValue(data).ToString().TryParseInt(-1) > 0 && fields[i].Name!="SequenceId")
                {
                    effeciveFields++;
                }
            }
            // With fewer than four positive fields Panel2 is hidden, and because SetData checks
            // Panel2's active state, every tile then goes to Panel1.
            if(effeciveFields < 4)
            {
                Panel2.gameObject.SetActive(false);
            }
            // The call order fixes tile order and placement: with Panel2 shown and positive Coin,
            // Gems, Hammer and Rainbow, Coin is tile 1 on Panel1, Gems is 2 on Panel2, Hammer is 3
            // on Panel1 and Rainbow is 4 on Panel2.
            SetData(GameRewardType.Bomb, data.Bomb);
            SetData(GameRewardType.Coin, data.Coin);
            SetData(GameRewardType.Gems, data.Gems);
            SetData(GameRewardType.Hammer, data.Hammer);
            SetData(GameRewardType.Horizontal_Stripe, data.Horizontal_Stripe);
            SetData(GameRewardType.InfiniteLife, data.InfiniteLife);
            SetData(GameRewardType.MovesPlus, data.MovesPlus);
            SetData(GameRewardType.OnFire, data.OnFire);
            SetData(GameRewardType.Rainbow, data.Rainbow);
            SetData(GameRewardType.Swap, data.Swap);
            SetData(GameRewardType.Vertical_Stripe, data.Vertical_Stripe);
            Singleton<FlurryController>.Instance.LogFlurryScreen("Cage_Mode_Start", false, true, "Flurry;GoogleAnalytics;Firebase");
        }
    }

    /// <summary>
    /// Creates one tile from the RewardContent template for a positive value; zero or negative
    /// values add no tile and leave count unchanged.
    /// </summary>
    public void SetData(GameRewardType id, float value)
    {
        if (value>0)
        {
            count++;
            GameObject RewardItem = Instantiate(RewardContent.gameObject);
            if(count % 2 == 0 && Panel2.gameObject.activeSelf)
            {
                RewardItem.transform.SetParent(Panel2.transform);
            }
            else
            {
                RewardItem.transform.SetParent(Panel1.transform);
            }
           
            RewardItem.name = "reward-" + count;
            // SetParent keeps the world scale by default, so the local scale is reset to match the
            // template's layout.
            RewardItem.transform.localScale = Vector3.one;
            RewardItem.transform.Find("txt-reward").GetComponent<Text>().text = value.ToString();
            // The sprite comes from the first rewardImages entry whose rewardType matches id; if
            // that entry has no image, the template's sprite is kept.
            RewardImageManager data = UserProfile.instance.rewardimageslist.rewardImages.Find((RewardImageManager o) => o.rewardType == id);
            if (data.rewardImage != null)
            {
                RewardItem.transform.Find("img-reward").GetComponent<Image>().sprite = data.rewardImage;
            }
            RewardItem.SetActive(true);
        }
    }

    public void OnCloseButtonPressed(Transform clickedbutton)
    {
        if (InputController.canInput)
        {
            // Locks input for 0.5 s so a repeated tap cannot trigger the close twice.
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedbutton, ButtonTypes.close_button, true);
            OnClose();

        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    public void StartButtonPressed(Transform Clickedbutton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(Clickedbutton, ButtonTypes.Green_button_type_1, true);
            // Started by name as a coroutine so it can wait through the delays below.
            StartCoroutine("OnStartPressed");
        }
    }

    IEnumerator OnStartPressed()
    {
        UserProfile.instance.levelmode = UserProfile.LevelMode.Cage;
        // This wait matches the 0.5 s input lock set in StartButtonPressed.
        yield return new WaitForSeconds(0.5f);
        Singleton<StackManager>.Instance.PopScreeen();
        // The screen now on top after the pop is kept so it can be despawned once gameplay is
        // spawned; if nothing is there, the launch stops.
        GameObject peekScreen = Singleton<StackManager>.Instance.PeekScreen();
        if (peekScreen != null)
        {
            UserProfile.SetCurrentLevel( Singleton<DailyRewardManager>.Instance.getSelectedLevel());
            gameObject.OnWindowDepawned();
            yield return new WaitForSeconds(0.3f);
            PlayerPrefs.SetInt("cagemode_played", 1);
            Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", true, 0.7f, true);
            // The gameplay components go onto the root panel of the GamePlay screen spawned just
            // above.
            GameObject GamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
            GamePlayScreen.AddComponent<GameProcess>();
            GamePlayScreen.AddComponent<GamePlay>();
            GamePlayScreen.AddComponent<LevelReader>();
            GamePlayScreen.AddComponent<MatchIndicator>();
            peekScreen.OnWindowDepawned();
        }
    }

}
