/*
 * Rearranges the offer panel to fit the screen orientation. When the panel is enabled it applies
 * OrientationDetector's current orientation, and each later orientation change runs the same
 * coroutine again. LandscapeLeft turns the panel into a tall column pinned to the right edge, with
 * CenterContent stacked vertically. Every other orientation gives a wide strip at the bottom, laid
 * out horizontally. The coroutine swaps layout groups and ContentSizeFitters, waiting between
 * destroying and adding them, then sets LayoutElement sizes and moves the labels and animations of
 * the named children.
 */
using UnityEngine;
using LannoLin.Controllers;
using System.Collections;
using UnityEngine.UI;

public class OfferScreenOrientation : MonoBehaviour
{
    /// <summary>
    /// Panel with the bundle text and the "weekly_sale_animation" child; its LayoutElement is
    /// resized per orientation.
    /// </summary>
    public GameObject BundleContent;
    public GameObject CoinContent;
    /// <summary>
    /// Assigned in the Inspector but not read by this class.
    /// </summary>
    public GameObject MainContent;
    /// <summary>
    /// Holds "Sale-Container", "btn-buy" and the other offer children; it switches between a
    /// vertical and a horizontal layout group.
    /// </summary>
    public GameObject CenterContent;


    void OnEnable()
    {
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnScreenOrientationChange;
        // Applies the orientation that is current at enable time, so the layout is right before
        // any change event fires; OrientationDetector.Instance must already exist.
        StartCoroutine("ChangelayoutGroup", OrientationDetector.Instance.currentOrientation);
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnScreenOrientationChange; 
    }

	void OrientationDetector_OnScreenOrientationChange (ScreenOrientation obj)
    {
           StartCoroutine("ChangelayoutGroup", obj);
    }

