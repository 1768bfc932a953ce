/*
 * Checks the level comparer tool against XML level files saved under the test's data folder.
 * BuildComparer builds the tool and the log reporter it writes to from bare GameObjects, then
 * fills the root path and level range inputs. The test presses start and gives the engine three
 * seconds to process the range. It then expects an "_easy" variant inside the range to carry the
 * main level's elements, a variant outside it to stay as it was, and the root path to be kept in
 * PlayerPrefs.
 */
using System.IO;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelToolTests : GameTest
{
    LevelComparer BuildComparer(string root, int start, int end)
    {
        var log = new GameObject("LogReporter");
        // The object stays inactive while the reporter's references are wired, so its start-up
        // code (deferred by Unity until activation) sees the parent, template and clear button
        // already set.
        log.SetActive(false);
        var reporter = log.AddComponent<LogReporter>();
        reporter.LogTextParent = new GameObject("Logs").transform;
        reporter.LogTextTemplate = new GameObject("LogText").transform;
        new GameObject("Tag").AddComponent<Text>().transform.SetParent(reporter.LogTextTemplate);
        new GameObject("Log").AddComponent<Text>().transform.SetParent(reporter.LogTextTemplate);
        reporter.btnClear = new GameObject("btnClear").AddComponent<Button>();
        log.SetActive(true);

        var comparer = new GameObject("LevelComparer").AddComponent<LevelComparer>();
        comparer.RootPathContent = new GameObject("Path").AddComponent<InputField>();
        comparer.StartLevelRange = new GameObject("Start").AddComponent<InputField>();
        comparer.EndLevelRange = new GameObject("End").AddComponent<InputField>();
        // One engine step lets the new components start before the inputs get their text, so the
        // values written next are the ones the start button reads.
        EngineHost.Step();
        comparer.RootPathContent.text = root;
        comparer.StartLevelRange.text = start.ToString();
        comparer.EndLevelRange.text = end.ToString();
        return comparer;
    }

    [Fact]
    public void VariantsOfALevelGetTheMainLevelsElements()
    {
        var root = Path.Combine(dataPath, "levels");
        Directory.CreateDirectory(root);
        new XDocument(new XElement("Level", new XElement("NoOfMoves", "20"), new XElement("Star", "100,200,300"))).Save(Path.Combine(root, "Level-4.xml"));
        new XDocument(new XElement("Level", new XElement("NoOfMoves", "35"))).Save(Path.Combine(root, "Level-4_easy.xml"));
        new XDocument(new XElement("Level", new XElement("NoOfMoves", "9"))).Save(Path.Combine(root, "Level-9_easy.xml"));

        // The range 1–5 takes in level 4 but not level 9, so Level-9_easy must come out unchanged
        // while Level-4_easy is rewritten.
        BuildComparer(root, 1, 5).OnStartButtonPressed();
        EngineHost.RunSeconds(3f);

        var variant = XDocument.Load(Path.Combine(root, "Level-4_easy.xml")).Root;
        // The variant's own value of 35 moves gives way to the main level's 20, and the Star
        // element it lacked is added.
        Assert.Equal("20", variant.Element("NoOfMoves").Value);
        Assert.Equal("100,200,300", variant.Element("Star").Value);
        Assert.Equal("9", XDocument.Load(Path.Combine(root, "Level-9_easy.xml")).Root.Element("NoOfMoves").Value);
        Assert.Equal(root, PlayerPrefs.GetString("PathStored"));
    }
}
