/*
 * Checks shared infrastructure: that input locks time out and restart, that the back button only
 * closes the top screen when it agrees, and that encrypted XML round-trips through storage.
 */
using System.IO;
using System.Xml.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class InfrastructureTests : GameTest
{
    /// <summary>
    /// Screen script that counts how often the back button consults it and answers with mayClose.
    /// </summary>
    class ClosingScreen : MonoBehaviour, INavigationController
    {
        public bool mayClose;
        public int asked;
        public bool OnBackButton() { asked++; return mayClose; }
    }

    [Fact]
    public void InputLockOpensAfterItsDelayAndALaterLockRestartsIt()
    {
        // Timeline: the first lock at 0 s would end at 0.5 s, but a second 0.5 s lock at 0.3 s
        // keeps input locked at 0.6 s; input is open again at 0.9 s, after the second lock ends at
        // 0.8 s.
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        EngineHost.RunSeconds(0.3f);
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        EngineHost.RunSeconds(0.3f);
        Assert.False(InputController.canInput);
        EngineHost.RunSeconds(0.3f);
        Assert.True(InputController.canInput);
    }

    [Fact]
    public void BackButtonAsksTheTopScreenAndClosesItOnlyWhenItAgrees()
    {
        var stack = Singleton<StackManager>.Instance;
        var first = stack.SpawnUIScreen("EpisodeScreen");
        var popup = stack.SpawnUIScreen("Settings");
        var navigation = popup.AddComponent<ClosingScreen>();
        Assert.Same(popup, stack.PeekScreen());

        // mayClose is still false, so the popup is asked once and stays on top.
        stack.OnBackButtonPressed();
        EngineHost.RunSeconds(1f);
        Assert.Equal(1, navigation.asked);
        Assert.Same(popup, stack.PeekScreen());

        navigation.mayClose = true;
        stack.OnBackButtonPressed();
        EngineHost.RunSeconds(1f);
        Assert.Same(first, stack.PeekScreen());

        // After the last screen is popped, PeekScreen gives null.
        stack.PopScreeen();
        Assert.Null(stack.PeekScreen());
    }

    [Fact]
    public void EncryptedXmlIsUnreadableOnDiskAndParsesBack()
    {
        var doc = new XDocument(new XElement("UserData", new XElement("Gold", "250")));
        XMLParser.SaveXML(doc, "UserData.xml", true);

        var file = Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories);
        // Assert.Single relies on the storage folder being empty when the test starts.
        Assert.Single(file);
        Assert.DoesNotContain("Gold", File.ReadAllText(file[0]));
        // The same encryption flag as the save is passed to read the data back.
        var back = XMLParser.ParseXML("UserData.xml", XMLParser.FileLocation.PersistantResource, true);
        Assert.Equal("250", back.Root.Element("Gold").Value);
    }
}
