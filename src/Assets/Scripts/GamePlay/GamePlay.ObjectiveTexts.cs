/*
 * Keeps the level's objective counter texts in step with collected pieces. A piece's name reaches
 * updateOrderTxt or displayOrderTxt, either directly or after a delay scaled by
 * TimeDecreaseFactor. Those methods match substrings of the name to choose a text and counter
 * pair, then hand the pair to updateTxt. updateTxt finds the goal for that text through the
 * numeric suffix of its parent's name, using orderNo and orderCounts, and shows what remains,
 * hiding the text at zero. Jelly, stone, princess and ingredient texts instead show their own
 * counters directly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class GamePlay : MonoBehaviour
{
    #region new

    IEnumerator delayCall2(string candyName)
    {
        // The wait is half of TimeDecreaseFactor seconds, so a factor of 1 refreshes the text
        // after 0.5 s.
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.5f);
        updateOrderTxt(candyName);
    }

    void destroyCollectBird(collectCandyComplete ccc)
    {
        // The name is copied into a local before the piece is destroyed below, so the delayed
        // coroutine carries only the string.
        string candyName =ccc.candySmall.name;
        StartCoroutine(delayCall(candyName));
            StartCoroutine(PlayClip(GetObjHitSound(), 0f));
            StartCoroutine(onTrail_target_splash(ccc.targetObj, 0f));
        Destroy(ccc.candySmall);
        // Both the duration and the delay scale with TimeDecreaseFactor; a factor of 2 gives a 2 s
        // punch that starts after 0.5 s.
        iTween.PunchScale(ObjectiveRootContainer.parent.gameObject,iTween.Hash("x", .05f, "y", -.035f, "time", TimeDecreaseFactor * 1f, "delay", TimeDecreaseFactor * .25f));
    }
    #endregion
    public void updateJellyTxt()
    {
        if (jellyTxt != null)
        {
            // A counter at or below zero shows 0 and hides the text, so a negative count is never
            // displayed; the stone and princess texts follow the same rule.
            if (jellyCounter <= 0)
            {
                jellyTxt.text = "0";
                jellyTxt.gameObject.SetActive(false);
            }
            else
            {
                jellyTxt.text = jellyCounter.ToString();
            }
        }
    }

    public void updateStoneTxt()
    {
        if (stoneTxt != null)
        {
            if (stoneCounter <= 0)
            {
                stoneTxt.text = "0";
                stoneTxt.gameObject.SetActive(false);
            }
            else
            {
                stoneTxt.text = stoneCounter.ToString();
            }
        }
    }
    public void updatePrincessTxt()
    {
        if (princessTxt != null)
        {
            if (princessCounter <= 0)
            {
                princessTxt.text = "0";
                princessTxt.gameObject.SetActive(false);
            }
            else
            {
                princessTxt.text = princessCounter.ToString();
            }
        }
    }

    private void updateTxt(Text text, int counter)
    {
        if (text != null)
        {

            // The parent's name must be longer than 18 characters; everything after the first 18
            // is parsed as the order key, and int.Parse throws if that suffix is not an integer.
            if (text.transform.parent.name.Length > 18)
            {
                int Key = int.Parse(text.transform.parent.name.Substring(18));
                int index = orderNo.IndexOf(Key);
                // The key's position in orderNo selects the goal in orderCounts; a key not in
                // orderNo, or an orderCounts too short for its index, leaves the text untouched.
                if (index > -1 && index < orderCounts.Count)
                {
                    int curCounter = orderCounts[index];
                    if (counter < curCounter)
                    {
                        int directSetValue = text.text.TryParseInt(-1);
                        // The remainder is the goal minus the counter, written only when the
                        // current text gives -1 or already shows at least the new value, so the
                        // displayed count never rises. For example, goal 20 and counter 5 give 15,
                        // but a text already showing 12 stays at 12.
                        if (directSetValue == -1 || directSetValue >= curCounter - counter)
                            text.text = (curCounter - counter).ToString();
                    }
                    else
                    {
                        // Once the goal is reached or passed, the text shows 0 and is hidden.
                        text.text = "0";
                        text.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    private void updateIngTxt(Text text, int counter)
    {
        if (text != null)
        {
            {
                // This uses the same zero-or-below rule as the jelly text.
                if (ingCounter <= 0)
                {
                    ingTxt.text = "0";
                    ingTxt.gameObject.SetActive(false);
                }
                else
                {
                    ingTxt.text = ingCounter.ToString();
                }
            }
        }
    }
    /// <summary>
    /// Dispatches the seven candy kinds like updateOrderTxt, but feeds updateTxt the separate
    /// Display values instead of the counters.
    /// </summary>
    private void displayOrderTxt(string candyName)
    {
        if (candyName.Contains("Candy_1"))
        {
            updateTxt(candy1Txt, candy1Display);
			updateTxt(boss1Txt, boss1Display);
        }
        else if (candyName.Contains("Candy_2"))
        {
            updateTxt(candy2Txt, candy2Display);
			updateTxt(boss2Txt, boss2Display);
        }
        else if (candyName.Contains("Candy_3"))
        {
            updateTxt(candy3Txt, candy3Display);
			updateTxt(boss3Txt, boss3Display);
        }
        else if (candyName.Contains("Candy_4"))
        {
            updateTxt(candy4Txt, candy4Display);
			updateTxt(boss4Txt, boss4Display);
        }
        else if (candyName.Contains("Candy_5"))
        {
            updateTxt(candy5Txt, candy5Display);
			updateTxt(boss5Txt, boss5Display);
        }
        else if (candyName.Contains("Candy_6"))
        {
            updateTxt(candy6Txt, candy6Display);
			updateTxt(boss6Txt, boss6Display);
        }
        else if (candyName.Contains("Candy_7"))
        {
            updateTxt(candy7Txt, candy7Display);
			updateTxt(boss7Txt, boss7Display);
        }
    }

    void updateOrderTxt(string candyName)
    {
        // Branches are tested in order and the first Contains match wins; each candy kind
        // refreshes both its candy text and its boss text, and a name matching nothing changes no
        // text.
        if (candyName.Contains("Candy_1"))
        {
                 updateTxt(candy1Txt, candy1Counter);
			updateTxt(boss1Txt, boss1Counter);
        }
        else if (candyName.Contains("Candy_2"))
        {
                updateTxt(candy2Txt, candy2Counter);
			updateTxt(boss2Txt, boss2Counter);
        }
        else if (candyName.Contains("Candy_3"))
        {
                updateTxt(candy3Txt, candy3Counter);
			updateTxt(boss3Txt, boss3Counter);
        }
        else if (candyName.Contains("Candy_4"))
        {
                updateTxt(candy4Txt, candy4Counter);
			updateTxt(boss4Txt, boss4Counter);
        }
        else if (candyName.Contains("Candy_5"))
        {
                updateTxt(candy5Txt, candy5Counter);
			updateTxt(boss5Txt, boss5Counter);
        }
        else if (candyName.Contains("Candy_6"))
        {
            updateTxt(candy6Txt, candy6Counter);
			updateTxt(boss6Txt, boss6Counter);
        }
        else if (candyName.Contains("Candy_7"))
        {
                updateTxt(candy7Txt, candy7Counter);
			updateTxt(boss7Txt, boss7Counter);
        }
        else if (candyName.Contains("colorBlast")) {
                    updateTxt(colBlastTxt, colorBlastCounter);
        }
        else if (candyName.Contains("ingredient"))
        { 
            updateIngTxt(ingTxt, ingCounter);
        }
        else if (candyName.Contains("collectible") || candyName.Contains("objrockcandy"))
        {
            updateTxt(collectibleTxt, collectibleCounter);
        }
        else if (candyName.Contains("Strawberry"))
        {
            updateTxt(strawberryTxt, strawberryCounter);
        }
    }

}
