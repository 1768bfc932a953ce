/*
 * While this object is active, the power panel is hidden and the objective canvas is raised above
 * other UI; disabling it restores them and hands control back to play. Levels 7 and 17 keep the
 * fire button and the candy path depth, and level 17 also keeps the objective canvas sorting. On
 * disable, levels in HelpLevelNoList resume the game instead of showing the panels again, except
 * level 1. Boosts are placed unless this object is named VideoHelp.
 */
using UnityEngine;
using System;

public class PowerHide : MonoBehaviour
{
	Transform candyPathContainer;
    private void OnEnable()
    {
        GamePlayUI.instance.HidePowerPanel();
        if (UserProfile.CurrentLevel != 7 && UserProfile.CurrentLevel != 17)
        {
            GamePlayUI.instance.HideOnFireButton();
            // The candy path is pushed to z -2.19 while this is shown and set back to -0.19 on
            // disable. The field keeps the reference so that OnDisable can restore it.
            candyPathContainer = GameProcess.instance.gameBoard.transform.Find("candyPathContainer");

			if (candyPathContainer != null) {
				candyPathContainer.localPosition = new Vector3 (candyPathContainer.localPosition.x,
					candyPathContainer.localPosition.y, -2.19f);
			}
           
        }

        if (UserProfile.CurrentLevel != 17)
        {
			GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().overrideSorting = true;
			GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas> ().sortingOrder = 2;
        }
    }

    private void OnDisable()
    {
        // The sorting is reset on every disable, including on level 17 where it was never raised.
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().sortingOrder = 0;
        GamePlayUI.instance.ObjectiveRoot.parent.GetComponent<Canvas>().overrideSorting = false;

        foreach (Transform t in GamePlayUI.instance.ObjectiveRoot)
        {
            if (t.gameObject.activeSelf)
            {
                if (t.Find("img-objective/img-status/yes_fb_inbox") != null)
                {
                    t.Find("img-objective/img-status/yes_fb_inbox").GetComponent<Canvas>().sortingOrder = 0;
                }
            }


        }

		if (candyPathContainer != null) {
			candyPathContainer.localPosition = new Vector3 (candyPathContainer.localPosition.x,
				candyPathContainer.localPosition.y, -0.19f);
		}

        if (!GamePlayUI.instance.HelpLevelNoList.Contains(UserProfile.CurrentLevel))
        {
            GamePlayUI.instance.ShowPowerPanel();
            GamePlayUI.instance.ShowOnFireButton();
        }
        else
        {
            if (UserProfile.CurrentLevel != 1)
            {
                GamePlayUI.instance.ResumeGame();
            }
        }

        if (GamePlay.instance != null)
        {
            if (this.transform.name != "VideoHelp")
            {
                GamePlay.instance.CallPlaceSelectedBoostPowers();
            }
        }
    }
}
