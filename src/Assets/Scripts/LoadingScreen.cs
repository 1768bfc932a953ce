/*
 * Runs the load of MainScene behind a progress display that persists across the scene change.
 * Start launches LoadMainScreen, which loads MainScene asynchronously and records the real
 * progress in ProgressValue, while ShowProgress, repeated every 0.1 s after a 1 s delay, advances
 * a displayed percentage that leads or trails the real one. OnSceneLoaded lifts the display to at
 * least 99 and marks the scene loaded; once the display passes 100 and that mark is set, the
 * repeat stops and the object is destroyed 0.5 s later.
 */
using System.Collections;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    #region Public fields
    public RectTransform ProgressBar;
    public Image loadingImage;
    public RectTransform bee_move;
    #endregion

    #region Private fields
    private float ProgressValue;
    private float lastLoadingPercentage;
    public Text txtLoading;
    string loadingText;
    bool isMainSceneLoaded;
    private bool isLowMemoryDevice = false;
    #endregion

    #region Private methods

    #region Unity lifecycle

    private void Awake()
    {
        // Make sure LoadingScene will never destroy.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    private void Start()
    {
        StartCoroutine(LoadMainScreen());
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if (scene.name == "MainScene")
        {
            if (lastLoadingPercentage < 99)
            {
                lastLoadingPercentage = 99;
            }
            isMainSceneLoaded = true;
        }
    }
    private void GetLoadingText()
    {
        loadingText = txtLoading.text;
    }

    IEnumerator LoadMainScreen()
    {
        if (SystemInfo.systemMemorySize < 1024)
        {
            isLowMemoryDevice = true;
        }
        // The base text is read before the first ShowProgress tick at 1 s, because ShowProgress
        // appends the percentage to it.
        Invoke("GetLoadingText", 0.05f);
        InvokeRepeating("ShowProgress", 1f, 0.1f);
        // Delay for a fix Scene lifecycle bug.
        yield return new WaitForSeconds(0.1f);
        AsyncOperation loadOp = SceneManager.LoadSceneAsync("MainScene");
        loadOp.priority = 0;
        while (!loadOp.isDone)
        {
            if (loadOp.progress * 100 > ProgressValue)
                ProgressValue = loadOp.progress * 100;
            yield return 0;
        }
    }

    private void ShowProgress()
    {
        // Below 80 the display climbs by random steps, 3 to 5 per tick or 2 to 3 on devices under
        // 1024 MB, plus 4 more when real progress leads by over 5. From 80 on it creeps 0.5 per
        // tick while behind real progress, 0.05 once above 99, and 0.7 when level with or ahead of
        // it.
        if (ProgressValue < 80f && lastLoadingPercentage < 80f)
        {
            if (isLowMemoryDevice == true)
                lastLoadingPercentage += Random.Range(2f, 3f);
            else
                lastLoadingPercentage += Random.Range(3f, 5f);

            if (ProgressValue - lastLoadingPercentage > 5)
            {
                lastLoadingPercentage += 4;
            }

        }
        else
        {
            if (lastLoadingPercentage < ProgressValue)
            {
                if (lastLoadingPercentage > 99f)
                {
                    lastLoadingPercentage += 0.05f;
                }
                else
                {
                    lastLoadingPercentage += 0.5f;
                }
            }
            else
            {
                lastLoadingPercentage += 0.7f;
            }
        }
        // Above 100 the value is clamped and the finalizing text shown; until MainScene has loaded
        // each later tick adds 0.7 and clamps again, so the display holds at 100. From 99, steps
        // of 0.7 pass 100 on the second tick.
        if (lastLoadingPercentage > 100f)
        {
            lastLoadingPercentage = 100;
            txtLoading.setTextWithID("txtFinalizing");
            if (isMainSceneLoaded)
            {
                CancelInvoke("ShowProgress");
                Invoke("DestroyLoadingScene", 0.5f);
            }
        }
        else
        {
            // At 50 percent the bee sits at x = 105; the percentage is printed with at least two
            // digits before the point, so 7.5 shows as 07.50.
            bee_move.anchoredPosition = new Vector2(lastLoadingPercentage * 2.1f, 25);
            UpdateProgressBar(lastLoadingPercentage / 100);
            txtLoading.text = loadingText + " " + lastLoadingPercentage.ToString("00.00") + "%";
        }
    }

    void DestroyLoadingScene()
    {
        Destroy(this.gameObject);
    }

    #region ProgressBar
    private void UpdateProgressBar(float value)
    {
        loadingImage.fillAmount = value;
    }
    #endregion

    #endregion

    #region Normal

    public void LoadingMainScreen()
    {
        StartCoroutine("LoadMainScreen");
    }


    #endregion
    #endregion
}