    /// <summary>
    /// Applies one of two fixed layouts; it yields between steps because Destroy only removes a
    /// component at the end of the frame.
    /// </summary>
    IEnumerator ChangelayoutGroup(ScreenOrientation obj)
    {
		// Only LandscapeLeft gets the column layout; LandscapeRight, portrait and any other value
		// fall to the strip layout.
		if (obj == ScreenOrientation.LandscapeLeft)
        {
            transform.localScale = Vector3.one;
            // Pivot and anchors at (1, 0.5) pin the panel to the middle of the right edge, and an
            // x of -40 moves it 40 units in from that edge.
            transform.GetComponent<RectTransform>().pivot = new Vector2(1, 0.5f);
            transform.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
            transform.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 750);
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(-40, 0, 0);
            // Waits 0.1s so the removed horizontal group is gone before the vertical group is
            // added, then waits again before configuring it.
            Destroy(CenterContent.transform.GetComponent<HorizontalLayoutGroup>());
            yield return new WaitForSeconds(0.1f);
            CenterContent.AddComponent<VerticalLayoutGroup>();
            yield return new WaitForSeconds(0.1f);
            CenterContent.transform.GetComponent<VerticalLayoutGroup>().spacing = 5;
            CenterContent.transform.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
            CenterContent.transform.GetComponent<VerticalLayoutGroup>().padding.bottom = 20;
            CenterContent.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 750);
            CenterContent.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -10, 0);
            // Find looks children up by exact name, so renaming them in the hierarchy makes the
            // GetComponent call that follows it fail.
            CenterContent.transform.Find("Sale-Container").GetComponent<LayoutElement>().preferredWidth = 175;
            CenterContent.transform.Find("Sale-Container").GetComponent<LayoutElement>().preferredHeight = 220;

            CoinContent.GetComponent<LayoutElement>().preferredWidth = 225;
            CoinContent.GetComponent<LayoutElement>().preferredHeight = 265;

            BundleContent.GetComponent<LayoutElement>().preferredWidth = 225;
            BundleContent.GetComponent<LayoutElement>().preferredHeight =265;

            CenterContent.transform.Find("btn-buy").GetComponent<LayoutElement>().preferredWidth = 225;
            CenterContent.transform.Find("btn-buy").GetComponent<LayoutElement>().preferredHeight = 85;

            // Removes btn-buy's fitter. The loop below then adds a fresh fitter to every child of
            // CenterContent, btn-buy included.
            Destroy(CenterContent.transform.Find("btn-buy").GetComponent<ContentSizeFitter>());
            // Adds one fitter per child with a 0.01s wait before each, so each child sizes to the
            // preferred width and height set above; with four children this takes at least 0.04s.
            for (int i = 0; i < CenterContent.transform.childCount; i++)
            {
                yield return new WaitForSeconds(0.01f);
                CenterContent.transform.GetChild(i).gameObject.AddComponent<ContentSizeFitter>();
                CenterContent.transform.GetChild(i).gameObject.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
                CenterContent.transform.GetChild(i).gameObject.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            }


            CoinContent.transform.Find("weekly_sale_animation(gems)").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -52.5f, -50);
            CoinContent.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 60);
            CoinContent.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 15, -60);

            BundleContent.transform.Find("weekly_sale_animation").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -60, -50);
            BundleContent.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(207, 85);
            // In the column the bundle text shifts 115 units right and is centred; the strip
            // layout uses other values and right alignment.
            BundleContent.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector3(115, 15, -60);
            BundleContent.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
        }
		else
        {
            // Pivot and anchors at (0.5, 0) pin the panel to the bottom centre, 710x396, lowered
            // 33 units.
            transform.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
            transform.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0);
            transform.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0);
            transform.GetComponent<RectTransform>().sizeDelta = new Vector2(710, 396);
            transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -33, 0);
            // Same wait sequence as the column branch, swapping the vertical group back for a
            // horizontal one.
            Destroy(CenterContent.transform.GetComponent<VerticalLayoutGroup>());
            yield return new WaitForSeconds(0.1f);
            CenterContent.AddComponent<HorizontalLayoutGroup>();
            yield return new WaitForSeconds(0.1f);
            CenterContent.transform.GetComponent<HorizontalLayoutGroup>().spacing = 5;
            CenterContent.transform.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
            CenterContent.transform.GetComponent<HorizontalLayoutGroup>().padding.right = 20;
            CenterContent.GetComponent<RectTransform>().sizeDelta = new Vector2(634, 223);
            CenterContent.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -50, 0);

            // Every child of CenterContent must have a LayoutElement. Each is given 230x85 and
            // loses its fitter, so the horizontal group sizes it from those preferred values.
            for (int i = 0; i < CenterContent.transform.childCount; i++)
            {
                CenterContent.transform.GetChild(i).GetComponent<LayoutElement>().preferredWidth = 230;
                CenterContent.transform.GetChild(i).GetComponent<LayoutElement>().preferredHeight = 85;
                Destroy(CenterContent.transform.GetChild(i).GetComponent<ContentSizeFitter>());
            }

            // Lets the fitters destroyed above disappear before btn-buy gets a new one, so only
            // the buy button sizes itself to its content.
            yield return new WaitForSeconds(0.1f);
            CenterContent.transform.Find("btn-buy").gameObject.AddComponent<ContentSizeFitter>();
            CenterContent.transform.Find("btn-buy").gameObject.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            CenterContent.transform.Find("btn-buy").gameObject.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;


            CoinContent.transform.Find("weekly_sale_animation(gems)").GetComponent<RectTransform>().anchoredPosition = new Vector3(-40, -52.5f, -50);
            CoinContent.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(300, 60);
            CoinContent.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, -60);

            BundleContent.transform.Find("weekly_sale_animation").GetComponent<RectTransform>().anchoredPosition = new Vector3(-30, -60, -50);
            BundleContent.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(372, 60);
            BundleContent.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector3(205, 0, -60);
            BundleContent.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.MiddleRight;
        }
        yield return new WaitForSeconds(0);
    }
}
