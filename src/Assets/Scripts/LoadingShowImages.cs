/*
 * Sets a random localized hint on a background panel each time the component becomes active,
 * choosing only from labels that fit the player's stored age and saved login and share flags.
 */
using LannoLin.Controllers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingShowImages : MonoBehaviour
{
    #region Private fields
    public Transform Hint_Background;
    #endregion
    bool isStartCalled = false;
    #region Private methods

    #region Unity lifecycle

    private void Start()
    {
        SetHint();
    }
    void SetHint()
    {
        Hint_Background.Find("Image_1").gameObject.SetActive(true);
        List<int> labelEnabled = new List<int>();
        labelEnabled.Add(2);
        labelEnabled.Add(4);
        if (PlayerPrefs.GetInt("userage", -1) > 13)
        {
            if (PlayerPrefs.GetInt("isFacebookLoginSucessfully", 0) == 0)
            {
                labelEnabled.Add(1);
                labelEnabled.Add(6); 
                labelEnabled.Add(7);
            }
            if (PlayerPrefs.GetInt("isEpisodeUnlockTwitterShare", 0) == 0|| PlayerPrefs.GetInt("isFairyRewardTwitterShare", 0) == 0|| PlayerPrefs.GetInt("isDailyRewardTwitterShare", 0) == 0)
            {
                labelEnabled.Add(3);
                labelEnabled.Add(8);
                labelEnabled.Add(9);
                labelEnabled.Add(11);
            }
        }
        // The int Random.Range starts at index 1, so the first entry, label 2, is not drawn; with
        // only the two base labels the result is always label 4.
        int randomIndex = Random.Range(1, labelEnabled.Count);

        Hint_Background.Find("Text_Hint_Message").GetComponent<LocaleText_uGUI>().txtID = "txt_loading_hint" + labelEnabled[randomIndex];

        Hint_Background.gameObject.SetActive(true);
        isStartCalled = true;
        labelEnabled.Clear();
        labelEnabled = null;
    }
    private void OnEnable()
    {
        // On the first activation OnEnable runs before Start, so the flag leaves that first call
        // to Start; later enables refresh the hint here.
        if(isStartCalled)
            SetHint();
    }

    #endregion

    #endregion
}
