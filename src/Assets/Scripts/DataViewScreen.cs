/*
 * Fills a statistics screen from UserProfile level records. On enable, it totals four metrics
 * across UserProfile.LevelDetails twice: once for levels listed in HelpLevelNo and once for all
 * other levels. It also shows the total session time. SetLevels then adds one row per level, up to
 * UserProfile.LastUnlokedLevel, with that level's own figures. The close button hides the screen
 * by finding it by name under the UI canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class DataViewScreen : MonoBehaviour {

    public Text GeneratePower;
    public Text PowerComb, TwoRainbow, RainbowTapCounts;

    public Text HelpGeneratePower;
    public Text HelpPowerComb, HelpTwoRainbow, HelpRainbowTapCounts;

    public Text PlayingTime;

    /// <summary>
    /// Figures for these level numbers go to the Help fields; every other level goes to the plain
    /// fields.
    /// </summary>
    private List<int> HelpLevelNo = new List<int> { 1, 2, 4, 5, 7, 9, 13, 17, 20, 23, 28, 36 };

    public Transform LevelContainer;


    public void OnCloseButtonPressed(Transform clickedButton)
    {
        Singleton<GameUIController>.Instance.UICanvas.transform.Find("DataViewScreen").gameObject.SetActive(false);
    }
    void OnEnable()
    {
        PowerComb.text = "0";
        HelpPowerComb.text = "0";
        GeneratePower.text = UserProfile.LevelDetails.Where(e=>!HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowersCreated).ToString();
        // Combinations with and without a rainbow are summed into one figure: records totalling 3
        // and 4 show 7.
        PowerComb.text = (UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithRainbow)
            + UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithoutRainbow)).ToString();
        TwoRainbow.text = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.TwoRainbowCombined).ToString();
        RainbowTapCounts.text = UserProfile.LevelDetails.Where(e => !HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.RainbowTapCounts).ToString();

        HelpGeneratePower.text = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowersCreated).ToString();
        HelpPowerComb.text = (UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithRainbow)
            + UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.PowerCombinationsWithoutRainbow)).ToString();
        HelpTwoRainbow.text = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.TwoRainbowCombined).ToString();
        HelpRainbowTapCounts.text = UserProfile.LevelDetails.Where(e => HelpLevelNo.Contains(e.LevelNo)).Sum(o => o.RainbowTapCounts).ToString();
        PlayingTime.text = UserProfile.instance.GetTotalSessionDuration(1, false);
        SetLevels();
    }

    void SetLevels()
    {
        // Covers levels 1 through LastUnlokedLevel inclusive, and adds no rows when that value is
        // below 1.
        for (int i = 1; i <= UserProfile.LastUnlokedLevel; i++)
        {
            LevelData temp = UserProfile.instance.GetLevelData(i, false);
            // Each row is a clone of the LevelContainer template, added as its sibling, so the
            // template stays as the pattern for every row.
            GameObject lvl = Instantiate(LevelContainer.gameObject);
            lvl.name = "Levels-" + i;
            lvl.transform.SetParent(LevelContainer.parent);
            lvl.transform.localScale = Vector3.one;
            lvl.gameObject.SetActive(true);
            // The row's own Text shows the level number; its named children show that level's
            // figures.
            lvl.GetComponent<Text>().text = i + "";
            lvl.transform.Find("powerGenerat").GetComponent<Text>().text = "" + temp.PowersCreated;
            lvl.transform.Find("RemainingMoves").GetComponent<Text>().text = "" + temp.RemainingMoves;
            lvl.transform.Find("LevelRetry").GetComponent<Text>().text = "" + temp.TotalLevelRetry;
            lvl.transform.Find("PowerComb").GetComponent<Text>().text = "" + (temp.PowerCombinationsWithRainbow + temp.PowerCombinationsWithoutRainbow);
        }

    }

}
