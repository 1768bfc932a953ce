/*
 * Swaps a congratulation tag image at random when enabled and plays two rounds of child tweens on
 * first start. When doChangeImage is set, OnEnable picks one of two sprites, records its name in
 * img_name and resizes the image, then clears the flag. Start runs a coroutine that restarts every
 * child DOTweenAnimation by id "0", then by id "1" after 1.5 seconds.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayUITextAnimation : MonoBehaviour
{
    public Sprite img_Mouthwatering;
    public Sprite img_Scrumptious;
    public bool doChangeImage;
    /// <summary>
    /// Holds the name of the last chosen sprite. It is set only when doChangeImage was true on
    /// enable.
    /// </summary>
    [HideInInspector]
    public string img_name;
    
    #region INTERNAL_METHODS


    private void OnEnable()
    {
        if (doChangeImage)
        {
            // Random.Range with ints excludes the upper bound, so it returns 1 to 10, and 5
            // through 10 (six of ten values) pick the MouthWatering sprite.
            if (Random.Range(1, 11) >= 5)
            {
                img_name = "MouthWatering";
                transform.Find("Image-Tag-Bg/Image-Congratulations").GetComponent<Image>().sprite = img_Mouthwatering;
            }
            else
            {
                img_name = "Scrumptious";
                transform.Find("Image-Tag-Bg/Image-Congratulations").GetComponent<Image>().sprite = img_Scrumptious;
            }
            transform.Find("Image-Tag-Bg/Image-Congratulations").GetComponent<Image>().SetNativeSize();
        }

        // The flag is cleared on every enable, so the image changes only on the first enable after
        // doChangeImage is set again.
        doChangeImage = false;
    }

    private void Start()
    {
        StartCoroutine(StartBgAnimation());
    }
    System.Collections.IEnumerator  StartBgAnimation()
    {
        DG.Tweening.DOTweenAnimation[] animations = gameObject.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
        foreach (DG.Tweening.DOTweenAnimation item in animations)
        {
            item.DORestartById("0");
        }
        yield return new WaitForSeconds(1.5f);
        // The children are collected again after the wait, so the id "1" restarts also reach
        // DOTweenAnimations added during the 1.5 seconds.
        animations = gameObject.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
        foreach (DG.Tweening.DOTweenAnimation item in animations)
        {
            item.DORestartById("1");
        }
    }
    #endregion
}
