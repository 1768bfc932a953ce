/*
 * Popup shown while an offer countdown runs. It logs its screen on enable and closes itself when
 * OfferController reports that the countdown has finished. Its header shows the offer controller's
 * title for the English locale, or the localized "txtOfferTitle" text otherwise. On close it pops
 * the screen stack and, when isPopupClicked was set from outside, records the countdown click.
 * When disabled it may re-create the episode screen's cat and start its walk-in.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin;
using LannoLin.Controllers;

public class PreviousOfferScreen : MonoBehaviour
{
	#region --Variables--
    public Text txtHeader;
    [HideInInspector]
    public bool isPopupClicked = false;

    #endregion


    #region --Monobehaviour callbacks--

    private void OnEnable()
    {

        Singleton<FlurryController>.Instance.LogFlurryScreen("Offer_Timer_Screen");

        // Unsubscribed in OnDisable, so only an enabled popup reacts to the countdown ending.
        OfferController.OnOfferCountDownCompleted += OfferController_OnOfferCountDownCompleted;
    }
    // Use this for initialization
    void Start ()
	{
        if (txtHeader != null)
        {
            if (Singleton<LocaleManager>.Instance.currentLocale.languageLocale == "EN")
            {
                txtHeader.text = Singleton<OfferController>.Instance.GetOfferTitle();
            }
            else
            {
                string offerText=Singleton<LocaleManager>.Instance.GetTextFromID("txtOfferTitle");
                txtHeader.text = offerText;
            }
        }
	}

    void OnDisable()
    {
        OfferController.OnOfferCountDownCompleted -= OfferController_OnOfferCountDownCompleted;
        // The cat is spawned only when the episode screen wants the cat animation and has no
        // "Cat(Clone)" child yet, which avoids a second cat. The coroutine runs on the episode
        // screen, so it keeps going after this popup is gone.
        if (EpisodeScreen.instance.IsCatAnimation && EpisodeScreen.instance.transform.Find("Cat(Clone)") == null)
        {
            EpisodeScreen.instance.catForOffer = Instantiate(EpisodeScreen.instance.OfferContainerCat);
            EpisodeScreen.instance.catForOffer.transform.SetParent(EpisodeScreen.instance.transform);
            EpisodeScreen.instance.catForOffer.transform.localScale = new Vector3(45, 45, 45);
            EpisodeScreen.instance.catForOffer.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(150, 10, 0);
            EpisodeScreen.instance.StartCoroutine(EpisodeScreen.instance.CatWalkInAnimation());
        }
    }

    #endregion

    #region --Event Handlers--
    void OfferController_OnOfferCountDownCompleted()
    {
        Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
        OnClose();
    }

    #endregion

    #region --User Actions--
    public void OnOkPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.green_button_type_2);
            // OK closes after the input-lock interval, while the close button closes at once.
            Invoke("OnClose", Constants.inputDisableDelay);
        }
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(Constants.inputDisableDelay);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            OnClose();
        }
    }


    #endregion

    #region --General Methods--

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed();
        // The click is recorded after the stack pop, and only when isPopupClicked was set.
        if (isPopupClicked)
            Singleton<DataBaseManager>.Instance.UpdateIndividualOfferCountdownClick();
    }

    #endregion

}
