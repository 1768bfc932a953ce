using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EditorTests : GameTest, IDisposable
{
    const string Level7 = @"<Level>
  <Block><BlockTag>46,4,46,46</BlockTag><BlockTag>3,46,46,46</BlockTag><BlockTag>46,46,46,0</BlockTag></Block>
  <Candy><CandyTag>0,1,2,0</CandyTag><CandyTag>5,0,0,1</CandyTag><CandyTag>2,2,0,0</CandyTag></Candy>
  <NoOfColors>5</NoOfColors>
  <Mode>Moves</Mode>
  <Objectives>True,True,True,False,False,False,False,False,False,False,False</Objectives>
  <Star>1000,2000,3000</Star>
  <JamBlocks>0_1;2_3</JamBlocks>
  <JellyObjectiveCount>3</JellyObjectiveCount>
  <IdealRemainingMoves>3</IdealRemainingMoves>
  <NoOfMoves>20</NoOfMoves>
  <EdgeBlocks>1_2;2_0</EdgeBlocks>
  <GoalPath>0_0;0_1</GoalPath>
  <TotalScreens>1</TotalScreens>
  <TargetScore>2500</TargetScore>
  <ColorToDisplay><ColorNo board=""1"">1,2,4</ColorNo><ColorProb board=""1"">30,30,40</ColorProb></ColorToDisplay>
  <Orders><No>1,3</No><Counts>10,15</Counts><Prob>-1,20</Prob></Orders>
  <FromTop><No>1,5</No><Counts>3,4</Counts><Interval>10,12</Interval><Counter>2</Counter></FromTop>
  <Stick><Block1Row>0</Block1Row><Block1Col>0</Block1Col><Block2Row>1</Block2Row><Block2Col>0</Block2Col><IsBreakable>True</IsBreakable><Count>2</Count></Stick>
  <Author>tester</Author>
</Level>";

    const string Level8 = @"<Level>
  <Block><BlockTag>46,4,46,46</BlockTag><BlockTag>3,46,46,46</BlockTag><BlockTag>46,46,46,46</BlockTag></Block>
  <Candy><CandyTag>0,1,2,0</CandyTag><CandyTag>5,0,0,1</CandyTag><CandyTag>2,2,0,0</CandyTag></Candy>
  <NoOfColors>5</NoOfColors>
  <Mode>Moves</Mode>
  <Objectives>True,True,False,False,False,False,False,False,False,False,False</Objectives>
  <Star>1000,2000,3000</Star>
  <NoOfMoves>20</NoOfMoves>
  <TargetScore>2500</TargetScore>
</Level>";

    public new void Dispose()
    {
        GamePlayUI.withCreator = false;
        base.Dispose();
    }

    string LevelFile(string name) => Path.Combine(Application.persistentDataPath, "Level-" + name + ".xml");

    // The Creator build's tab in the main menu; the screens it opens are in the scene (prespawned) here.
    static CreatorUI CreatorTab(GameObject screen)
    {
        GamePlayUI.withCreator = true;
        GamePlayUI.localPath = true;
        StackManager.Instance.prespawedScreens.Add(new PrespawedScreen(screen, true));
        var tab = new GameObject("CreatorUI");
        tab.SetActive(false);
        var ui = tab.AddComponent<CreatorUI>();
        ui.btnOpenOptions = new GameObject("btnOpenOptions").AddComponent<Button>();
        new GameObject("arrow").transform.SetParent(ui.btnOpenOptions.transform);
        ui.btnSelectLevel = new GameObject("btnSelectLevel").AddComponent<Button>();
        ui.btnReplaceLevel = new GameObject("btnReplaceLevel").AddComponent<Button>();
        tab.SetActive(true);
        return ui;
    }

    // The tab's level selector, with a level number typed in.
    static LevelSelector OpenSelector(string levelName)
    {
        var screen = new GameObject("LevelSelector");
        screen.SetActive(false);
        var selector = screen.AddComponent<LevelSelector>();
        selector.inputLevelNo = new GameObject("Input").AddComponent<InputField>();
        CreatorTab(screen).OnBtnLevelSelectorPressed();
        selector.inputLevelNo.text = levelName;
        selector.OnInputValueChanged(levelName);
        return selector;
    }

    // "Edit" opens the chosen level in the "GameEditor" scene.
    GameEditor OpenEditor(string levelName)
    {
        OpenSelector(levelName).OnEditButtonPressed();
        EngineHost.RunFrames(2);
        return UnityEngine.Object.FindObjectOfType<GameEditor>();
    }

    static void CallEditor(GameEditor editor, string method) =>
        typeof(GameEditor).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, null);

    [Fact]
    public void CreatorPaintsABlockOfTheChosenLevelSavesItAndPlaysIt()
    {
        File.WriteAllText(LevelFile("8"), Level8);
        var editor = OpenEditor("8");

        CallEditor(editor, "LoadLevel");
        var palette = GameObject.Find("scrollForBlocks/ScrollableObjects/Objects").transform.Find("Z_12");
        IT_Gesture.OnTouchDown(palette.position);
        IT_Gesture.OnTouchDown(editor.BlockContainer.transform.Find("Block_2_1").position);
        CallEditor(editor, "SaveThisLevel");

        var saved = XDocument.Load(LevelFile("8")).Root;
        Assert.Equal(new[] { "46,4,46,46", "3,46,46,46", "46,12,46,46" }, saved.Element("Block").Elements("BlockTag").Select(e => e.Value));
        Assert.Equal("5", saved.Element("JellyObjectiveCount").Value);
        Assert.Empty(EngineHost.Exceptions);

        // Back in the Creator build's level selector, "Play" plays the saved level.
        GamePlayScreen.BuildScene();
        EngineHost.Step();
        GamePlayScreen.Build();
        StackManager.Instance.PushScreen(new GameObject("MainMenu"));
        OpenSelector("8").OnPlayButtonPressed();
        EngineHost.RunSeconds(2);
        var board = GameObject.Find("_BlockRoot").transform;
        Assert.Equal(12, board.childCount);
        Assert.Equal("12", board.Find("2_1").tag);
    }

    [Fact]
    public void ALevelSavedByTheEditorReadsBackUnchangedAndGivesItsStarsToItsVariants()
    {
        File.WriteAllText(LevelFile("7"), Level7);
        File.WriteAllText(LevelFile("7_H"), "<Level><NoOfMoves>9</NoOfMoves><Star>5,6,7</Star></Level>");
        var editor = OpenEditor("7");

        CallEditor(editor, "LoadLevel");
        File.Delete(LevelFile("7"));
        CallEditor(editor, "SaveThisLevel");

        string[] Elements(XElement root) => root.Elements().Select(e => e.ToString(SaveOptions.DisableFormatting)).OrderBy(s => s).ToArray();
        Assert.Equal(Elements(XElement.Parse(Level7)), Elements(XDocument.Load(LevelFile("7")).Root));
        var variant = XDocument.Load(LevelFile("7_H")).Root;
        Assert.Equal("1000,2000,3000", variant.Element("Star").Value);
        Assert.Equal("9", variant.Element("NoOfMoves").Value);
    }

    // The grid made for a level with a goal path and no sticks marks the path's cells.
    [Fact]
    public void TheGridMarksTheGoalPathOfALevelWithoutSticks()
    {
        File.WriteAllText(LevelFile("8"), Level8.Replace("<NoOfMoves>", "<GoalPath>0_0;0_1</GoalPath><NoOfMoves>"));
        var editor = OpenEditor("8");
        CallEditor(editor, "LoadLevel");

        CallEditor(editor, "ClearGrid");
        CallEditor(editor, "GenerateGrid");
        EngineHost.RunFrames(1);

        bool Marked(string block) => editor.BlockContainer.transform.Find(block).Find("goalPath").gameObject.activeSelf;
        Assert.True(Marked("Block_0_1"));
        Assert.False(Marked("Block_1_1"));
    }

    [Fact]
    public void TheEditorStaysLockedWithoutTheUnlockCode()
    {
        PlayerPrefs.SetString("Password", "1234");
        File.WriteAllText(LevelFile("7"), Level7);
        var editor = OpenEditor("7");

        GUI.Click("Continue");
        EngineHost.RunFrames(2);
        Assert.Equal(0, editor.BlockContainer.transform.childCount);
        Assert.Equal("1234", PlayerPrefs.GetString("Password"));

        GUI.Click("Ok, Thanks.");
        EngineHost.RunFrames(2);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        Assert.Equal(Level7, File.ReadAllText(LevelFile("7")));
    }

    [Fact]
    public void LevelManagerDownloadsTheChosenSetFromTheMappedServer()
    {
        var files = new System.Collections.Generic.Dictionary<string, string>
        {
            ["/Test-Levels/DragMatch/Set2/Level-1.xml"] = "<Level>one</Level>",
            ["/Test-Levels/DragMatch/Set2/Level-1_M.xml"] = "<Level>one-m</Level>",
            ["/Test-Levels/DragMatch/Set1/Level-2.xml"] = "<Level>other set</Level>",
        };
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await server.GetContextAsync(); } catch (Exception) { return; }
                bool found = files.TryGetValue(ctx.Request.Url.AbsolutePath, out var body);
                ctx.Response.StatusCode = found ? 200 : 404;
                var bytes = Encoding.UTF8.GetBytes(found ? body : "not found");
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        });
        string hostMap = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
        Environment.SetEnvironmentVariable("GAME_HOST_MAP", "192.168.0.242=127.0.0.1:" + port + "," + hostMap);
        try
        {
            var screen = new GameObject("LevelManager");
            screen.SetActive(false);
            var manager = screen.AddComponent<LevelManager>();
            manager.btnReplace = new GameObject("btnReplace").AddComponent<Button>();
            manager.txtMessage = new GameObject("txtMessage").AddComponent<Text>();
            manager.txtReplacedLevel = new GameObject("txtReplacedLevel").AddComponent<Text>();
            manager.toggleEnableSortPath = new GameObject("toggle").AddComponent<Toggle>();
            manager.inputFrom = new GameObject("inputFrom").AddComponent<InputField>();
            manager.inputTo = new GameObject("inputTo").AddComponent<InputField>();
            manager.selectionList = new GameObject("selectionList").AddComponent<Dropdown>();
            manager.selectionList.options.Add(new Dropdown.OptionData { text = "Set1" });
            manager.selectionList.options.Add(new Dropdown.OptionData { text = "Set2" });
            manager.selectionList.value = 1;
            CreatorTab(screen).OnBtnOpenEditorPressed();
            manager.inputTo.text = "2";

            manager.OnReplaceButtonPressed(manager.btnReplace);
            Assert.True(EngineHost.RunUntil(() => manager.txtMessage.text == "REPLACE DONE", 3000));

            Assert.Equal("<Level>one</Level>", File.ReadAllText(LevelFile("1")));
            Assert.Equal("<Level>one-m</Level>", File.ReadAllText(LevelFile("1_M")));
            Assert.False(File.Exists(LevelFile("2")));
            Assert.Equal("Replaced : 1,1_M", manager.txtReplacedLevel.text);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", hostMap);
            server.Stop();
        }
    }
}
