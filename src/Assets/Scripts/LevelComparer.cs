/*
 * Finds level XML files under a folder, groups them by level number, and copies a fixed set of
 * root elements from each group's main file into the group's other files, saving them in place.
 * The start button stores the inputs in PlayerPrefs and starts ScanAllXML. ScanAllXML parses the
 * files in range and then starts ScanAllData. ScanAllData groups the files and, through
 * ProcessCompare, starts one CompareLevel coroutine per group; CompareLevel calls
 * AddOrCopyElements for each copy. Progress is written to LogReporter.instance, which must exist
 * before the start button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LevelComparer : MonoBehaviour {

    string RootPath = string.Empty;
    int startLevel = 1;
    int endLevel = 1;
    public InputField RootPathContent;
    public InputField StartLevelRange;
    public InputField EndLevelRange;
    List<LevelDetail> AllLevelsDetail = new List<LevelDetail>();

    List<int> ComparedLevel = new List<int>();
    // Use this for initialization
    void Start () {
        // Application.persistentDataPath is only the fallback; a path saved in PlayerPrefs by an
        // earlier start press takes precedence.
        RootPath = Application.persistentDataPath;
        string path = PlayerPrefs.GetString("PathStored", RootPath);
        startLevel = PlayerPrefs.GetInt("startLevel",1);
        endLevel = PlayerPrefs.GetInt("endLevel", 1);
        RootPathContent.text = path;
        StartLevelRange.text = startLevel.ToString();
        EndLevelRange.text = endLevel.ToString();


    }


    void ValidateData()
    {
        RootPath = RootPathContent.text;
        // Text that is not a whole number yields 0 through TryParseInt, so an empty end field
        // gives a range that accepts no positive level.
        startLevel = TryParseInt(StartLevelRange.text);
        endLevel = TryParseInt(EndLevelRange.text);

        PlayerPrefs.SetString("PathStored", RootPath);
        PlayerPrefs.SetInt("startLevel",startLevel);
        PlayerPrefs.SetInt("endLevel",endLevel);
    }

    IEnumerator ScanAllXML()
    {
        AllLevelsDetail.Clear();
        AllLevelsDetail = new List<LevelDetail>();
        // If the folder is missing, the coroutine ends without logging anything and without
        // starting ScanAllData.
        if (Directory.Exists(RootPath))
        {
            
            LogReporter.instance.LogReport("Started", "Scannning Started",LogLevel.COMMOM);
            string[] allXMLFiles = Directory.GetFiles(RootPath, "*.xml", SearchOption.AllDirectories);
            foreach (string filePath in allXMLFiles)
            {
              
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                XDocument xDoc = null;
                yield return new WaitForSeconds(0.01f);
                // For example, Level-12 (1).xml gives 12; a name with no digits gives 0, which is
                // discarded below.
                int levelNumber = GetLevelNo(fileName);
                if (levelNumber >= startLevel && levelNumber <= endLevel)
                    if (TryParseXml(File.ReadAllText(filePath), out xDoc))
                    {
                        // Reached only when startLevel is 0 or less, since GetLevelNo never
                        // returns a negative number; it keeps level 0 out of the groups.
                        if (levelNumber <=0)
                        {
                            continue;
                        }



                        LevelDetail levelData = new LevelDetail(fileName, levelNumber, xDoc, false);
                        levelData.filePath = filePath;
                        if (!AllLevelsDetail.Contains(levelData))
                        {
                            AllLevelsDetail.Add(levelData);
                        }
                       
                    }
               
            }
            LogReporter.instance.LogReport("Done", "Scanning Completed", LogLevel.COMMOM);
            StartCoroutine(ScanAllData());

        }


    }



    IEnumerator ScanAllData()
    {
        LogReporter.instance.LogReport("Started", "Level Update Operation Started.", LogLevel.COMMOM);
        if (AllLevelsDetail.Count < 1)
        {
            LogReporter.instance.LogReport("FAIL", "No Files Found..", LogLevel.FAILURE);
        }
        else
        {
            foreach (LevelDetail item in AllLevelsDetail)
            {
                // ProcessCompare sets isCompared on a whole group, so each level number is handled
                // once even though every file in the group appears in this loop.
                if (!item.isCompared)
                {

                    List<LevelDetail> sameLevelXMLs = GetAllLevelDetailByLevelNo(item.levelNo);
                    if (sameLevelXMLs.Count > 1)
                    {
                        yield return new WaitForSeconds(0.1f);
                        ProcessCompare(sameLevelXMLs);
                    }
                }
            }
            yield return new WaitForSeconds(1);
            LogReporter.instance.LogReport("Success", "Operation completed successfully.", LogLevel.COMMOM);
        }


    }
    void ProcessCompare(List<LevelDetail> levelDetailData)
    {
       
        int LevelNo = levelDetailData.ElementAt(0).levelNo;
        foreach (LevelDetail item in levelDetailData)
        {
            if (AllLevelsDetail.Contains(item))
            {
                // Files are marked before the main-file check, so a group with no Level-N file is
                // still skipped for its later items.
                AllLevelsDetail[AllLevelsDetail.IndexOf(item)].isCompared = true;
            }
        }

        // The main file must be named exactly Level-N, for example Level-12 for group 12;
        // Level-012 joins group 12 but is not matched as its main file.
        LevelDetail mainLevelData = levelDetailData.Where(level => level.fileName == "Level-" + LevelNo.ToString()).FirstOrDefault();
        if (mainLevelData == null)
        {
            return;
        }
        if (levelDetailData.Contains(mainLevelData))
        {
            // The list comes from FindAll, so removing the main entry here leaves AllLevelsDetail
            // unchanged.
            levelDetailData.Remove(mainLevelData);
        }
        StartCoroutine(CompareLevel(mainLevelData, levelDetailData));
     
    }


    IEnumerator CompareLevel(LevelDetail mainLevel, List<LevelDetail> levelDetailData)
    {
        List<ElementData> comparingElements = new List<ElementData>();
        // Element returns null for a tag the main file lacks; such entries are skipped later, and
        // the tag is not removed from the copies.
        comparingElements.Add(new ElementData("Block", mainLevel.fileContent.Root.Element("Block")));
        comparingElements.Add(new ElementData("Candy", mainLevel.fileContent.Root.Element("Candy")));
        comparingElements.Add(new ElementData("NoOfMoves", mainLevel.fileContent.Root.Element("NoOfMoves")));
        comparingElements.Add(new ElementData("FromTop", mainLevel.fileContent.Root.Element("FromTop")));
        comparingElements.Add(new ElementData("Star", mainLevel.fileContent.Root.Element("Star")));
        comparingElements.Add(new ElementData("Objectives", mainLevel.fileContent.Root.Element("Objectives")));
        comparingElements.Add(new ElementData("BossAttackInterval", mainLevel.fileContent.Root.Element("BossAttackInterval")));
        comparingElements.Add(new ElementData("boss1HealthCount", mainLevel.fileContent.Root.Element("boss1HealthCount")));
        comparingElements.Add(new ElementData("boss2HealthCount", mainLevel.fileContent.Root.Element("boss2HealthCount")));
        comparingElements.Add(new ElementData("boss3HealthCount", mainLevel.fileContent.Root.Element("boss3HealthCount")));
        comparingElements.Add(new ElementData("ColorToDisplay", mainLevel.fileContent.Root.Element("ColorToDisplay")));
        comparingElements.Add(new ElementData("NoOfColors", mainLevel.fileContent.Root.Element("NoOfColors")));
        foreach (LevelDetail item in levelDetailData)
        {
            yield return new WaitForSeconds(0.2F);
            AddOrCopyElements(item.levelNo, comparingElements, item);
        }
    }
    void AddOrCopyElements(int LevelNo,List<ElementData> copyingElement, LevelDetail levelDetail)
    {
        foreach (ElementData item in copyingElement)
        {
            XElement srcElement = item.xDocElement;
            if (srcElement != null)
            {
                // Only root-level children are matched by name; nested elements with the same name
                // are left untouched.
                XElement desElement = levelDetail.fileContent.Root.Element(srcElement.Name);
                if (desElement != null)
                {
                    // The source element is still attached to the main document, so LINQ to XML
                    // inserts a copy and the main file stays as it was.
                    levelDetail.fileContent.Root.Element(srcElement.Name).ReplaceWith(srcElement);
                }
                else
                {
                    levelDetail.fileContent.Root.Add(srcElement);
                    LogReporter.instance.LogReport(levelDetail.fileName, srcElement.Name.ToString()+ " => Not found and added ", LogLevel.SUCCESS);
                }
                // The file is rewritten after each copied element, so it can be saved up to twelve
                // times.
                levelDetail.fileContent.Save(levelDetail.filePath);
            }
            else
            {
               
            }


        }
        LogReporter.instance.LogReport("Level-" + LevelNo , " Updated successfully..", LogLevel.COMMOM);
    }






    public void OnStartButtonPressed()
    {
        LogReporter.instance.OnClearButtonPressed();
        ValidateData();
        StartCoroutine( ScanAllXML());
    }

    public void OpenEditor()
    {
        SceneManager.LoadScene("GameEditor");
    }



    List<LevelDetail> GetAllLevelDetailByLevelNo(int levelNo)
    {
        List<LevelDetail> SameLevelDetailData = new List<LevelDetail>();
        SameLevelDetailData = AllLevelsDetail.FindAll(item => item.levelNo == levelNo);
        return SameLevelDetailData;
    }
    int GetLevelNo(string levelName)
    {
        // Only the first run of digits counts, so v2_Level-12 gives 2; a run too long for int
        // fails TryParse and leaves 0.
        MatchCollection Matches = Regex.Matches(levelName, "[0-9]+");
        int mN = 0;

        foreach (var match in Matches)
        {

            int.TryParse(match.ToString(), out mN);
            break;
        }

        return mN;
    }

    int TryParseInt(string val)
    {
        // The initial 1 is not a fallback, because int.TryParse sets the result to 0 when parsing
        // fails.
        int myVal = 1;
        int.TryParse(val, out myVal);

        return myVal;
    }


    public void OnCloseButtonPressed()
    {
        Application.Quit();
    }

    bool TryParseXml(string xmlString, out XDocument res)
    {
        try
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // A DTD makes Load throw, no external resources are resolved, and whitespace-only
            // nodes are dropped; any exception returns false with a null document.
            settings.ProhibitDtd = true;
            settings.XmlResolver = null;
            settings.IgnoreWhitespace = true;
            using (XmlReader reader = XmlReader.Create(new StringReader(xmlString), settings))
            {
                res = XDocument.Load(reader);
            }
            return true;
        }
        catch
        {
            res = null;
            return false;
        }
    }
}

/// <summary>
/// Holds one parsed level file; filePath is set after construction and is where AddOrCopyElements
/// saves the document.
/// </summary>
public class LevelDetail
{
    public string fileName;
    public string filePath;
    public XDocument fileContent;
    public int levelNo;
    /// <summary>
    /// ProcessCompare sets this once the file's level group has been handled.
    /// </summary>
    public bool isCompared;
    public LevelDetail(string _fileName, int _levelNo, XDocument _fileContent, bool _isCompared)
    {
        this.fileName = _fileName;
        this.fileContent = _fileContent;
        this.levelNo = _levelNo;
        this.isCompared = _isCompared;
    }
}



/// <summary>
/// Pairs a tag name with the element taken from the main file; the element is null when that file
/// lacks the tag.
/// </summary>
public class ElementData
{
    public string ElementName = string.Empty;
    public XElement xDocElement;

    public ElementData(string _ElementName, XElement _xDocElement)
    {
        this.ElementName = _ElementName;
        this.xDocElement = _xDocElement;

    }


}
