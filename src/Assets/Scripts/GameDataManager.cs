using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Game data kept on the device: the Facebook app requests the user sent (who to, what, when), in FBAppRequests.xml,
/// and the level data merged from the server into the profile.
/// </summary>
public class GameDataManager : Singleton<GameDataManager>
{
    const string AppRequestsXmlName = "FBAppRequests.xml";

    XDocument appRequestsDoc;

    /// <summary>
    /// Loaded once, on first use. If no file parses, an empty AppRequests root stands in, so Root
    /// is set for every caller.
    /// </summary>
    XDocument AppRequestsDoc
    {
        get
        {
            if (appRequestsDoc == null)
            {
                appRequestsDoc = XMLParser.ParseXML(AppRequestsXmlName, XMLParser.FileLocation.PersistantResource, true);
                if (appRequestsDoc == null)
                {
                    appRequestsDoc = new XDocument(new XElement("AppRequests"));
                }
            }
            return appRequestsDoc;
        }
    }

    /// <summary>
    /// Matches on exact from, to and type. A missing attribute reads as null and matches only a
    /// null argument.
    /// </summary>
    IEnumerable<XElement> FindAppRequestNodes(string fromId, string toId, string requestType)
    {
        return AppRequestsDoc.Root.Elements("AppRequest").Where(e =>
            (string)e.Attribute("from") == fromId && (string)e.Attribute("to") == toId && (string)e.Attribute("type") == requestType);
    }

    public void Insert_FBAppRequestNode(string fromId, string toId, string requestType, string timeStamp)
    {
        // ToList snapshots the matches before removing them. Old nodes for the same from/to/type
        // are dropped first, so at most one node per triple remains.
        FindAppRequestNodes(fromId, toId, requestType).ToList().ForEach(e => e.Remove());
        AppRequestsDoc.Root.Add(new XElement("AppRequest",
            new XAttribute("from", fromId), new XAttribute("to", toId), new XAttribute("type", requestType), new XAttribute("timestamp", timeStamp)));
        // Every insert rewrites the whole file.
        XMLParser.SaveXML(AppRequestsDoc, AppRequestsXmlName, true);
    }

    public void Remove_FBAppRequestNode(string fromId, string toId, string requestType)
    {
        List<XElement> nodes = FindAppRequestNodes(fromId, toId, requestType).ToList();
        // The file is written only when at least one node was removed.
        if (nodes.Count > 0)
        {
            nodes.ForEach(e => e.Remove());
            XMLParser.SaveXML(AppRequestsDoc, AppRequestsXmlName, true);
        }
    }

    /// <summary>
    /// When the request was sent (seconds since 1970, as FacebookManager counts), 0 if it was not.
    /// </summary>
    public double Get_RequestTimeStamp(string fromId, string toId, string requestType)
    {
        XElement node = FindAppRequestNodes(fromId, toId, requestType).FirstOrDefault();
        double timeStamp = 0;
        if (node != null)
        {
            // An unparsable timestamp also yields 0, since TryParse sets the out value to 0 on
            // failure.
            double.TryParse((string)node.Attribute("timestamp"), out timeStamp);
        }
        return timeStamp;
    }

    /// <summary>
    /// Puts the given levels of the merged server and device data into the profile; the caller saves the level XML.
    /// </summary>
    public void Update_Level_Data(List<int> lstLevelNo, List<LevelData> lstLevelData)
    {
        foreach (int levelNo in lstLevelNo)
        {
            // Find takes the first match. Level numbers with no data are skipped, and a repeated
            // number updates again.
            LevelData data = lstLevelData.Find(f => f.LevelNo == levelNo);
            if (data != null)
            {
                UserProfile.instance.UpdateLevelData(data, false);
            }
        }
    }
}
