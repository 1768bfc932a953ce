/*
 * Checks localisation: the launch language popup's button labels and its switch to the suggested
 * language, removal of the popup for an unknown suggested code, and text lookups for a missing ID
 * and for a formatted text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests : GameTest
{
    /// <summary>
    /// Builds a button with the "Text" and "img-selected" children that the test later looks up by
    /// path.
    /// </summary>
    static Button LanguageButton(Transform parent, string name)
    {
        var button = new GameObject(name).AddComponent<Button>();
        button.transform.SetParent(parent);
        new GameObject("Text").AddComponent<Text>().transform.SetParent(button.transform);
        new GameObject("img-selected").transform.SetParent(button.transform);
        return button;
    }

    [Fact]
    public void LaunchPopupOffersTheSuggestedLanguageAndSwitchesToIt()
    {
        var popup = new GameObject("languageSelection_new");
        // Kept inactive until both language codes are set, so languageSelectionForLaunch wakes
        // with them in place.
        popup.SetActive(false);
        var content = new GameObject("MainContent").transform;
        content.SetParent(popup.transform);
        var bottom = new GameObject("bottom-content").transform;
        bottom.SetParent(content);
        LanguageButton(bottom, "btn-default");
        var suggested = LanguageButton(bottom, "btn-suggested");
        var selection = popup.AddComponent<languageSelectionForLaunch>();
        selection.DefaultLanguageCode = "EN";
        selection.SuggestedLanguageCode = "FR";
        popup.SetActive(true);
        var label = new GameObject("Label").AddComponent<Text>();
        label.gameObject.AddComponent<LocaleText_uGUI>();
        label.setTextWithID("txtFinalizing");
        // Runs one frame so the popup and the locale label are filled in before the checks.
        EngineHost.Step();

        Assert.Equal("English", bottom.Find("btn-default/Text").GetComponent<Text>().text);
        Assert.Equal("Français", bottom.Find("btn-suggested/Text").GetComponent<Text>().text);
        Assert.Equal("Finalizing...", label.text);

        selection.OnSelectSuggestedLangage(suggested);

        // Choosing the suggested button switches the locale to FR, stores "French" under
        // CurrentLanguage, and moves the selection mark from the default button to the suggested
        // one.
        Assert.Equal("FR", LocaleManager.Instance.currentLocale.languageLocale);
        Assert.Equal("French", PlayerPrefs.GetString("CurrentLanguage"));
        Assert.True(suggested.transform.Find("img-selected").gameObject.activeSelf);
        Assert.False(bottom.Find("btn-default/img-selected").gameObject.activeSelf);
    }

    [Fact]
    public void UnknownSuggestedLanguageRemovesThePopup()
    {
        var popup = new GameObject("languageSelection_new");
        var selection = popup.AddComponent<languageSelectionForLaunch>();
        selection.DefaultLanguageCode = "EN";
        selection.SuggestedLanguageCode = "MS";
        // After two frames the popup is gone; Unity's overloaded == reports a destroyed object as
        // null.
        EngineHost.Step();
        EngineHost.Step();
        Assert.True(popup == null);
    }

    [Fact]
    public void MissingTextIdShowsTheIdAndFormattedTextsFillTheirPlaceholder()
    {
        // A missing ID comes back as the ID string itself.
        Assert.Equal("txt_no_such_id", LocalizationExtention.GetTextFromID("txt_no_such_id"));
        var text = new GameObject("Text").AddComponent<Text>();
        // The "###" placeholder is filled with "7", giving "Level 7".
        text.setFormattedTextWithID("txt_level", new TextFormation("###", "7"));
        Assert.Equal("Level 7", text.text);
    }
}
