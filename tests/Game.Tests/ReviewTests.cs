/*
 * Tests the rate-us popup and the feedback screen that follows a refusal. ShowRatePopup turns on
 * cloud sync, sets a user id, builds both screens over the main menu and spawns the review screen.
 * Each test then presses a button and checks the screen stack, the preferences, the opened URLs
 * and the feedback table file under the data path.
 */
using System.IO;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ReviewTests : GameTest
{
    ReviewScreen review;
    ReviewFeedbackScreen feedback;

    // The "ReviewGame" and "ReviewFeedback" screens (blank prefabs here) over the main menu; LevelComplete shows the first.
    void ShowRatePopup()
    {
        Constants.AWSSync = true;
        PlayerPrefs.SetString("UserUniqueId", "us-west-2:5f0c2a1e-0000-4000-8000-00000000c0de");
        var canvas = MainMenuObjects.Build();
        review = MainMenuObjects.Screen("ReviewGame", canvas).AddComponent<ReviewScreen>();
        var screen = MainMenuObjects.Screen("ReviewFeedback", canvas);
        feedback = screen.AddComponent<ReviewFeedbackScreen>();
        // The blank feedback prefab gets its input field and OK button wired by hand, and an Image
        // is added to the button.
        feedback.SubmissionText = MainMenuObjects.Ui("InputField", screen.transform).AddComponent<InputField>();
        feedback.OkButton = MainMenuObjects.Ui("btn-ok", screen.transform).AddComponent<Button>();
        feedback.OkButton.gameObject.AddComponent<Image>();
        StackManager.Instance.SpawnUIScreen("ReviewGame", false);
        // Time runs past the review screen's opening before any button is pressed.
        EngineHost.RunSeconds(1.1f);
    }

    [Fact]
    public void DecliningToRateAsksForFeedbackAndStoresIt()
    {
        Constants.isAgeAbove13 = true;
        ShowRatePopup();
        review.OnNoClick(null);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("ReviewFeedback", StackManager.Instance.PeekScreen().name);
        Assert.False(review.gameObject.activeSelf);

        feedback.SubmissionText.text = "More levels please";
        // The change handler is called directly with the typed text. Non-blank text enables OK,
        // while the all-blank text in the last test leaves it disabled.
        feedback.OnValueChange(feedback.SubmissionText.text);
        Assert.True(feedback.OkButton.interactable);
        EngineHost.RunSeconds(0.6f);
        feedback.OnYesClick(feedback.OkButton);
        EngineHost.RunSeconds(1);

        string table = File.ReadAllText(Path.Combine(dataPath, "aws", "dynamodb", "gp_feedbackdata.json"));
        Assert.Contains("More levels please", table);
        // The stored row carries both the typed text and the player's unique id.
        Assert.Contains(UserProfile.uniqueId, table);
        Assert.False(feedback.gameObject.activeSelf);
        // Declining leaves RateUsDone at 0, while rating sets it to 1.
        Assert.Equal(0, PlayerPrefs.GetInt("RateUsDone", 0));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RatingOpensTheStorePageOnce()
    {
        Constants.isAgeAbove13 = true;
        ShowRatePopup();
        review.OnYesClick(null);
        EngineHost.RunSeconds(0.5f);
        // Exactly one URL is opened, and it is the profile's rate-us address.
        Assert.Equal(UserProfile.instance.RateUsURL, Assert.Single(EngineHost.OpenedUrls));
        Assert.Equal(1, PlayerPrefs.GetInt("RateUsDone", 0));
        Assert.False(review.gameObject.activeSelf);
    }

    [Fact]
    public void AChildIsNotAskedForFeedbackAndBlankFeedbackCannotBeSent()
    {
        // Under 13, declining skips feedback: the feedback screen stays hidden and the stack is
        // left empty.
        Constants.isAgeAbove13 = false;
        ShowRatePopup();
        review.OnNoClick(null);
        EngineHost.RunSeconds(0.5f);
        Assert.False(feedback.gameObject.activeSelf);
        Assert.Null(StackManager.Instance.PeekScreen());

        feedback.SubmissionText.text = "   ";
        feedback.OnValueChange(feedback.SubmissionText.text);
        Assert.False(feedback.OkButton.interactable);
    }
}
