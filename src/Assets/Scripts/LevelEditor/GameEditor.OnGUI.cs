/*
 * Draws the level editor's immediate-mode GUI each frame on a fixed 480x320 virtual canvas. If the
 * editor version check fails, it shows only an update prompt. Otherwise it handles a pending save
 * request and then opens at most one full-screen panel, chosen from a set of screen flags.
 */
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{

    private void OnGUI()
    {
        GUI.skin = skn;
        // Scales the 480x320 layout to the real screen; for example, on 960x640 the scale is (2,
        // 2), so Rect(0, 0, 480, 320) fills the display. The zero-degree rotation leaves the
        // layout unrotated.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(1, 1, 1)), new Vector3(Screen.width / 480f, Screen.height / 320f, 1));
        if (isCreatorUpdated)
        {
            // The editor skin is used only while no save is pending; the save dialog keeps the
            // skin set above or the default one.
            if (!saveDialog)
                GUI.skin = guiSkin;
            else
            {
                if (GamePlayUI.localPath)
                {
                    // The flag is cleared before saving so the next OnGUI call does not save the
                    // level again.
                    saveDialog = false;
                    SaveThisLevel();
                }
                else
                {
                    // A null skin makes the confirmation window draw with Unity's built-in default
                    // skin.
                    GUI.skin = null;
                    GUI.Window(8, new Rect(80.0f, 100.0f, 320, 140), AskForContinue, "\n Save To Local");
                }
            }


            // Only the first true flag in this chain is drawn, so its order decides which panel
            // wins when several flags are set.
            if (blockScreen)
            {
                GUI.Window(1, new Rect(0, 0, 480, 320), BlockWindow, string.Empty);
            }
            else if (candyScreen)
            {
                GUI.Window(2, new Rect(0, 0, 480, 320), CandyWindow, string.Empty);
            }
            else if (objectiveScreen)
            {
                GUI.Window(4, new Rect(0, 0, 480, 320), ObjectiveWindow, string.Empty);
            }
            else if (stickScreen)
            {
                GUI.Window(5, new Rect(0, 0, 480, 320), StickWindow, string.Empty);
            }
            else if (personScreen)
            {
                GUI.Window(7, new Rect(0, 0, 480, 320), personWindow, string.Empty);
            }
            else if (princessScreen)
            {
                GUI.Window(8, new Rect(0, 0, 480, 320), princessWindow, string.Empty);
            }
            else if (attackScreen)
            {
                GUI.Window(13, new Rect(0, 0, 480, 320), BossSelectWindow, string.Empty);
            }
            else if (boss1Screen)
            {
                GUI.Window(13, new Rect(0, 0, 480, 320), Boss1Window, string.Empty);
            }
            else if (boss2Screen)
            {
                GUI.Window(13, new Rect(0, 0, 480, 320), Boss2Window, string.Empty);
            }
            else if (boss3Screen)
            {
                GUI.Window(13, new Rect(0, 0, 480, 320), Boss3Window, string.Empty);
            }
            else if (Goalpathwindow)
            {
                GUI.Window(14, new Rect(0, 0, 480, 320), GoalpathWindow, string.Empty);
            }else if (extraScreen)
            {
                GUI.Window(15, new Rect(0, 0, 480, 320), extraWindow, string.Empty);
            }else if(moldScreen)
            {
                GUI.Window(15, new Rect(0, 0, 480, 320), moldWindow, string.Empty);
            }
            else if (movingObjectScreen)
            {
                GUI.Window(14, new Rect(0.0f, 0.0f, 480, 320), MovingObjectWindow, string.Empty);
            }
        }
        else
        {
            // While the version check fails, none of the editor panels or save handling is
            // reached.
            GUI.Window(8, new Rect(80, 100, 320, 140), UpdateCreator, "Old Level Editor Detected !  \n Please update level editor to latest version. :)");
        }
    }
}
