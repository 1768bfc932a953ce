/*
 * Overlay that points at a quest control, in a mode chosen by HelpState before Start. "Collect"
 * moves its btn_ok over the given CollectBtn, and "Intro" places its Quest_button over the episode
 * screen's quest button. Positions are applied again 0.2 s after each orientation change while the
 * overlay is enabled. Collect forwards questData to a sibling QuestRewards manager, and Quest
 * opens the QuestRewards screen. OnBackButton returns false.
 */
using UnityEngine;

using UnityEngine.UI;
public class questHelp : MonoBehaviour, INavigationController 
{
    [HideInInspector]
    public QuestData questData;
    [HideInInspector]
    public Transform OkButtonPosition;
    [SerializeField]
    private Text help_text;
    /// <summary>
    /// Not serialized, so each instance starts as "None"; only in that mode does a background click
    /// close the overlay.
    /// </summary>
    [System.NonSerialized]
    public string HelpState = "None";
    [HideInInspector]
    public string TextId = string.Empty;
    void Start()
    {
        if (TextId != string.Empty)
        {
            help_text.setTextWithID(TextId);
        }
        if (HelpState == "Collect")
        {
            (transform as RectTransform).anchoredPosition = new Vector2(-60, -100);
            Transform OkButton = transform.Find("btn_ok");
            OkButton.gameObject.SetActive(true);
            Vector3 OkButtonPos = OkButtonPosition.position;
            // Keeps the button's own z so only its screen x/y follows the target.
            OkButtonPos.z = OkButton.position.z;
            OkButton.position = OkButtonPos;
        }
        else if (HelpState == "Intro")
        {
            (transform as RectTransform).anchoredPosition = new Vector2(-90, -250);
            if (EpisodeScreenManager.instance != null)
            {
                Vector3 pos = EpisodeScreenManager.instance.transform.Find("Right-Side-Panel/Quest_button").position;
                pos.z = transform.Find("Quest_button").position.z;
                transform.Find("Quest_button").position = pos;
                transform.Find("Quest_button").gameObject.SetActive(true);
            }
        }
    }

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        // Runs once at once; at that point HelpState may still be "None", in which case nothing
        // moves.
        OnOrientationChange();
    }

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        Invoke("OnOrientationChange", 0.2f);
    }

    void OnOrientationChange()
    {
        if (HelpState == "Intro")
        {
            (transform as RectTransform).anchoredPosition = new Vector2(-90, -250);
            Vector3 pos = EpisodeScreenManager.instance.transform.Find("Right-Side-Panel/Quest_button").position;
            pos.z = transform.Find("Quest_button").position.z;
            transform.Find("Quest_button").position = pos;
        }
        else if (HelpState == "Collect")
        {
            (transform as RectTransform).anchoredPosition = new Vector2(-60, -100);
            Transform OkButton = transform.Find("btn_ok");
            Vector3 OkButtonPos = OkButtonPosition.position;
            OkButtonPos.z = OkButton.position.z;
            OkButton.position = OkButtonPos;
        }
    }
    void OnDisable()
    {
        // Unsubscribes so the static event no longer calls into a disabled or destroyed overlay.
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }

    public void OnBlackBgClick()
    {
        if (HelpState == "None" && LannoLin.Controllers.InputController.canInput)
        {
            Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(0.5f);
            Destroy(gameObject,0.1f);
        }	
    }
    public void OnCollectButtonClick()
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            Singleton<LannoLin.Controllers.StackManager>.Instance.PopScreeen();
            
            // Expects a sibling named QuestRewards carrying QuestRewardManager; OnCollectButton
            // there does the claim.
            transform.parent.Find("QuestRewards").GetComponent<QuestRewardManager>().OnCollectButton(questData);
            
            Destroy(gameObject, 0.1f);
        }
    }
    public void OnQuestButtonClick()
    {
        if (LannoLin.Controllers.InputController.canInput)
        {
            Singleton<LannoLin.Controllers.InputController>.Instance.DisableInputForDelay(1.0f*GamePlay.TimeDecreaseFactor);
            Singleton<LannoLin.Controllers.StackManager>.Instance.PopScreeen();
            Singleton<LannoLin.Controllers.StackManager>.Instance.SpawnUIScreen("QuestRewards", false, true);
            Destroy(gameObject, 0.1f);
        }
    }

    public bool OnBackButton()
    {
        return false;
    }
}
