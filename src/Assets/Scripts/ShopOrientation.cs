/*
 * Switches the shop between a landscape layout (panels side by side, horizontal scroll) and a
 * portrait layout (panels stacked, vertical scroll) whenever the device orientation changes.
 * OnEnable applies the current orientation at once and subscribes to
 * OrientationDetector.OnOrientationChanged, which leads to the same path on each later change. The
 * ChangelayoutGroup coroutine re-anchors RootPanel, swaps the layout group on GlobalPanel and on
 * each Coin-Grid child, resizes grid cells and sets this object's LayoutElement size. About 0.2
 * seconds later onchangeorientation resets the scroll position and notifies NewShopScreen. Only
 * ScreenOrientation.LandscapeLeft counts as landscape; every other value, LandscapeRight included,
 * takes the portrait branch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class ShopOrientation : MonoBehaviour
{
    /// <summary>
    /// GlobalPanel's children are the offer panels (names containing "Content") and the coin grid;
    /// RootPanel must carry a RectTransform and a VerticalLayoutGroup; CoinGrid needs at least six
    /// children, each with a third child that has a child of its own.
    /// </summary>
    public GameObject GlobalPanel, RootPanel, CoinGrid;


    public Sprite coinBgPortrait, coinBgLandscape, commonCoinsBg;

    public ScrollRect scrollRect;

    /// <summary>
    /// landscapeValue.x is the width of one offer panel and .y the landscape height; of
    /// portraitValue only .y is read, because the portrait width is fixed at 630.
    /// </summary>
    public Vector2 landscapeValue, portraitValue;




    public LayoutElement thisLayoutElement;


    /// <summary>
    /// Applies the orientation the detector already reports, since no change event will arrive for
    /// the orientation the screen opens in.
    /// </summary>
    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnScreenOrientationChange;
        StartCoroutine("ChangelayoutGroup", Singleton<OrientationDetector>.Instance.currentOrientation);
        Invoke("onchangeorientation", 0.2f);
    }
    void OnDisable()
    {
        // The event is static, so without this unsubscribe a disabled or destroyed shop would
        // still receive orientation changes.
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnScreenOrientationChange;
    }

    void OrientationDetector_OnScreenOrientationChange(ScreenOrientation obj)
    {
        // Started by name, so the string must match the coroutine's method name exactly.
        StartCoroutine("ChangelayoutGroup", obj);
        // Runs 0.2 seconds later rather than in the same frame, so the coroutine has had frames to
        // swap layout groups before the scroll position is reset.
        Invoke("onchangeorientation", 0.2f);
    }

    void onchangeorientation()
    {
        // In landscape the scroll snaps to the left edge (horizontal 0); otherwise it snaps to the
        // top (vertical 1).
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            scrollRect.horizontalNormalizedPosition = 0;
        }
        else
        {
            scrollRect.verticalNormalizedPosition = 1;
        }
        // Requires a NewShopScreen on the same GameObject; GetComponent returns null otherwise and
        // this line throws.
        GetComponent<NewShopScreen>().OnChangeOrientation();
    }


    //Changing Common Values
    IEnumerator ChangelayoutGroup(ScreenOrientation obj)
    {

        if (obj == ScreenOrientation.LandscapeLeft)
        {
            RootPanel.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
            RootPanel.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f);
            RootPanel.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0.5f);
            RootPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            RootPanel.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleLeft;
            RootPanel.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(20, 0, 120, 0);
            scrollRect.vertical = false;
            scrollRect.horizontal = true;
            // Destroy is deferred to the end of the frame, so the old group would still be present
            // when the new one is added; the end-of-frame wait lets it go first.
            if (GlobalPanel.GetComponent<VerticalLayoutGroup>() != null)
                Destroy(GlobalPanel.GetComponent<VerticalLayoutGroup>());


            yield return new WaitForEndOfFrame();

            // Adds a group only when neither kind is present, so running this branch twice in a
            // row does not stack a second layout group.
            if (GlobalPanel.GetComponent<HorizontalLayoutGroup>() == null && GlobalPanel.GetComponent<VerticalLayoutGroup>() == null)
            {
                // AddComponent returns the new group, so padding is set on it directly; the other
                // properties are fetched again through GetComponent.
                GlobalPanel.AddComponent<HorizontalLayoutGroup>().padding = new RectOffset(0, 0, 0, 20);
                GlobalPanel.GetComponent<HorizontalLayoutGroup>().spacing = 15;
                GlobalPanel.GetComponent<HorizontalLayoutGroup>().childForceExpandHeight = true;
                GlobalPanel.GetComponent<HorizontalLayoutGroup>().childForceExpandWidth = false;
                GlobalPanel.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleLeft;

            }

            int totaloffercontents = 0;

            foreach (Transform t in GlobalPanel.transform)
            {
                // Only active Content panels are counted here, because the count drives the
                // landscape width below.
                if (t.name.Contains("Content") && t.gameObject.activeSelf)
                {
                    if (t.GetComponent<GridLayoutGroup>() != null)
                    {
                        t.GetComponent<GridLayoutGroup>().cellSize = new Vector2(329, 300);
                        t.GetComponent<GridLayoutGroup>().constraintCount = 1;
                    }

                    totaloffercontents++;

                    // Reorders the panel's two children for landscape.
                    SwapLayoutObjects(t, obj);

                    t.GetComponent<Image>().sprite = coinBgLandscape;

                }
                else
                {
                    if (t.GetComponent<GridLayoutGroup>() != null)
                    {
                        t.GetComponent<GridLayoutGroup>().cellSize = new Vector2(223, 300);
                        t.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedRowCount;
                        t.GetComponent<GridLayoutGroup>().constraintCount = 2;
                    }


                    // Each Coin-Grid child swaps its horizontal group for a vertical one, waiting
                    // one frame per child for the same deferred-Destroy reason, so the swap spans
                    // as many frames as there are such children.
                    if (t.name.Contains("Coin-Grid"))
                    {
                        foreach (Transform child in t)
                        {
                            if (child.GetComponent<HorizontalLayoutGroup>() != null)
                            {
                                Destroy(child.GetComponent<HorizontalLayoutGroup>());
                                yield return new WaitForEndOfFrame();
                                child.gameObject.AddComponent<VerticalLayoutGroup>();
                                child.GetComponent<VerticalLayoutGroup>().childForceExpandHeight = false;
                                child.GetComponent<VerticalLayoutGroup>().childForceExpandWidth = false;
                            }

                            child.GetComponent<Image>().sprite = commonCoinsBg;

                        }

                    }
                }
            }

            // Resets the nested element of each of the first six CoinGrid entries to x 0; portrait
            // uses x -20 for the same element.
            for (int i = 0; i < 6; i++)
                CoinGrid.transform.GetChild(i).GetChild(2).GetChild(0).localPosition = new Vector3(0, 0, 0);

            // Width matches n panels plus the 15-unit spacing between them; e.g. with
            // landscapeValue.x 300 and 3 panels, 300*3 + 2*15 = 930. With no active panels the
            // result is -15.
            thisLayoutElement.preferredWidth = landscapeValue.x * totaloffercontents + ((totaloffercontents - 1) * 15);
            thisLayoutElement.preferredHeight = landscapeValue.y;

        }
        else
        {


            RootPanel.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
            RootPanel.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1);
            RootPanel.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1);
            RootPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            RootPanel.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
            RootPanel.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, 120, 0);
            scrollRect.vertical = true;
            scrollRect.horizontal = false;
            // Mirror of the landscape branch: remove the horizontal group, wait for the deferred
            // Destroy, then add a vertical group only if none is present.
            if (GlobalPanel.GetComponent<HorizontalLayoutGroup>() != null)
                Destroy(GlobalPanel.GetComponent<HorizontalLayoutGroup>());


            yield return new WaitForEndOfFrame();

            if (GlobalPanel.GetComponent<HorizontalLayoutGroup>() == null && GlobalPanel.GetComponent<VerticalLayoutGroup>() == null)
            {
                GlobalPanel.AddComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, 0, 20);
                GlobalPanel.GetComponent<VerticalLayoutGroup>().spacing = 15;
                GlobalPanel.GetComponent<VerticalLayoutGroup>().childForceExpandHeight = false;
                GlobalPanel.GetComponent<VerticalLayoutGroup>().childForceExpandWidth = false;
                GlobalPanel.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
            }

            int totaloffercontents = 0;


            foreach (Transform t in GlobalPanel.transform)
            {
                // Unlike the landscape branch, this check ignores activeSelf; the count is not
                // used for sizing in portrait.
                if (t.name.Contains("Content"))
                {
                    if (t.GetComponent<GridLayoutGroup>() != null)
                    {
                        t.GetComponent<GridLayoutGroup>().cellSize = new Vector2(310, 305);
                        t.GetComponent<GridLayoutGroup>().constraintCount = 2;
                    }

                    totaloffercontents++;

                    SwapLayoutObjects(t, obj);

                    t.GetComponent<Image>().sprite = coinBgPortrait;

                }
                else
                {
                    if (t.GetComponent<GridLayoutGroup>() != null)
                    {
                        // One full-width row per cell: a 630-wide cell in a single column,
                        // matching the fixed portrait width set below.
                        t.GetComponent<GridLayoutGroup>().cellSize = new Vector2(630, 110);

                        t.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                        t.GetComponent<GridLayoutGroup>().constraintCount = 1;
                    }
                    if (t.name.Contains("Coin-Grid"))
                    {

                        foreach (Transform child in t)
                        {
                            if (child.GetComponent<VerticalLayoutGroup>() != null)
                            {
                                Destroy(child.GetComponent<VerticalLayoutGroup>());
                                yield return new WaitForEndOfFrame();
                                child.gameObject.AddComponent<HorizontalLayoutGroup>();

                                child.GetComponent<HorizontalLayoutGroup>().childForceExpandHeight = false;
                                child.GetComponent<HorizontalLayoutGroup>().childForceExpandWidth = false;
                            }

                            child.GetComponent<Image>().sprite = commonCoinsBg;

                        }
                    }
                }
            }

            for (int i = 0; i < 6; i++)
                CoinGrid.transform.GetChild(i).GetChild(2).GetChild(0).localPosition = new Vector3(-20, 0, 0);
            // Portrait width is fixed at 630 whatever the panel count; only the height comes from
            // portraitValue.
            thisLayoutElement.preferredWidth = 630;
            thisLayoutElement.preferredHeight = portraitValue.y;
        }
    }

    /// <summary>
    /// Puts the child named "Left" at sibling index 1 in landscape and at 0 otherwise, and moves
    /// every other child to the opposite index. For a two-child panel, the non-Left child comes
    /// first in landscape and Left comes first in portrait.
    /// </summary>
    void SwapLayoutObjects(Transform mainObject, ScreenOrientation obj)
    {
        foreach (Transform t in mainObject)
        {
            if (t.name == "Left")
            {
                if (obj == ScreenOrientation.LandscapeLeft)
                {
                    t.SetSiblingIndex(1);
                }
                else
                {
                    t.SetSiblingIndex(0);
                }

            }
            else
            {
                if (obj == ScreenOrientation.LandscapeLeft)
                {
                    t.SetSiblingIndex(0);
                }
                else
                {
                    t.SetSiblingIndex(1);
                }

            }
        }
    }
}
