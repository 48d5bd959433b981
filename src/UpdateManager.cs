/*
 * Loads extra episodes at run time. From a stored level count, it works out how many episodes lie
 * past the built-in ones. For each of those in turn, it reads the episode XML from local storage
 * or asks DataBaseManager to download it. Episode downloads are requested one at a time, and
 * OnXmlDownloadComplete, fired by DataBaseManager's event, resumes parsing. Each successful parse
 * moves on to the next episode. Parsing checks that every level file is on disk, then fills a
 * RuntimeEpisodeDetails, flattens its tips into LevelHintDetails, extends the player's level
 * totals and refreshes an idle episode screen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using LannoLin.Controllers;
using DG.Tweening;
using System;

public class UpdateManager : MonoBehaviour
{
    public static UpdateManager instance;
    /// <summary>
    /// Parsed runtime episodes, one entry per episode number; ParseXMLDataToList replaces an entry
    /// with the same number instead of adding a second one.
    /// </summary>
    public List<RuntimeEpisodeDetails> EpisodeDetails = new List<RuntimeEpisodeDetails>();
    /// <summary>
    /// One entry per tip and level pair, appended by AddHintData.
    /// </summary>
    public List<TipData> LevelHintDetails = new List<TipData>();
    public int NewEpisodeNumberToAdd;
    /// <summary>
    /// The default is replaced in Start by a value read from UserProfile.
    /// </summary>
    public string DirectoryName = "EpisodeLevels";
    /// <summary>
    /// Prefix joined with an episode number to form its file name, e.g. "Episode-7" and
    /// "Episode-7.xml".
    /// </summary>
    string Episode_XML_Name = "Episode-";
    /// <summary>
    /// Scratch document for the episode being parsed; it is reset to null after each use so a stale
    /// document is not parsed as the next episode.
    /// </summary>
    XDocument xdoc_EpisodeXML;

    /// <summary>
    /// True from a download request until OnXmlDownloadComplete runs; while it is set,
    /// CheckForNewEpisode defers the episode scan.
    /// </summary>
    bool downloadingXML;
    /// <summary>
    /// Set when a new level count arrives during a download, so that CheckAndCallDataParse rescans
    /// once that download is handled.
    /// </summary>
    bool callAfterDownloadDone;

    private void Awake()
    {
        // Only the first instance to wake becomes instance; later ones leave it unchanged.
        if (instance == null)
        {
            instance = this;
        }
    }

    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so download callbacks only reach an enabled
        // manager.
        DataBaseManager.OnEpisodeXMLDownloaded += OnXmlDownloadComplete;
    }

    void Start()
    {
        // Read in Start rather than Awake, since UserProfile.instance is only certain to be set
        // once every Awake has run.
        DirectoryName = UserProfile.instance.GetEncryptedString("Episodelevels");
        AddEpisodeDataIfAvailable();
    }

    /// <summary>
    /// Takes a level count reported from elsewhere; the count stored for this app version only ever
    /// grows. While a download is outstanding, only RuntimeEpisodes is updated and the scan waits.
    /// With 5 built-in episodes of 20 levels, NewLevels 120 gives (120 − 100) / 20 = 1 runtime
    /// episode.
    /// </summary>
    public void CheckForNewEpisode(int NewLevels)
    {
        // Zero or negative counts are ignored.
        if (NewLevels > 0)
        {
            if (PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0) < NewLevels)
            {
                PlayerPrefs.SetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, NewLevels);
            }
            if (downloadingXML)
            {
                callAfterDownloadDone = true;
                // Uses NewLevels itself, not the stored maximum; integer division drops a partial
                // episode, e.g. 130 − 100 = 30 gives 1.
                int LevelsTodownload = NewLevels - UserProfile.instance.staticEpisodes * UserProfile.EpisodeTotalLevels;
                if (LevelsTodownload > 0)
                {
                    UserProfile.instance.RuntimeEpisodes = LevelsTodownload / UserProfile.EpisodeTotalLevels;
                }
            }
            else
            {
                CheckForRuntimeEpisodes();
            }
        }
    }

    void AddEpisodeDataIfAvailable()
    {
        int CurrentLevelData = PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0);
        // Runtime packs are only looked for when the stored level count reaches the levels already
        // playable (kept from the last start, though the packs are read again at each start).
        if (CurrentLevelData >= UserProfile.TotalLevels)
        {
            CheckForRuntimeEpisodes();
            // The player's level, when it is a pack's, is read from the pack, as the map reads it.
            UserProfile.SetCurrentLevel(UserProfile.CurrentLevel);
        }
    }

    /// <summary>
    /// Runs only once a level count was stored for this app version. It recomputes RuntimeEpisodes
    /// from that count and starts the scan after the last built-in episode.
    /// </summary>
    void CheckForRuntimeEpisodes()
    {
        if (PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0) != 0)
        {
            int LevelDataFromLastVersion = PlayerPrefs.GetInt("LevelUpdateForVersion_" + UserProfile.instance.AppVersion, 0);
            int LevelsTodownload = LevelDataFromLastVersion - UserProfile.instance.staticEpisodes * UserProfile.EpisodeTotalLevels;
            // When the count is not above the built-in levels, RuntimeEpisodes keeps its previous
            // value.
            if (LevelsTodownload > 0)
            {
                UserProfile.instance.RuntimeEpisodes = LevelsTodownload / UserProfile.EpisodeTotalLevels;
            }
            StartNewEpisodeDownload(UserProfile.instance.staticEpisodes);
        }
    }

    /// <summary>
    /// Walks the episodes after LastAvailableEpisode up to the last runtime one. It stops at the
    /// first episode that needs a download, so only one episode request is outstanding. Already
    /// loaded episodes are skipped. A local file is parsed, and parsing calls back into this method
    /// for the following episodes.
    /// </summary>
    void StartNewEpisodeDownload(int LastAvailableEpisode)
    {
        for (int i = LastAvailableEpisode + 1; i <= (UserProfile.instance.staticEpisodes + UserProfile.instance.RuntimeEpisodes); i++)
        {
            // 0 means the episode has not yet been parsed successfully; ParseXMLDataToList writes
            // 1.
            if(PlayerPrefs.GetInt("RuntimeEpisode_" + i + "_xmlDownloaded", 0) == 0)
            {
                // blockLoggingData selects the test variant of the storage name.
                if (IpAddressManager.instance.blockLoggingData)
                    DataBaseManager.instance.GetEpisodesTotalXML("icp-episode-" + i + "-xmls-test");
                else
                    DataBaseManager.instance.GetEpisodesTotalXML("icp-episode-" + i + "-xmls");

                downloadingXML = true;
                break;
            }

            bool GenerateRequiredData = true;
            if (EpisodeDetails != null && EpisodeDetails.Count > 0 && EpisodeDetails.Find(o => o.EpisodeNumber == i) != null)
                GenerateRequiredData = false;

            if (GenerateRequiredData)
            {
                if (UserProfile.instance.CheckIfLevelExists(Episode_XML_Name + i, true))
                {
                    // Looked up under the encrypted name of "Episode-N.xml", with every '/' turned
                    // into '#'.
                    string LevelPath = DataEncryptor.Encrypt(Episode_XML_Name + i + ".xml").Replace('/', '#');
                    xdoc_EpisodeXML = XMLParser.ParseXML(LevelPath, XMLParser.FileLocation.PersistantResource, true, true);
                }
                // Null here means either no local file or a failed read; both fall back to a
                // download.
                if (xdoc_EpisodeXML != null)
                {
                    ParseXMLDataToList(xdoc_EpisodeXML, i);
                }
                else
                {
                    if (IpAddressManager.instance.blockLoggingData)
                        DataBaseManager.instance.GetEpisodesTotalXML("icp-episode-" + i + "-xmls-test");
                    else 
                        DataBaseManager.instance.GetEpisodesTotalXML("icp-episode-" + i + "-xmls");

                    downloadingXML = true;
                    break;
                }
                xdoc_EpisodeXML = null;
            }
        }
    }
    /// <summary>
    /// Takes the episode number from the third dash-separated part of the storage name, e.g.
    /// "icp-episode-7-xmls" gives 7. A part that is not a number leaves 0, and the call then only
    /// clears downloadingXML.
    /// </summary>
    void OnXmlDownloadComplete(string episodeName,string xmlName)
    {
        int EpisodeNumber = 0;
        int.TryParse(episodeName.Split('-')[2], out EpisodeNumber);
        downloadingXML = false;
        if (EpisodeNumber != 0)
        {
            // Reset to 0 so the episode counts as not parsed until ParseXMLDataToList succeeds and
            // writes 1.
            PlayerPrefs.SetInt("RuntimeEpisode_" + EpisodeNumber + "_xmlDownloaded", 0);
            CheckAndCallDataParse(EpisodeNumber);
        }
    }

    /// <summary>
    /// Performs the same lookup as the loop body of StartNewEpisodeDownload, for one episode and
    /// without a loop to stop. If the episode is already loaded, a level count deferred by
    /// CheckForNewEpisode is applied now by rescanning.
    /// </summary>
    void CheckAndCallDataParse(int i)
    {
        bool GenerateRequiredData = true;
        if (EpisodeDetails != null && EpisodeDetails.Count > 0 && EpisodeDetails.Find(o => o.EpisodeNumber == i) != null)
            GenerateRequiredData = false;

        if (GenerateRequiredData)
        {
            if (UserProfile.instance.CheckIfLevelExists(Episode_XML_Name + i, true))
            {
                string LevelPath = DataEncryptor.Encrypt(Episode_XML_Name + i + ".xml").Replace('/', '#');
                xdoc_EpisodeXML = XMLParser.ParseXML(LevelPath, XMLParser.FileLocation.PersistantResource, true, true);
            }
            if (xdoc_EpisodeXML != null)
            {
                ParseXMLDataToList(xdoc_EpisodeXML, i);
            }
            else
            {
                if (IpAddressManager.instance.blockLoggingData)
                    DataBaseManager.instance.GetEpisodesTotalXML("icp-episode-" + i + "-xmls-test");
                else 
                    DataBaseManager.instance.GetEpisodesTotalXML("icp-episode-" + i + "-xmls");

                downloadingXML = true;
            }
            xdoc_EpisodeXML = null;
        }
        else
        {
            if(callAfterDownloadDone)
            {
                callAfterDownloadDone = false;
                CheckForRuntimeEpisodes();
            }
        }
    }

    /// <summary>
    /// Builds the episode only when all its level files are present; otherwise
    /// CheckForAllAvailableXML has queued the missing ones and nothing is recorded. Every element
    /// read below except ReviewLevels must exist, or the read throws.
    /// </summary>
    void ParseXMLDataToList(XDocument xdoc, int EpisodeNumber)
    {
        XElement EpisodeData = xdoc.Root;
        int TotalLevels = int.Parse(xdoc.Root.Element("TotalLevels").Attribute("value").Value);

        if (CheckForAllAvailableXML(EpisodeNumber, TotalLevels))
        { 
        RuntimeEpisodeDetails NewEpisodeDetail = new RuntimeEpisodeDetails();
        NewEpisodeDetail.TotalLevels = TotalLevels;
        // The stored EpisodeNumber comes from the XML, while the alternate-level name and the
        // PlayerPrefs key use the parameter.
        NewEpisodeDetail.EpisodeNumber = int.Parse(EpisodeData.Element("EpisodeNumber").Attribute("value").Value);
        NewEpisodeDetail.EpisodeName = EpisodeData.Element("EpisodeName").Attribute("value").Value;

        RuntimeEpisodeDetails.UnlockReward EpisodeCompleteReward = new RuntimeEpisodeDetails.UnlockReward
        {
            RewardId = EpisodeData.Element("UnlockReward").Attribute("id").Value,
            RewardCount = EpisodeData.Element("UnlockReward").Attribute("count").Value,
        };
        NewEpisodeDetail.EpisodeCompleteReward = EpisodeCompleteReward;
        EpisodeData.Element("LevelSymbols").Elements("symbol").ToList()
        .ForEach(o =>
        {
            // Each symbol's id is cast to the LevelSymbol enum.
            NewEpisodeDetail.levelsymbols.Add(new LevelSymbolData(o.Attribute("value").Value, (LevelSymbol)int.Parse(o.Attribute("id").Value)));
        });
        AlternateLevelData AlternateLevel = new AlternateLevelData();
        AlternateLevel.name = "Episode " + EpisodeNumber;
        AlternateLevel.EpisodeNo = EpisodeNumber;
        XElement TempElement = EpisodeData.Element("AlternateLevels");
        AlternateLevel.LevelNos = TempElement.Element("LevelNos").Attribute("value").Value;
        AlternateLevel.alternate_NonDailyPlaying.loadLevelAfterDay = int.Parse(TempElement.Element("NonDailyPlaying").Attribute("day").Value);
        AlternateLevel.alternate_NonDailyPlaying.loadLevelInterval = int.Parse(TempElement.Element("NonDailyPlaying").Attribute("interval").Value);
        AlternateLevel.alternateEasyLevels.AlternateLoadStaticCount = TempElement.Element("Easy").Attribute("staticCount").Value;
        AlternateLevel.alternateEasyLevels.AlternateLoadInterval = int.Parse(TempElement.Element("Easy").Attribute("interval").Value);
        AlternateLevel.alternateEasyLevels.AlternateLoadStaticCount_Paying = TempElement.Element("Easy").Attribute("paying").Value;
        AlternateLevel.alternateEasyLevels.AlternateLoadInterval_Paying = int.Parse(TempElement.Element("Easy").Attribute("payingInterval").Value);
        AlternateLevel.alternateEasyLevels.superAlternate_DailyPlaying.loadLevelAfterDay = int.Parse(TempElement.Element("superAlternate").Attribute("day").Value);
        AlternateLevel.alternateEasyLevels.superAlternate_DailyPlaying.loadLevelInterval = int.Parse(TempElement.Element("superAlternate").Attribute("interval").Value);
        NewEpisodeDetail.AlternateLevelsDetails = AlternateLevel;
        EpisodeData.Element("LoadingTip").Elements("Tip").ToList()
            .ForEach(o =>
            {
                NewEpisodeDetail.HintDetails.Add(new RuntimeEpisodeDetails.LoadingTip(int.Parse(o.Attribute("id").Value), o.Attribute("levels").Value));
            });
       
        if (EpisodeData.Element("ReviewLevels") != null)
        {
            string TempLevels = EpisodeData.Element("ReviewLevels").Attribute("value").Value;
            // Entries that are not integers are skipped, since TryParseInt returns -1 for them.
            if(TempLevels.Length > 0)
            {
                string[] _temp = TempLevels.Split(',');
                foreach(string temp in _temp)
                {
                    int id = temp.TryParseInt(-1);
                    if(id != -1)
                    {
                        NewEpisodeDetail.ReviewLevels.Add(id);
                    }
                }
            }
        }
        NewEpisodeDetail.IsDone = true;

        AddHintData(NewEpisodeDetail.HintDetails);

        // Replacing instead of adding keeps one entry per episode number.
        int FoundEpisodeIndex = EpisodeDetails.FindIndex(o => o.EpisodeNumber == NewEpisodeDetail.EpisodeNumber);
        if (FoundEpisodeIndex == -1)
            EpisodeDetails.Add(NewEpisodeDetail);
        else
            EpisodeDetails[FoundEpisodeIndex] = NewEpisodeDetail;

        // Marks the episode parsed, so later scans do not request it again.
        PlayerPrefs.SetInt("RuntimeEpisode_" + EpisodeNumber + "_xmlDownloaded", 1);

        int _totallevels = UserProfile.TotalLevels;
        UpdateEpisodeLastLevelDetails(EpisodeNumber);
        // InGameEpisodes only grows.
        if (UserProfile.instance.InGameEpisodes < EpisodeNumber)
        {
            UserProfile.instance.InGameEpisodes = EpisodeNumber;
        }
        // Continues the scan with the next episode.
        StartNewEpisodeDownload(EpisodeNumber);

        GameObject ActiveScreen = StackManager.instance.PeekScreen();
        // The episode screen's state machine is restarted only when that screen is on top and
        // idle: no intro animation and no pending unlock or boost screen.
        if (ActiveScreen != null && ActiveScreen.name == "EpisodeScreen" && EpisodeScreenManager.instance != null && !EpisodeScreenManager.IntroAnimationRunning && !EpisodeScreenManager.instance.EpisodeData._unlockLevel && !EpisodeScreenManager.instance.EpisodeData._unlockEpisode && !EpisodeScreenManager.instance.EpisodeData._callBoostScreen)
        {
            // Stopping first keeps a second StateManager coroutine from running alongside the
            // first.
            EpisodeScreenManager.instance.StopCoroutine("StateManager");
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
    }
}

    /// <summary>
    /// Checks every level file of the episode, assuming all episodes have TotalLevelsInEpisode
    /// levels. Episode 6 of 20 levels covers 6×20 − 19 = 101 to 120. When online, every missing
    /// file is requested, not just the first. Offline, it still returns false, so the episode is
    /// not built.
    /// </summary>
    bool CheckForAllAvailableXML(int EpisodeNumber, int TotalLevelsInEpisode)
    {
        bool isAllXMLAvailable = true;
        int LevelNoStart = ((EpisodeNumber) * TotalLevelsInEpisode) - (TotalLevelsInEpisode - 1);
        int LevelNoMax = LevelNoStart + (TotalLevelsInEpisode - 1);
        for (int i = LevelNoStart; i <= LevelNoMax; i++)
        {
                if (!UserProfile.instance.CheckIfLevelExists("Level-" + i, true))
                {
                    isAllXMLAvailable = false;
                if (UserProfile.instance.isInternetAvailable())
                {
                    if (IpAddressManager.instance.blockLoggingData)
                        DataBaseManager.instance.DownloadEpisodeXML("icp-episode-" + EpisodeNumber + "-xmls-test", "Level-" + i + ".xml");
                    else 
                    DataBaseManager.instance.DownloadEpisodeXML("icp-episode-" + EpisodeNumber + "-xmls", "Level-" + i + ".xml");
                    downloadingXML = true;
                }
            }
        }
        return isAllXMLAvailable;
    }

    /// <summary>
    /// Adds a last-level record for an episode that has none. Its last level is the previous
    /// episode's last level plus its own count, e.g. 100 + 20 = 120, which also becomes the total
    /// level count. The previous episode's record must already exist. The two refresh calls at the
    /// end run even when nothing was added.
    /// </summary>
    void UpdateEpisodeLastLevelDetails(int EpisodeNumberToCheck)
    {
        if (UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == EpisodeNumberToCheck) == null)
        {
            RuntimeEpisodeDetails Temp = EpisodeDetails.Find(o => o.EpisodeNumber == EpisodeNumberToCheck);
            if (Temp != null)
            {
                int LastLevelNumber = UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == (EpisodeNumberToCheck - 1))._lastLevelNumber;
                LastLevelNumber += Temp.TotalLevels;
                UserProfile.instance.AllEpisodeLastLevelDetails.Add(new EpisodeLevels(EpisodeNumberToCheck, Temp.TotalLevels, LastLevelNumber) { });

                UserProfile.SetTotalLevel(LastLevelNumber);
            }
        }
        UserProfile.instance.UpdateLevelIfCompelteAll();
        UserProfile.instance.LoadLevelData();
    }


    void OnDisable()
    {
        DataBaseManager.OnEpisodeXMLDownloaded -= OnXmlDownloadComplete;
    }


    /// <summary>
    /// Splits each tip's comma-separated level list and adds one TipData per level; every entry
    /// must parse as an integer, or int.Parse throws.
    /// </summary>
    void AddHintData(List<RuntimeEpisodeDetails.LoadingTip> HintData)
    {
        if (HintData != null && HintData.Count > 0)
        {
            foreach (RuntimeEpisodeDetails.LoadingTip item in HintData)
            {
                List<int> TempLevelList = item.LevelDetails.Split(',').Select(int.Parse).ToArray().ToList();
                foreach (int levelData in TempLevelList)
                {
                    LevelHintDetails.Add(new TipData(item.TipId, levelData));
                }
            }
        }
    }
}

/// <summary>
/// Runtime episode class.
/// </summary>
public class RuntimeEpisodeDetails
{
    /// <summary>
    /// Level count from the XML's TotalLevels element.
    /// </summary>
    public int TotalLevels;
    public string EpisodeName;
    public UnlockReward EpisodeCompleteReward;
    /// <summary>
    /// Set true by ParseXMLDataToList once the other fields are filled.
    /// </summary>
    public bool IsDone;
    public int EpisodeNumber;
    public List<LevelSymbolData> levelsymbols = new List<LevelSymbolData>();
    public AlternateLevelData AlternateLevelsDetails = new AlternateLevelData();
    public List<LoadingTip> HintDetails = new List<LoadingTip>();
    public List<int> ReviewLevels = new List<int>();
    public List<LevelDifficultiesData> LevelDifficultiesData = new List<LevelDifficultiesData>();

    public class UnlockReward
    {
        public string RewardId;
        /// <summary>
        /// Kept as the text of the XML attribute.
        /// </summary>
        public string RewardCount;
    }

    public class LoadingTip
    {
        public int TipId;
        /// <summary>
        /// Comma-separated level numbers, expanded by AddHintData.
        /// </summary>
        public string LevelDetails;
        public LoadingTip(int _tipId,string _levelDetails)
        {
            TipId = _tipId;
            LevelDetails = _levelDetails;
        }
    }
}

public class TipData
{
    /// <summary>
    /// One tip for one level, flattened from a LoadingTip.
    /// </summary>
    public int HintId;
    public int LevelNo;
    public TipData(int _hintId, int _levelNo)
    {
        HintId = _hintId;
        LevelNo = _levelNo;
    }
}
