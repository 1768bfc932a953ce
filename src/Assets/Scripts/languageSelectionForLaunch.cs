/*
 * Launch dialog that offers a default and a suggested language, each matched by locale code
 * against the LocaleManager list. Start fills the two button labels, using languageName for the
 * default and languageTitle for the suggested language. When the suggested code is not in the
 * list, Start pops the screen and destroys this object. Each button handler checks the shared
 * input gate, blocks input for 0.5 s and plays a tap sound before acting. Screen changes are
 * delayed through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class languageSelectionForLaunch : MonoBehaviour
{
    public string DefaultLanguageCode;
    public string SuggestedLanguageCode;
    public Image FlagImage;

    void Start()
    {
        // A missing content path only skips the labels; the suggested-code check below still runs.
        Transform Sugesstedlanguage = transform.Find("MainContent/bottom-content");

        var defaultIndex = Singleton<LocaleManager>.Instance.locales.FindIndex(item => item.languageLocale == DefaultLanguageCode);
        var suggestedIndex = Singleton<LocaleManager>.Instance.locales.FindIndex(item => item.languageLocale == SuggestedLanguageCode);

        if (Sugesstedlanguage != null)
        {
            if (defaultIndex != -1)
            {
                Sugesstedlanguage.Find("btn-default/Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.locales[defaultIndex].languageName;
            }
            if (suggestedIndex != -1)
            {
                Sugesstedlanguage.Find("btn-suggested/Text").GetComponent<Text>().text = Singleton<LocaleManager>.Instance.locales[suggestedIndex].languageTitle;
            }
        }

        // The dialog is removed whenever the suggested locale is absent, even if the default one
        // is found.
        if (suggestedIndex == -1)
        {
            // Locale does not exist in our remote languages
            // Need to remove this dialog and ignore
            Singleton<StackManager>.Instance.PopScreeen();
            Destroy(this.gameObject);
        }
    }

    public void OnSelectDefaultlanguage(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            // The lookup is repeated on each tap. An unknown code leaves both the locale and the
            // tick marks unchanged.
            var index = Singleton<LocaleManager>.Instance.locales.FindIndex(item => item.languageLocale == DefaultLanguageCode);
            if (index != -1)
            {
                Singleton<LocaleManager>.Instance.ChangeLocale(Singleton<LocaleManager>.Instance.locales[index]);
                // Ticks this button and clears the other one's tick by path. Both buttons must
                // share a parent, keep the names btn-default and btn-suggested, and each hold an
                // img-selected child.
                clickedButton.transform.Find("img-selected").gameObject.SetActive(true);
                clickedButton.transform.parent.Find("btn-suggested/img-selected").gameObject.SetActive(false);
            }
        }
    }

    public void OnSelectSuggestedLangage(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            var index = Singleton<LocaleManager>.Instance.locales.FindIndex(item => item.languageLocale == SuggestedLanguageCode);
            if (index != -1)
            {
                Singleton<LocaleManager>.Instance.ChangeLocale(Singleton<LocaleManager>.Instance.locales[index]);
                clickedButton.transform.Find("img-selected").gameObject.SetActive(true);
                clickedButton.transform.parent.Find("btn-default/img-selected").gameObject.SetActive(false);
            }
        }
    }

    public void OnSelectOtherLanguages(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.Green_button_type_1);
            // Invoke calls CallSelectLanguage, and OnClose below, by method name, so renaming
            // either breaks these delayed calls without a compile error.
            Invoke("CallSelectLanguage", 0.5f);
        }
    }

    public void OnClosePressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button);
            Invoke("OnClose", 0.1f);
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }

    void CallSelectLanguage ()
    {
        Singleton<StackManager>.Instance.SpawnUIScreen("SelectLanguage", false, 0.7f, true);
    }

}
