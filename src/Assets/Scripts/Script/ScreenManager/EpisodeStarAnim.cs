/*
 * Shows a star holder and pops its star icons in one after another, each scaling from zero with an
 * overshooting ease.
 */
using UnityEngine;
using System.Collections;

public class EpisodeStarAnim : MonoBehaviour
{
    float starTime = 0.3f;

    // Shows a level's earned stars ("star-1".."star-3" under it) one after the other.
    IEnumerator StartStarAnimation(Transform star)
    {
        star.gameObject.SetActive(true);
        star.localScale = Vector3.one;
        for (int i = 1; i <= 3; i++)
        {
            // Missing or hidden stars are skipped with no wait, so each shown star takes starTime.
            // Three stars take about 0.9 seconds.
            Transform starN = star.Find("star-" + i);
            if (starN == null || !starN.gameObject.activeSelf)
                continue;
            starN.localScale = Vector3.zero;
            iTween.ScaleTo(starN.gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", starTime, "easeType", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(starTime);
        }
    }
}
