/*
 * Draws an IMGUI level selector when GamePlayUI.withCreator is set: a small button toggles a
 * window where the current level can be stepped, typed, opened in the GameEditor scene or played.
 * Playing spawns the GamePlay screen, adds the gameplay components to its root panel and disables
 * the episode screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LannoLin.Controllers;

public class GUIDisplay : MonoBehaviour
{

    private Rect windowRect = new Rect(10, 30, 155, 80);

    void StartGame(int level)
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("GamePlay", true, 0.7f);
        GameObject gamePlayOBJ = GamePlayUI.instance.GamePlayRootPanel;
        gamePlayOBJ.AddComponent<GameProcess>();
        gamePlayOBJ.AddComponent<GamePlay>();
        gamePlayOBJ.AddComponent<LevelReader>();
        gamePlayOBJ.AddComponent<MatchIndicator>();

        Singleton<StackManager>.Instance.DisableEpisodeScreen();
        gameObject.OnWindowDepawned();
    }

    void OnGUI()
    {
        if (GamePlayUI.withCreator)
        {
            // Scales a 320 by 480 layout to the screen, so on a 640 by 960 screen every rect is
            // drawn twice as large.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(1, 1, 1)), new Vector3(Screen.width / 320f, Screen.height / 480f, 1));

            if (Constants.toggle)
            {
                // The returned rect is kept and passed back on the next frame's call.
                windowRect = GUI.Window(0, windowRect, levelSelectorWindow, "Level Selector");
            }
            else
            {
                if (GUI.Button(new Rect(10, 50, 20, 20), ""))
                {
                    Constants.toggle = !Constants.toggle;
                }
            }
        }


    }

    void levelSelectorWindow(int windowID)
    {
        if (GamePlayUI.withCreator)
        {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(1, 1, 1)), new Vector3(Screen.width / 320f, Screen.height / 480f, 1));

            if (GUI.Button(new Rect(130, 5, 20, 20), "X"))
            {
                Constants.toggle = !Constants.toggle;
            }

            if (GUI.Button(new Rect(5, 30, 50, 20), "Pre"))
            {
                int currentLevel = UserProfile.CurrentLevel;
                // Pre stops at level 1; Next has no upper bound.
                if (currentLevel > 1)
                {
                    currentLevel--;
                }
                UserProfile.SetCurrentLevel(currentLevel);
            }
            if (GUI.Button(new Rect(100, 30, 50, 20), "Next"))
            {
                int currentLevel = UserProfile.CurrentLevel;
                currentLevel++;
                UserProfile.SetCurrentLevel(currentLevel);
            }

            int typedLevel;
            // The field shows the current level and takes at most 3 characters; any text that
            // parses is written back on each GUI pass, so typing 12 sets level 12 at once.
            if (int.TryParse(GUI.TextField(new Rect(60, 30, 35, 20), UserProfile.CurrentLevel + "", 3), out typedLevel))
            {
                UserProfile.SetCurrentLevel(typedLevel);
            }

            if (GUI.Button(new Rect(5, 55, 70, 20), "Edit"))
            {
                if (GamePlayUI.withCreator)
                {
                    SceneManager.LoadScene("GameEditor");
                }
            }
            if (GUI.Button(new Rect(80, 55, 70, 20), "Play"))
            {
                StartGame(UserProfile.CurrentLevel);
            }
        }
    }
}
