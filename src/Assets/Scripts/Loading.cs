/*
 * Shows or hides a loading overlay by setting or tweening its CanvasGroup alpha with iTween, and
 * marks the game as loading through InputController.isLoading while the object is enabled.
 * FadeInLoadScreen sets alpha at once or fades it in over 0.15 s, and when an episode screen is on
 * top of the stack it swaps the normal text for an episode tip. FadeOutLoadScreen fades over 0.25
 * s and then deactivates the object, which runs OnDisable to restore the normal text and clear the
 * loading flag. Awake also counts launches in PlayerPrefs when the active scene is LoadingScene.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    #region Public fields

    public CanvasGroup thisCanvasGroup;
    public Text txtLoading;
    public string loadingText = string.Empty;
    #endregion



    #region Private fields
    #endregion



    #region Private methods

    #region Unity lifecycle

    private void Awake()
    {
        // Counts only when this object wakes in LoadingScene; PlayerPrefs.GetInt returns 0 for a
        // missing key, so the first launch stores 1.
        if (SceneManager.GetActiveScene().name == "LoadingScene")
        {
            PlayerPrefs.SetInt("GameLaunchCount", PlayerPrefs.GetInt("GameLaunchCount") + 1);
        }
    }

    // Use this for initialization
    private void Start()
    {
        txtLoading = transform.Find("LoadingScreen-Content/Text").GetComponent<Text>();
        // txtLoading is looked up by path here, replacing any Inspector value, and its starting
        // text is kept in loadingText.
        loadingText = txtLoading.text;
    }

   
    private void OnEnable()
    {
        InputController.isLoading = true;
    }

    public void FadeInLoadScreen(bool Dofadeanimation = false)
    {
        if (Dofadeanimation)
        {
            FadingInLoadingScreen();
        }
        else
        {
            thisCanvasGroup.alpha = 1;
        }

        if (transform.Find("LoadingScreen") == null)
        {
            if (StackManager.Instance.PeekScreen() != null && StackManager.Instance.PeekScreen().name == "EpisodeScreen")
            {
                txtLoading.gameObject.SetActive(false);
                transform.Find("LoadingScreen-Content/TextLoadingEpi").gameObject.SetActive(true);
                // The int Random.Range excludes its upper bound, so English picks one of tips 1 to
                // 5; other locales always get one fixed text.
                if (LocaleManager.Instance.currentLocale.languageLocale == "EN")
                    transform.Find("LoadingScreen-Content/TextLoadingEpi").GetComponent<Text>().setTextWithID("txtEpisodeTips_" + Random.Range(1, 6));
                else
                {
                    transform.Find("LoadingScreen-Content/TextLoadingEpi").GetComponent<Text>().setTextWithID("txt_loadingEpi");
                }
            }
        }
    }

    public void FadeOutLoadScreen()
    {
        StartCoroutine("FadingOutLoadingScreen");
    }


    #region Screen animations
    void FadingInLoadingScreen()
    {
        iTween.ValueTo(gameObject,
           iTween.Hash(
               "from", 0.0f,
               "to", 1.0f,
               "time", 0.15f,
               "easetype", "linear",
               "onupdate", (System.Action<object>)((newVal) =>
               {
                   thisCanvasGroup.alpha = (float)newVal;
               })
                 )
           );
    }

    System.Collections.IEnumerator FadingOutLoadingScreen()
    {
        // Stops a fade-in still running on this object so two tweens don't both write alpha; the
        // 0.5 s wait outlasts the 0.25 s fade before the object is turned off.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject,
        iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 0.25f,
            "easetype", "linear",
            "onupdate", (System.Action<object>)((newVal) =>
            {
                thisCanvasGroup.alpha = (float)newVal;
            })
              )
        );
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }
    #endregion

    private void OnDisable()
    {
        if (transform.Find("LoadingScreen") == null)
        {
            if (transform.Find("LoadingScreen-Content/TextLoadingEpi") != null)
            {
                transform.Find("LoadingScreen-Content/TextLoadingEpi").gameObject.SetActive(false);
                txtLoading.gameObject.SetActive(true);
            }
        }
        InputController.isLoading = false;
        if (IsInvoking("ShowProgress"))
            CancelInvoke("ShowProgress");
    }

    #endregion

    #endregion
}
