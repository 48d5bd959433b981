/*
 * Caches promotional banner images that are saved as PNG files under the persistent data "Banners"
 * folder and turns them into sprites for two consumers. SaveBannerToPath writes a file and then
 * rescans the whole folder, so lstLocalBanners is filled with one entry per game title and banner
 * id, each holding a big and a small sprite. ShuffleLocalBanner picks LastShowedBanner from the
 * complete entries, and RemoveClickedBanner drops a title and picks again. LoadSpotAdSprites
 * separately rebuilds spotAdSpriteList by matching file names against
 * UserProfile.SpotAdPriorityList, then flags SpotAdsManager and raises OnSpotAdBannerDownloaded
 * one second later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CrossPromotionBannerManager : Singleton<CrossPromotionBannerManager>
{
    /// <summary>
    /// Banner cache built by CheckAndLoadBanners; entries are unique per GameTitle and BannerId
    /// pair, and each sprite slot is filled at most once.
    /// </summary>
    [SerializeField]
    private List<LocalBannersData> lstLocalBanners = new List<LocalBannersData>();

    /// <summary>
    /// Currently chosen banner; null when no entry has both sprites. RemoveClickedBanner reads its
    /// GameTitle, so it must be set before that call.
    /// </summary>
    [SerializeField]
    public LocalBannersData LastShowedBanner;
    [HideInInspector]
    public bool isSpriteLoaderCalled = false;

    /// <summary>
    /// Rebuilt from scratch by each LoadSpotAdSprites call, grouped by game name and image type.
    /// </summary>
    [HideInInspector]
    public List<SpotAdIconAndBanner> spotAdSpriteList = new List<SpotAdIconAndBanner>();

    /// <summary>
    /// Raised from SetIsBannerDownloaded, one second after LoadSpotAdSprites finishes its scan.
    /// </summary>
    public static event Action OnSpotAdBannerDownloaded;

    private void Awake()
    {
    }

    /// <summary>
    /// The texture is destroyed after being encoded, so the caller must not use it afterwards. The
    /// full rescan that follows also picks up any other files already in the folder.
    /// </summary>
    public void SaveBannerToPath(Texture2D texture, string filename)
    {
        DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/" + "Banners");
        if (!directoryInfo.Exists)
        {
            directoryInfo.Create();
        }
        File.WriteAllBytes(Application.persistentDataPath + "/" + "Banners/" + filename, texture.EncodeToPNG());
        Destroy(texture);
        CheckAndLoadBanners("Banners");
    }

    public bool CheckIfBannerExists(string bannerName)
    {
        if (File.Exists(Application.persistentDataPath + "/" + "Banners/" + bannerName))
            return true;
        else
            return false;
    }

    /// <summary>
    /// File names are split on '-' after removing ".png": segment 0 is the game title and segment 3
    /// the banner id. For example "abc-p-q-7-big.png" gives title "abc" and id "7", and because the
    /// name contains "big" it fills BigBanner; any other name fills SmallBanner.
    /// </summary>
    private void CheckAndLoadBanners(string folderName = "Banners")
    {
        DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/" + folderName);
        if (!directoryInfo.Exists)
        {
            directoryInfo.Create();
        }
        foreach (FileInfo file in directoryInfo.GetFiles())
        {
            string[] bannerData = file.Name.Replace(".png", string.Empty).Trim().Split('-');
            // The texture is always read from the "Banners" folder by LoadTextureFromFile,
            // whatever folderName was scanned.
            Texture2D texture = LoadTextureFromFile(file.Name);
            texture.name = file.Name;
            // Titles the user already has installed, or whose "Clicked_" preference is nonzero,
            // are skipped and their textures freed right away.
            if (!UserProfile.instance.OtherInstalledGames.Contains(bannerData[0].ToUpper()) && PlayerPrefs.GetInt("Clicked_" + bannerData[0].ToUpper(), 0) == 0)
            {
                int index = lstLocalBanners.FindIndex(f => f.BannerId == bannerData[3] && f.GameTitle == bannerData[0]);
                if (index > -1)
                {
                    Sprite current = file.Name.Contains("big") ? lstLocalBanners[index].BigBanner : lstLocalBanners[index].SmallBanner;
                    // An existing sprite is kept and the new texture is discarded, so rescanning
                    // after each save does not create duplicate sprites.
                    if (current != null)
                        Destroy(texture);
                    else if (file.Name.Contains("big"))
                        lstLocalBanners[index].BigBanner = CreateBannerSprite(texture);
                    else
                        lstLocalBanners[index].SmallBanner = CreateBannerSprite(texture);
                }
                else
                {
                    LocalBannersData bannersData = new LocalBannersData();
                    bannersData.BannerId = bannerData[3];
                    bannersData.GameTitle = bannerData[0];
                    if (file.Name.Contains("big"))
                        bannersData.BigBanner = CreateBannerSprite(texture);
                    else
                        bannersData.SmallBanner = CreateBannerSprite(texture);
                    lstLocalBanners.Add(bannersData);
                }
            }
            else
            {
                Destroy(texture);
            }
        }
    }

    /// <summary>
    /// Every file becomes a sprite, but only files whose name is contained in, or equal to, an
    /// entry's BannerName or IconName are added to a group. The first matching priority entry wins
    /// because of the break, and a BannerName match is checked before an IconName match.
    /// </summary>
    public void LoadSpotAdSprites(string folderName = "Banners")
    {
        spotAdSpriteList = null;
        spotAdSpriteList = new List<SpotAdIconAndBanner>();
        DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/" + folderName);
        if (!directoryInfo.Exists)
        {
            directoryInfo.Create();
        }
        foreach (FileInfo file in directoryInfo.GetFiles())
        {
            Texture2D texture = LoadTextureFromFile(file.Name);
            texture.name = file.Name;
            Sprite sprite = CreateBannerSprite(texture);
            foreach (OtherGamesBanner item in UserProfile.SpotAdPriorityList)
            {
                if (item.BannerName.Contains(texture.name) || texture.name == item.BannerName)
                {
                    if (spotAdSpriteList.Count > 0)
                    {
                        int index = spotAdSpriteList.FindIndex(f => f.GameName == item.GameName && f.ImageType == "Banner");
                        if (index > -1)
                        {
                            spotAdSpriteList[index].ImageList.Add(sprite);
                        }
                        else
                        {
                            SpotAdIconAndBanner spotBanner = new SpotAdIconAndBanner();
                            spotBanner.GameName = item.GameName;
                            spotBanner.ImageType = "Banner";
                            spotBanner.ImageList.Add(sprite);
                            spotAdSpriteList.Add(spotBanner);
                        }
                    }
                    else
                    {
                        SpotAdIconAndBanner spotBanner = new SpotAdIconAndBanner();
                        spotBanner.GameName = item.GameName;
                        spotBanner.ImageType = "Banner";
                        spotBanner.ImageList.Add(sprite);
                        spotAdSpriteList.Add(spotBanner);
                    }
                    break;
                }
                else if (item.IconName.Contains(texture.name) || texture.name == item.IconName)
                {
                    if (spotAdSpriteList.Count > 0)
                    {
                        int index = spotAdSpriteList.FindIndex(f => f.GameName == item.GameName && f.ImageType == "Icon");
                        if (index > -1)
                        {
                            spotAdSpriteList[index].ImageList.Add(sprite);
                        }
                        else
                        {
                            SpotAdIconAndBanner spotBanner = new SpotAdIconAndBanner();
                            spotBanner.GameName = item.GameName;
                            spotBanner.ImageType = "Icon";
                            spotBanner.ImageList.Add(sprite);
                            spotAdSpriteList.Add(spotBanner);
                        }
                    }
                    else
                    {
                        SpotAdIconAndBanner spotBanner = new SpotAdIconAndBanner();
                        spotBanner.GameName = item.GameName;
                        spotBanner.ImageType = "Icon";
                        spotBanner.ImageList.Add(sprite);
                        spotAdSpriteList.Add(spotBanner);
                    }
                    break;
                }
            }
        }
        // Invoke looks the method up by name as a string, so renaming SetIsBannerDownloaded would
        // silently stop the flag and the event.
        Invoke("SetIsBannerDownloaded", 1f);
    }
    void SetIsBannerDownloaded()
    {
        Singleton<SpotAdsManager>.Instance.IsBannerDownloaded = true;
        OnSpotAdBannerDownloaded?.Invoke();
    }

    /// <summary>
    /// Removes every entry sharing the shown banner's title, not just that one banner id, and then
    /// picks a new banner.
    /// </summary>
    public void RemoveClickedBanner()
    {
        lstLocalBanners.RemoveAll(f => f.GameTitle == LastShowedBanner.GameTitle);
        ShuffleLocalBanner();
    }

    /// <summary>
    /// Only entries with both sizes qualify. The integer Random.Range has an exclusive maximum, so
    /// with 3 candidates it returns index 0, 1 or 2.
    /// </summary>
    public void ShuffleLocalBanner()
    {
        List<LocalBannersData> tempList = lstLocalBanners.FindAll(f => f.BigBanner != null && f.SmallBanner != null);
        if (tempList.Count > 0)
        {
            LastShowedBanner = tempList[UnityEngine.Random.Range(0, tempList.Count)];
        }
        else
        {
            LastShowedBanner = null;
        }
    }

    Sprite CreateBannerSprite(Texture2D banner)
    {
        // Uses the whole texture with a centred pivot and names the sprite after the file, which
        // is what LoadSpotAdSprites matches on.
        Sprite thumbSprite = Sprite.Create(banner, new Rect(0.0f, 0.0f, banner.width, banner.height), new Vector2(0.5f, 0.5f));
        thumbSprite.name = banner.name;
        return thumbSprite;
    }

    /// <summary>
    /// Returns null when the file is missing. The 1x1 RGBA32 texture without mipmaps is only a
    /// starting size, because LoadImage resizes it to the decoded image.
    /// </summary>
    private Texture2D LoadTextureFromFile(string filename)
    {
        Texture2D texture = null;
        if (File.Exists(Application.persistentDataPath + "/" + "Banners/" + filename))
        {
            byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/" + "Banners/" + filename);
            texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            texture.LoadImage(fileData);
        }
        return texture;
    }
}

/// <summary>
/// Cached pair of big and small sprites for one game title and banner id.
/// </summary>
[Serializable]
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
        BannerId = _bannerId;
        GameTitle = _title;
        BigBanner = _bigBanner;
        SmallBanner = _smallBanner;
    }

}

/// <summary>
/// Group of sprites for one game. LoadSpotAdSprites sets ImageType to "Banner" or "Icon".
/// </summary>
[Serializable]
public class SpotAdIconAndBanner
{
    public string GameName;
    public string ImageType;
    public List<Sprite> ImageList = new List<Sprite>();
    public SpotAdIconAndBanner()
    {
    }

    public SpotAdIconAndBanner(string _gameName, string _imageType, Sprite _image)
    {
        GameName = _gameName;
        ImageType = _imageType;
        ImageList.Add(_image);
    }

    /// <summary>
    /// Leaves ImageList empty, unlike the three-argument overload.
    /// </summary>
    public SpotAdIconAndBanner(string _gameName, string _imageType)
    {
        GameName = _gameName;
        ImageType = _imageType;
    }
}
