/*
 * Shows a reward popup one second after enabling and fills the title with the reward text. It
 * slides the MainContent in with tween id "Down" and out with id "Up" five seconds later. After
 * one more second it resets RewardValue and deactivates itself, about seven seconds after
 * enabling.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GoogleLoginSuccessful : MonoBehaviour
{
    public Text titleText;
    public string RewardValue = "10";
    void OnEnable()
    {
        Invoke("ShowRewardPopup", 1f);
    }
    void ShowRewardPopup()
    {
        // The "###" token in the localized text is replaced with the literal "10".
        titleText.setFormattedTextWithID("txt_googleReward", new TextFormation("###", "10"));
        transform.Find("MainContent").GetComponent<DOTweenAnimation>().DORestartById("Down");
        StartCoroutine("RemoveRewardPopup");
    }

    IEnumerator RemoveRewardPopup()
    {
        yield return new WaitForSeconds(5f);
        transform.Find("MainContent").GetComponent<DOTweenAnimation>().DORestartById("Up");
        yield return new WaitForSeconds(1f);
        RewardValue = "10";
        gameObject.SetActive(false);
    }

}
