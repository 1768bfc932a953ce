/*
 * Keeps a list of cross-promotion banners built from PNG files in the Banners folder under
 * persistentDataPath and picks one to show. Awake and every SaveBannerToPath call rescan the
 * folder through CheckAndLoadBanners, which merges the big and small image of one banner into a
 * single LocalBannersData entry. ShuffleLocalBanner picks LastShowedBanner from entries that have
 * both images, and RemoveClickedBanner drops the shown game and picks again, so a shuffle must run
 * before LastShowedBanner is read.
 */
using LannoLin;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One banner pair for a game; the two sprites come from separate files, so either can be null
/// until both have been loaded.
/// </summary>
[System.Serializable]
public class LocalBannersData
{
    public string BannerId;
    public string GameTitle;
    public Sprite BigBanner;
    public Sprite SmallBanner;
    public LocalBannersData()
    {

    }

    public LocalBannersData(string _bannerId, string _title, Sprite _bigBanner, Sprite _smallBanner)
    {
        this.BannerId = _bannerId;
        this.GameTitle = _title;
        this.BigBanner = _bigBanner;
        this.SmallBanner = _smallBanner;
    }
}

/// <summary>
/// This script used to manage cross promotion banner display and its downloading and processing
/// </summary>
public class CrossPromotionBannerManager : Singleton<CrossPromotionBannerManager>
{
    [SerializeField]
    public LocalBannersData LastShowedBanner;

    [SerializeField]
    List<LocalBannersData> lstLocalBanners = new List<LocalBannersData>();

    void Awake()
    {
        CheckAndLoadBanners("Banners");
    }

    // Use this for saveing image to local storage
    public void SaveBannerToPath(Texture2D texture, string filename)
    {
        var dirPath = Application.persistentDataPath + "/" + "Banners";

        var dir = new DirectoryInfo(dirPath);
        if (!dir.Exists)
        {
            dir.Create();
        }

        // An existing file with the same name is overwritten, and the rescan that follows adds the
        // new image to the list.
        File.WriteAllBytes(Application.persistentDataPath + "/Banners/" + filename, texture.EncodeToPNG());

        CheckAndLoadBanners("Banners");
    }

    // Use this for checking banner exist or not in local storage
    public bool CheckIfBannerExists(string bannerName)
    {
        if (File.Exists(Application.persistentDataPath + "/Banners/" + bannerName))
        {
            return true;
        }
        return false;
    }

    // Use this for checking banners and loading from local directory
    void CheckAndLoadBanners(string folderName = "Banners")
    {
        var dirPath = Application.persistentDataPath + "/" + folderName;
        var dir = new DirectoryInfo(dirPath);
        if (!dir.Exists)
        {
            dir.Create();
        }
        foreach (FileInfo content in dir.GetFiles())
        {
            // The name without .png is split on hyphens: part 0 is the game title and part 3 the
            // banner id, so names need at least four parts. For example 'Puzzle-a-b-12-big.png'
            // gives title 'Puzzle' and id '12', and 'big' in the name makes it the big image; any
            // other name is the small one.
            var bannerData = content.Name.Replace(".png", string.Empty).Trim().Split('-');

            Texture2D texture = LoadTextureFromFile(content.Name);
            texture.name = content.Name;
            // Games listed as installed, or whose upper-cased title has a Clicked_ flag, are
            // skipped; only the check is upper-cased, and the entry keeps the original case.
            if (!UserProfile.instance.OtherInstalledGames.Contains(bannerData[0].ToUpper()) && PlayerPrefs.GetInt("Clicked_" + bannerData[0].ToUpper(), 0) == 0)
            {
                // A rescan finds the entry with the same id and title and replaces its sprite, so
                // reloading adds no duplicates.
                var hasIndex = lstLocalBanners.FindIndex(f => f.BannerId == bannerData[3] && f.GameTitle == bannerData[0]);
                if (hasIndex > -1)
                {
                    if (content.Name.Contains("big"))
                    {
                        lstLocalBanners[hasIndex].BigBanner = CreateBannerSprite(texture);
                    }
                    else
                    {
                        lstLocalBanners[hasIndex].SmallBanner = CreateBannerSprite(texture);
                    }

                }
                else
                {
                    var banner = new LocalBannersData();
                    banner.BannerId = bannerData[3];
                    banner.GameTitle = bannerData[0];
                    if (content.Name.Contains("big"))
                    {
                        banner.BigBanner = CreateBannerSprite(texture);
                    }
                    else
                    {
                        banner.SmallBanner = CreateBannerSprite(texture);
                    }
                    lstLocalBanners.Add(banner);
                }
            }
        }
    }

    // Use this for removing banner from list after banner click
    public void RemoveClickedBanner()
    {
        // Removes every entry with the shown game's title, whatever its id.
        lstLocalBanners.RemoveAll(f => f.GameTitle == LastShowedBanner.GameTitle);

        ShuffleLocalBanner();
    }

    // Use this for shuffling banner list
    public void ShuffleLocalBanner()
    {
        // Only complete pairs can be shown; the int Random.Range excludes its upper bound, so any
        // index from 0 to Count-1 can come out, and with no pair LastShowedBanner becomes null.
        var lstData = lstLocalBanners.FindAll(f => f.BigBanner != null && f.SmallBanner != null);
        if (lstData.Count > 0)
        {
            LastShowedBanner = lstData[Random.Range(0, lstData.Count)];
        }
        else
        {
            LastShowedBanner = null;
        }

    }

    // Use this for converting texture to sprite
    Sprite CreateBannerSprite(Texture2D banner)
    {
        var sprite = Sprite.Create(banner, new Rect(0f, 0f, banner.width, banner.height), new Vector2(0.5f, 0.5f));
        sprite.name = banner.name;
        return sprite;
    }

    // Use this for loading image from local directory
    private Texture2D LoadTextureFromFile(string filename)
    {
        Texture2D tex = null;

        if (File.Exists(Application.persistentDataPath + "/Banners/" + filename))
        {
            byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/Banners/" + filename);
            // LoadImage resizes the 1x1 texture to the decoded image; a missing file returns null.
            tex = new Texture2D(1, 1);
            tex.LoadImage(fileData);
        }
        return tex;
    }
}
