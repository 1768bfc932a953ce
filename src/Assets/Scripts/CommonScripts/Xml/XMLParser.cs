/*
 * Loads and saves XDocuments from two places: read-only TextAssets under Resources, and files
 * under Application.persistentDataPath, optionally in a subfolder. Reads and writes build paths
 * with GetPersistantPath, so a file saved with a directory name must be read with the same one.
 * Encrypted files go through DataEncryptor, which encrypts the whole serialized text on write and
 * decrypts it on read. Text that is missing, fails to decrypt or fails to parse gives null instead
 * of an exception.
 */
using UnityEngine;
using System.IO;
using System.Xml.Linq;

/// <summary>
/// Reads and writes the XML files: the game's own in Resources, the profile and downloaded levels under persistentDataPath.
/// </summary>
public class XMLParser
{
    public enum FileLocation
    {
        ApplicationResource,
        PersistantResource
    }

    public enum PersistantDirectory
    {
        CommonLevels,
        Episodelevels,
        SpecialLevels
    }

    const string NoDirectory = "None";

    static string GetPersistantPath(string fileName, string directoryName = NoDirectory)
    {
        // An empty directory name or "None" puts the file at the root of persistentDataPath.
        if (string.IsNullOrEmpty(directoryName) || directoryName == NoDirectory)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }
        return Path.Combine(Application.persistentDataPath, directoryName, fileName);
    }

    #region Read
    /// <summary>
    /// Parses the file, decrypting it when it was saved encrypted; null when there is no such file, or it does not decrypt or parse.
    /// </summary>
    public static XDocument ParseXML(string fileName, FileLocation location, bool isEncrypted, string directoryName = NoDirectory)
    {
        string text = null;
        if (location == FileLocation.ApplicationResource)
        {
            // A Resources path is relative to a Resources folder and has no file extension.
            TextAsset asset = Resources.Load<TextAsset>(fileName);
            if (asset != null)
            {
                text = asset.text;
            }
        }
        else
        {
            string path = GetPersistantPath(fileName, directoryName);
            if (File.Exists(path))
            {
                text = File.ReadAllText(path);
            }
        }
        // Missing or empty files stop here, before any decryption.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        if (isEncrypted)
        {
            // Decrypt returns an empty string for text this key cannot decrypt, so XDocument.Parse
            // then throws and the method returns null.
            text = DataEncryptor.Decrypt(text);
        }
        try
        {
            return XDocument.Parse(text);
        }
        catch (System.Xml.XmlException)
        {
            return null;
        }
    }

    public static bool FileExists(string fileName, FileLocation location)
    {
        if (location == FileLocation.ApplicationResource)
        {
            return Resources.Load<TextAsset>(fileName) != null;
        }
        // This only looks at the root of persistentDataPath. Files in a subfolder need
        // FileExistsInDirectory.
        return File.Exists(GetPersistantPath(fileName));
    }

    public static bool FileExistsInDirectory(string fileName, string directoryName, bool isPersistantLocation)
    {
        if (isPersistantLocation)
        {
            return File.Exists(GetPersistantPath(fileName, directoryName));
        }
        return Resources.Load<TextAsset>(directoryName + "/" + fileName) != null;
    }

    public static bool DirectoryExists(string directoryName)
    {
        return Directory.Exists(Path.Combine(Application.persistentDataPath, directoryName));
    }
    #endregion

    #region Write
    public static void SaveXML(XDocument xDoc, string fileName, bool isEncrypted = false)
    {
        WriteFile(GetPersistantPath(fileName), xDoc, isEncrypted);
    }

    public static void SaveXMLToPath(XDocument xDoc, string fileName, string directoryName, bool isEncrypted)
    {
        // CreateDirectory does nothing when the folder already exists, so the write is not stopped
        // by a missing folder.
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, directoryName));
        WriteFile(GetPersistantPath(fileName, directoryName), xDoc, isEncrypted);
    }

    static void WriteFile(string path, XDocument xDoc, bool isEncrypted)
    {
        string text = xDoc.ToString();
        // WriteAllText replaces whatever the file held before.
        File.WriteAllText(path, isEncrypted ? DataEncryptor.Encrypt(text) : text);
    }

    /// <summary>
    /// Deletes a downloaded file: they are saved under their encrypted names.
    /// </summary>
    public static void DeleteFile(string fileName, string directoryName)
    {
        // The name is encrypted first, so this only finds files that were saved under
        // GetEncryptedString names. If there is no such file, nothing happens.
        string path = GetPersistantPath(DataEncryptor.GetEncryptedString(fileName), directoryName);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
    #endregion
}
