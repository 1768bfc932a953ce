/*
 * Picks and shows a hint prefab inside a loading overlay each time the overlay is enabled, and
 * destroys it when the overlay is disabled. OnEnable sets InputController.isLoading, builds the
 * hint through EnableHint and moves the overlay to the last sibling; OnDisable destroys the
 * spawned hint and clears the flag. EnableHint maps the current level to a hint number, lets
 * UpdateManager's per-level hint list replace it for runtime episodes, and spawns the matching
 * prefab from a LoadHintPrefabContainer loaded from Resources. Fading in and out works by tweening
 * alpha, with the fade-out ending by deactivating the object.
 */
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LoadingHint : MonoBehaviour
{
    #region Public fields

    public CanvasGroup thisCanvasGroup;
    #endregion

    #region Text

    #endregion

    #region Private fields

    /// <summary>
    /// The hint instance spawned by the last EnableHint; kept so OnDisable can destroy it, and a
    /// fresh one is spawned on the next enable.
    /// </summary>
    GameObject tipObj;
    /// <summary>
    /// Loaded lazily from Resources and set back to null after each non-cage spawn, so it is loaded
    /// again on the next EnableHint.
    /// </summary>
    private LoadHintPrefabContainer loadHintPrefabContainer;
    #endregion

    #region Private methods

    public void FadeInLoadScreen(bool Dofadeanimation = false)
    {
        if (Dofadeanimation)
        {
            FadingInLoadingScreen();
        }
        else
        {
            thisCanvasGroup.alpha = 1;
        }
    }

    public void FadeOutLoadScreen()
    {
        StartCoroutine("FadingOutLoadingScreen");
    }

    #region Screen animations
    void FadingInLoadingScreen()
    {
        iTween.ValueTo(gameObject,
           iTween.Hash(
               "from", 0.0f,
               "to", 1.0f,
               "time", 0.15f,
               "easetype", "linear",
               "onupdate", (System.Action<object>)((newVal) =>
               {
                   thisCanvasGroup.alpha = (float)newVal;
               })
                 )
           );
    }

    System.Collections.IEnumerator FadingOutLoadingScreen()
    {
        // Halts the fade-in tween first; the 0.5 s wait then covers the 0.25 s fade before
        // deactivation runs OnDisable.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
        iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 0.25f,
            "easetype", "linear",
            "onupdate", (System.Action<object>)((newVal) =>
            {
                thisCanvasGroup.alpha = (float)newVal;
            })
              )
        );
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }
    #endregion

    private void OnEnable()
    {
        InputController.isLoading = true;
        EnableHint();
        // In Unity UI the last sibling renders on top, so the overlay covers the other children of
        // its parent.
        transform.SetAsLastSibling();
    }

    private void OnDisable()
    {
        if (tipObj!=null)
        Destroy(tipObj);
        InputController.isLoading = false;
    }

    #region Hints
    
    private void EnableHint()
    {
        // Each list below names the levels that show one hint number; the if-chain tests them in
        // order from 1 to 26 and the first list holding the level wins. For example level 13 is in
        // the second list and gives hint 2, and level 60 is in the seventh and gives hint 7.
        int LevelNumber = UserProfile.CurrentLevel;
        var HintID_1_li = new List<int>() { 1, 9, 15, 50 };
        var HintID_2_li = new List<int>() { 2, 13 };
        var HintID_3_li = new List<int>() { 12, 18, 28, 131 };
        var HintID_4_li = new List<int>() { 3, 23 };
        var HintID_5_li = new List<int>() { 0 };
        var HintID_6_li = new List<int>() { 4, 87, 91, 94, 105 };
        var HintID_7_li = new List<int>() { 11, 54, 60, 68, 72, 75, 84, 97, 100, 110, 113, 119, 130, 137, 146, 148, 149, 156, 160, 164, 176, 182, 189, 194, 198, 199 };
        var HintID_8_li = new List<int>() { 7, 8, 14, 19, 26, 64, 88, 95 };
        var HintID_9_li = new List<int>() { 16, 22, 27, 38, 52, 57, 70, 80, 85, 89, 93, 102, 104, 109, 114, 115, 120, 124, 132, 136, 139, 143, 147, 155, 157, 163, 165, 169, 171, 172, 177, 185, 187, 190, 191, 195, 197 };
        var HintID_10_li = new List<int>() { 31, 32, 35, 36, 39, 43, 51, 96 };
        var HintID_11_li = new List<int>() { 10, 30, 79 };
        var HintID_12_li = new List<int>() { 17, 25, 40, 46, 55, 63, 71, 92, 108, 127, 179 };
        var HintID_13_li = new List<int>() { 33, 66, 74, 112, 117, 140, 152, 175, 183 };
        var HintID_14_li = new List<int>() { 20, 21, 24, 29, 34, 37, 44 };
        var HintID_15_li = new List<int>() { 5, 6 };
        var HintID_16_li = new List<int>() { 47, 48, 53, 67, 76, 106, 111, 128, 142, 144, 151, 154 };
        var HintID_17_li = new List<int>() { 56, 58, 59, 73, 77, 78, 107, 125, 129, 135, 141, 150, 167, 170, 180, 184 };
        var HintID_18_li = new List<int>() { 0 };
        var HintID_19_li = new List<int>() { 61, 62, 65, 69 };
        var HintID_20_li = new List<int>() { 41, 42, 45, 49, 98, 118 };
        var HintID_21_li = new List<int>() { 101, 116, 134, 159, 173, 192 };
        var HintID_22_li = new List<int>() { 81, 82, 83, 86, 90, 99, 103 };
        var HintID_23_li = new List<int>() { 0 };
        var HintID_24_li = new List<int>() { 0 };
        var HintID_25_li = new List<int>() { 161, 166, 186, 200 };
        var HintID_26_li = new List<int>() { 121, 122, 123, 126, 133, 138, 145, 153, 158, 162, 168, 174, 178, 181, 188, 193, 196 };

        int CurrentHint = 0;

        if (HintID_1_li.Contains(LevelNumber))
        {
            CurrentHint = 1;
        }
        else if (HintID_2_li.Contains(LevelNumber))
        {
            CurrentHint = 2;
        }
        else if (HintID_3_li.Contains(LevelNumber))
        {
            CurrentHint = 3;
        }
        else if (HintID_4_li.Contains(LevelNumber))
        {
            CurrentHint = 4;
        }
        else if (HintID_5_li.Contains(LevelNumber))
        {
            CurrentHint = 5;
        }
        else if (HintID_6_li.Contains(LevelNumber))
        {
            CurrentHint = 6;
        }
        else if (HintID_7_li.Contains(LevelNumber))
        {
            CurrentHint = 7;
        }
        else if (HintID_8_li.Contains(LevelNumber))
        {
            CurrentHint = 8;
        }
        else if (HintID_9_li.Contains(LevelNumber))
        {
            CurrentHint = 9;
        }
        else if (HintID_10_li.Contains(LevelNumber))
        {
            CurrentHint = 10;
        }
        else if (HintID_11_li.Contains(LevelNumber))
        {
            CurrentHint = 11;
        }
        else if (HintID_12_li.Contains(LevelNumber))
        {
            CurrentHint = 12;
        }
        else if (HintID_13_li.Contains(LevelNumber))
        {
            CurrentHint = 13;
        }
        else if (HintID_14_li.Contains(LevelNumber))
        {
            CurrentHint = 14;
        }
        else if (HintID_15_li.Contains(LevelNumber))
        {
            CurrentHint = 15;
        }
        else if (HintID_16_li.Contains(LevelNumber))
        {
            CurrentHint = 16;
        }
        else if (HintID_17_li.Contains(LevelNumber))
        {
            CurrentHint = 17;
        }
        else if (HintID_18_li.Contains(LevelNumber))
        {
            CurrentHint = 18;
        }
        else if (HintID_19_li.Contains(LevelNumber))
        {
            CurrentHint = 19;
        }
        else if (HintID_20_li.Contains(LevelNumber))
        {
            CurrentHint = 20;
        }
        else if (HintID_21_li.Contains(LevelNumber))
        {
            CurrentHint = 21;
        }
        else if (HintID_22_li.Contains(LevelNumber))
        {
            CurrentHint = 22;
        }
        else if (HintID_23_li.Contains(LevelNumber))
        {
            CurrentHint = 23;
        }
        else if (HintID_24_li.Contains(LevelNumber))
        {
            CurrentHint = 24;
        }
        else if (HintID_25_li.Contains(LevelNumber))
        {
            CurrentHint = 25;
        }
        else if (HintID_26_li.Contains(LevelNumber))
        {
            CurrentHint = 26;
        }
        else
        {
            // No list holds the level, so a hint is drawn at random; the int Random.Range excludes
            // its upper bound, giving 1 to 25. Level 500, for example, lands here.
            CurrentHint = UnityEngine.Random.Range(1, 26);
        }


        // Resources.Load returns null when nothing is at that path; the non-cage branch below then
        // spawns nothing.
        if (loadHintPrefabContainer == null)
            loadHintPrefabContainer = (LoadHintPrefabContainer)Resources.Load("Scriptables/LoadHintPrefabContainer");

        // For runtime episodes outside cage mode, an entry in LevelHintDetails for this level
        // overrides the hint chosen above; without one the earlier choice stands.
        if (UserProfile.isRuntimeEpisode && UserProfile.instance.levelmode != UserProfile.LevelMode.Cage)
        {
            int index = UpdateManager.Instance.LevelHintDetails.FindIndex(o => o.LevelNo == LevelNumber);
            if (index > -1)
            {
                CurrentHint =  UpdateManager.Instance.LevelHintDetails[index].HintId;
            }
        }

        // Cage mode ignores CurrentHint and spawns the cage hint, also enabling its UIPopup
        // component.
        if (UserProfile.instance.levelmode == UserProfile.LevelMode.Cage)
        {
            tipObj = loadHintPrefabContainer.SpawnPrefab("hint_26_cage", true);
            tipObj.transform.SetParent(transform.Find("LoadingScreen-Content").transform);
            tipObj.transform.localScale = Vector3.one;
            tipObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            tipObj.GetComponent<UIPopup>().enabled = true;
        }
        else if (loadHintPrefabContainer != null)
        {
            // Hint 11 has a second prefab used past level 50; at level 50 or below the plain
            // hint_11 prefab is spawned.
            if (CurrentHint == 11 && UserProfile.CurrentLevel > 50)
            {
                tipObj = loadHintPrefabContainer.SpawnPrefab("hint_11_1", true);
            }
            else
            {
                tipObj = loadHintPrefabContainer.SpawnPrefab("hint_" + CurrentHint, true);
            }
            // Parented under the content node, then scale and anchored position are reset so the
            // prefab sits at the node's origin at its authored size.
            tipObj.transform.SetParent(transform.Find("LoadingScreen-Content").transform);
            tipObj.transform.localScale = Vector3.one;
            tipObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            loadHintPrefabContainer = null;

            // Zeroing both offsets makes the RectTransform fill its anchor area exactly; this
            // happens only when the spawned object's name is exactly hint_11.
            if (CurrentHint == 11 && tipObj.name.Equals("hint_11"))
            {
                tipObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                tipObj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            }

            else if (CurrentHint == 2)
            {
                // id runs from 1 to 19, of which 9 values are even, so the second image replaces
                // the first a little under half the time.
                int id = UnityEngine.Random.Range(1, 20);
                if ((id % 2) == 0)
                {
                    tipObj.transform.Find("Image_1").gameObject.SetActive(false);
                    tipObj.transform.Find("Image_2").gameObject.SetActive(true);
                }
            }
            else if (CurrentHint == 12)
            {
                // The boss variant comes from PlayerPrefs with a default of 1; stored values above
                // 3 fall back to 1, so values 1 to 3 pick Boss-1 to Boss-3.
                int id = UnityEngine.PlayerPrefs.GetInt("LoadingHintBoostBoss", 1);
                if (id > 3)
                    id = 1;
                tipObj.transform.Find("Boss-"+id).gameObject.SetActive(true);
            }
        }
    }



    #endregion
    #endregion
}
