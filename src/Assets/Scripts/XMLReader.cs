/*
 * Loads XML documents either from a Unity Resources asset or from a file under persistentDataPath,
 * and can copy a resource document into the persistent folder. For resources, ReadXML returns null
 * when loading fails instead of throwing. CopyXMLToPersistantPath builds on ReadXML and
 * FileExists.
 */
using UnityEngine;
using System.Xml.Linq;
using System.IO;
using System.Text;

//Reads the xml data and provides  data at runtime
public class XMLReader
{
    //Reading xml based on location, path and extention of xml file
    public static XDocument ReadXML(XMLLocation location, string path, string extention = ".xml")
    {
        XDocument xmlDocument = null;
        switch (location)
        {
            // Here path is a Resources path without an extension, and extention is ignored.
            case XMLLocation.LocalXML:
                try
                {
                    // Any failure, such as a missing resource, is swallowed and leaves the result
                    // null.
                    xmlDocument = XDocument.Parse(Resources.Load(path).ToString());
                }
                catch
                {
                }
                break;

            case XMLLocation.PersistantLocation:

                // The file path is persistentDataPath, a slash, path, then extention, so
                // "data/levels" with ".xml" becomes ".../data/levels.xml". A missing file yields
                // null; a malformed one makes Parse throw.
                if (FileExists(location, Application.persistentDataPath + "/" + path + extention))
                {
                    var textBytes = File.ReadAllBytes(Application.persistentDataPath + "/" + path + extention);
                    xmlDocument = XDocument.Parse(Encoding.UTF8.GetString(textBytes, 0, textBytes.Length));
                    Debug.Log(xmlDocument);
                }
                else
                {
                    Debug.Log("Not exists..");
                }
                break;
        }
        return xmlDocument;
    }

    public string ValidateURL(XMLLocation location, string path)
    {
        switch (location)
        {
            case XMLLocation.LocalXML:
                break;
            case XMLLocation.PersistantLocation:
                break;
        }
        return string.Empty;
    }

    //Checks if file exists at specified location and filepath
    public static bool FileExists(XMLLocation location, string path)
    {
        switch (location)
        {
            case XMLLocation.LocalXML:
                // Resources are not checked: this case returns true for any path.
                return true;
            case XMLLocation.PersistantLocation:
                return File.Exists(path) ? true : false;
            default:
                return false;
        }
    }

    public static bool CopyXMLToPersistantPath(string sourcePath, string directoryName, string fileName, bool overright = true)
    {
        // Because FileExists is true for resources, this test always passes; a missing or
        // malformed resource is caught by the null check instead.
        if (FileExists(XMLLocation.LocalXML, sourcePath))
        {
            var xmlDoc = ReadXML(XMLLocation.LocalXML, sourcePath);
            if (xmlDoc != null)
            {
                var bytes = Encoding.UTF8.GetBytes(xmlDoc.ToString());

                if (!Directory.Exists(Application.persistentDataPath + "/" + directoryName))
                {
                    Directory.CreateDirectory(Application.persistentDataPath + "/" + directoryName);
                }

                // With overright false, an existing file is left untouched.
                if (overright)
                {
                    File.WriteAllBytes(Application.persistentDataPath + "/" + directoryName + "/" + fileName, bytes);
                }
                else
                {
                    if (!FileExists(XMLLocation.PersistantLocation, Application.persistentDataPath + "/" + directoryName + "/" + fileName))
                    {
                        File.WriteAllBytes(Application.persistentDataPath + "/" + directoryName + "/" + fileName, bytes);
                    }
                }
            }
        }
        // Returns true whether or not anything was written.
        return true;
    }
}
