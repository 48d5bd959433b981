/*
 * Keeps a per-level score table of other players, cached on disk as XML files that each cover a
 * block of 100 levels, and builds the ranked rows shown for one level. When DataBaseManager raises
 * its reference-user event, OnReferenceUserFetched trims and tidies ReferenceUserList and asks
 * DataBaseManager for level scores; the score event then runs AddDetailsInXMl, which writes the
 * static LeaderBoardDetails list into the current and next block files. Reading goes the other
 * way: CheckScoreDetailsXML, IsLevelDetailsAvailableInXML and GetPreviousLevelDetails parse a
 * block file back into LeaderBoardDetails, keeping only users whose maxlevel reaches the player's
 * 25-level slot. The GetLevelDetails methods copy one level's rows into CurrentLevelScoreDetails,
 * falling back to five dummy players for levels up to 5, and a shuffled pool of dummy names fills
 * blank user names.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using UnityEngine;
using System;

public class LeaderBoardManager_LC : Singleton<LeaderBoardManager_LC>
{
    /// <summary>
    /// Pool of dummy names not yet handed out, in shuffled order; GetRandomName takes from the
    /// front and DeleteNameFromList drops names that real users already have.
    /// </summary>
    public List<string> DummyNames = new List<string>();
    /// <summary>
    /// Full unshuffled copy of the dummy names, used only to refill DummyNames when GetRandomName
    /// has emptied it.
    /// </summary>
    private List<string> DumyNamesMainList = new List<string>();

    /// <summary>
    /// Block file most recently loaded by CheckScoreDetailsXML, GetPreviousLevelDetails or
    /// IsLevelDetailsAvailableInXML.
    /// </summary>
    public XDocument xdoc_leaderboardData = null;
    XDocument xdoc_dummyData = null;
    XDocument xdoc_dummyNames = null;

    /// <summary>
    /// Filled outside the code shown here; OnReferenceUserFetched reads it in order and copies the
    /// first users into FinalUserList.
    /// </summary>
    public List<ReferenceUserClassForLeaderBoard> ReferenceUserList = new List<ReferenceUserClassForLeaderBoard>();
    /// <summary>
    /// Not cleared in this code, so the leaderBoardUsersLimit cap in OnReferenceUserFetched also
    /// counts users added by earlier calls.
    /// </summary>
    public List<ReferenceUserClassForLeaderBoard> FinalUserList = new List<ReferenceUserClassForLeaderBoard>();

    /// <summary>
    /// Static, so the merged users survive re-enabling the component; every reader and writer of
    /// block files in this class goes through this one list, matching users by uId.
    /// </summary>
    private static List<LeaderBoard> _leaderBoardDetails = new List<LeaderBoard>();
    public static List<LeaderBoard> LeaderBoardDetails
    {
        get
        {
            return _leaderBoardDetails;
        }
    }

    /// <summary>
    /// Static, so its entries persist across enables; each enable that passes the check in
    /// GetDummyUsersData appends five more, and Find then always returns the first dummy with a
    /// given uId.
    /// </summary>
    public static List<LeaderBoard> DummyLeaderBoardDetails = new List<LeaderBoard>();

    /// <summary>
    /// Width of the level slot used to filter users: a user is loaded only if their maxlevel
    /// reaches the first level of the player's slot.
    /// </summary>
    public int levelSlotLimit = 25;
    /// <summary>
    /// Width of the level block stored in each XML file, so files are named like 1_to_100.xml and
    /// 101_to_200.xml.
    /// </summary>
    private int XMLdataEntryLevelLimit = 100;
    /// <summary>
    /// Upper bound on users kept in FinalUserList and on uids requested by GetPreviousLevelDetails;
    /// 0 is replaced by 25 in OnReferenceUserFetched.
    /// </summary>
    public int leaderBoardUsersLimit = 20;

    public bool isSyncCompleted = false;

    /// <summary>
    /// Ranges from GetMinAndMaxRange, refreshed by the XML loaders before each use; the min and max
    /// fields name the block file and the slot fields filter users.
    /// </summary>
    private int minRangeForXML, maxRangeForXML, minSlotLevel, maxSlotLevel = 0;
    /// <summary>
    /// Upper level of the block file last loaded by CheckScoreDetailsXML;
    /// GetLevelDetailsOnlevelStart reloads that file when asked for a level above it.
    /// </summary>
    public int xmlSlotLastLevel = 0;
    /// <summary>
    /// Folder name under persistentDataPath, taken from DataEncryptor at enable time and prefixed
    /// to every block file path that this class saves or checks.
    /// </summary>
    private string directoryName = string.Empty;

    /// <summary>
    /// Rows for one level keyed by level number; both level builders clear it first, so it normally
    /// holds only the level being played.
    /// </summary>
    public Dictionary<int, List<LevelScoreDetails>> CurrentLevelScoreDetails = new Dictionary<int, List<LevelScoreDetails>>();

    /// <summary>
    /// Mirrors the remote-config flag leaderboard_lc_enabled, read on every access.
    /// </summary>
    public bool isLeaderboardEneabled
    {
        get
        {
            if (FirebaseController.remoteConfig.leaderboard_lc_enabled)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Names are loaded synchronously first so that GetDummyUsersData, invoked half a second later,
    /// can call GetRandomName; the block file is then read one second after enable.
    /// </summary>
    void OnEnable()
    {
        DataBaseManager.OnReferenceUserForLeaderBoardFetched += OnReferenceUserFetched;
        DataBaseManager.OnUserLevelScoreFetched += OnUserLevelScoreFetched;
        // Computed once here, before any method that builds a file path can run.
        directoryName = DataEncryptor.GetEncryptedString("LeaderboardXMLs");
        GetDummyNamesData();
        // Invoke takes the method name as a string, so nameof keeps these calls working if the
        // methods are renamed.
        Invoke(nameof(GetDummyUsersData), 0.5f);
        Invoke(nameof(CheckScoreDetailsXML), 1.0f);
    }

    /// <summary>
    /// Builds the five dummy players from the bundled DummyScores XML, only for a new player below
    /// level 5 who has no stored last-fetched level (the PlayerPrefs key reads 0 when absent).
    /// </summary>
    void GetDummyUsersData()
    {
        if(UserProfile.LastUnlokedLevel < 5 && (PlayerPrefs.GetInt("LeaderBoard_LastLevelFetched",0) == 0))
        {
            xdoc_dummyData = XMLParser.ParseXML("DummyScores", XMLParser.FileLocation.ApplicationResource, false, false);
            if(xdoc_dummyData != null)
            {
                List<XElement> list_Levels = new List<XElement>();
                list_Levels = xdoc_dummyData.Root.Elements("Level").ToList();

                //Generating 5 dummy users with random avatar ids
                for(int i = 1; i <= 5; i++)
                {
                    // Each dummy gets a uId dummy_1 to dummy_5, a name taken from the dummy pool
                    // and an avatar id chosen by DataBaseManager with an empty uid.
                    DummyLeaderBoardDetails.Add(new LeaderBoard("dummy_" + i,GetRandomName, new Dictionary<int, int>(), DataBaseManager.instance.GetUserRandomAvatarId(string.Empty)));
                }

                // Within each Level element the i-th score belongs to dummy_(i+1); for example the
                // third score goes to dummy_3, and any score past the fifth finds no dummy and is
                // dropped.
                foreach (XElement ele in list_Levels) {
                    List<XElement> list_Users = new List<XElement>();
                    list_Users = ele.Elements("score").ToList();
                    for (int i = 0; i < list_Users.Count; i++)
                    {
                        LeaderBoard boardDetail = DummyLeaderBoardDetails.Find(o => o.uId == "dummy_" + (i + 1));
                        if (boardDetail != null)
                        {
                            // A level id repeated in the XML keeps the first score read for that
                            // dummy.
                            if (!boardDetail.levelDetails.ContainsKey(ele.Attribute("id").Value.TryParseInt()))
                            {
                                boardDetail.levelDetails.Add(ele.Attribute("id").Value.TryParseInt(), list_Users[i].Attribute("value").Value.TryParseInt(5000));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the comma-separated name list from the bundled LeaderboardName-dummy XML into both
    /// name lists.
    /// </summary>
    void GetDummyNamesData()
    {
        xdoc_dummyNames = XMLParser.ParseXML("LeaderboardName-dummy", XMLParser.FileLocation.ApplicationResource, false, false);
        if (xdoc_dummyNames != null)
        {
            XElement ele = xdoc_dummyNames.Root.Element("DummyNames");
            string s = ele.Value;
            DummyNames = s.Split(',').ToList();
            // Drops empty pieces and pieces that are a single space, as produced by trailing or
            // doubled commas; other spacing around a name is kept.
            DummyNames.RemoveAll(o => string.IsNullOrEmpty(o) || o == " ");
            // The master copy is taken before shuffling and is never shuffled itself.
            DummyNames.ForEach(o => { DumyNamesMainList.Add(o); });

            // Sorting on Random.value shuffles the list, since OrderBy draws one random key per
            // name.
            DummyNames = DummyNames.OrderBy(o => UnityEngine.Random.value).ToList<string>();
        }
    }

    /// <summary>
    /// Hands out each dummy name once per round: it removes and returns the front of the shuffled
    /// pool and, when the pool is empty, refills and reshuffles it from the master copy.
    /// </summary>
    public string GetRandomName
    {
        get
        {
            // If the master copy is empty as well, the refill adds nothing and indexing
            // DummyNames[0] throws ArgumentOutOfRangeException.
            if (DummyNames.Count == 0)
            {
                DumyNamesMainList.ForEach(o => { DummyNames.Add(o); });
                DummyNames = DummyNames.OrderBy(o => UnityEngine.Random.value).ToList<string>();
            }

            string name = DummyNames[0];
            DummyNames.Remove(name);
            return name;
        }
    }

    /// <summary>
    /// Unsubscribes the same two handlers added in OnEnable, so a disabled component no longer
    /// receives DataBaseManager events.
    /// </summary>
    void OnDisable()
    {
        DataBaseManager.OnReferenceUserForLeaderBoardFetched -= OnReferenceUserFetched;
        DataBaseManager.OnUserLevelScoreFetched -= OnUserLevelScoreFetched;
    }

    /// <summary>
    /// Handler for the score event; it persists the scores now held in LeaderBoardDetails into the
    /// block files.
    /// </summary>
    void OnUserLevelScoreFetched()
    {
        AddDetailsInXMl();
    }

    /// <summary>
    /// Copies reference users into FinalUserList up to leaderBoardUsersLimit, fixing missing
    /// avatars and names on the way, then asks DataBaseManager for their level scores.
    /// </summary>
    void OnReferenceUserFetched()
    {
        // A limit of 0 would let no user through, so it is replaced by 25.
        if(leaderBoardUsersLimit == 0)
        {
            leaderBoardUsersLimit = 25;
        }
        for (int i = 0; i < ReferenceUserList.Count; i++)
        {
            if (FinalUserList.Count < leaderBoardUsersLimit)
            {
                // Avatar id 0, or one past the last image in AvatarDetails, is replaced with an id
                // chosen by DataBaseManager from the user's UniqueId.
                if (ReferenceUserList[i].avatarId == 0 || ReferenceUserList[i].avatarId >= UserProfile.instance.AvatarDetails.lst_avatarImages.Count)
                {
                    ReferenceUserList[i].avatarId = DataBaseManager.instance.GetUserRandomAvatarId(ReferenceUserList[i].UniqueId);
                }

                // Empty names and the literal "Guest User" get a dummy name instead, so such
                // players still show a readable name.
                if(string.IsNullOrEmpty(ReferenceUserList[i].userName) || ReferenceUserList[i].userName == "Guest User" || ReferenceUserList[i].userName == string.Empty)
                {
                    ReferenceUserList[i].userName = GetRandomName;
                }

                // Users are taken in list order, and the loop stops at the first user beyond the
                // limit; with a limit of 20 and 30 reference users, only the first 20 are kept.
                FinalUserList.Add(ReferenceUserList[i]);
            }
            else
            {
                break;
            }
        }

        // Called even when no user was added.
        DataBaseManager.instance.GetLevelScoreFronUID();
    }

    /// <summary>
    /// Loads the block file for the player's last unlocked level, creating it from the bundled
    /// template if it is missing, and merges its users into LeaderBoardDetails.
    /// </summary>
    void CheckScoreDetailsXML()
    {
        // Example: at level 137 the 100-level block is 101 to 200, giving the file 101_to_200.xml,
        // and the 25-level slot is 126 to 150, so minSlotLevel is 126.
        Dictionary<string, int> rangeValue = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, XMLdataEntryLevelLimit);
        maxRangeForXML = rangeValue["max"];
        minRangeForXML = rangeValue["min"];
        Dictionary<string, int> rangeLimit = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, levelSlotLimit);
        maxSlotLevel = rangeLimit["max"];
        minSlotLevel = rangeLimit["min"];
        
        string dataXmlName = minRangeForXML + "_to_" + maxRangeForXML + ".xml";

        // The existence check receives the plain folder name while the created path uses
        // directoryName; Directory.CreateDirectory does nothing if the folder already exists.
        if (!XMLParser.DirectoryExists("LeaderboardXMLs"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + directoryName);
        }

        // A missing file is seeded from the template and saved at once, so later loads and
        // AddDetailsInXMl find it on disk.
        if (!XMLParser.fileExists((directoryName + "/" + dataXmlName), XMLParser.FileLocation.PersistantResource))
        {
            xdoc_leaderboardData = GetBasicXMLForUserData();
            if(xdoc_leaderboardData != null)
            {
                XMLParser.SaveXML(xdoc_leaderboardData, (directoryName + "/" + dataXmlName), true, true);
            }
        }
        else
        {
            xdoc_leaderboardData = XMLParser.ParseXML((directoryName + "/" + dataXmlName), XMLParser.FileLocation.PersistantResource, true, false, "LeaderboardXMLs");
        }

        if (xdoc_leaderboardData != null)
        {
            // Recorded only when a document was loaded, so GetLevelDetailsOnlevelStart knows which
            // block is in memory.
            xmlSlotLastLevel = maxRangeForXML;
            List<XElement> list = new List<XElement>();
            list = xdoc_leaderboardData.Root.Elements("User").ToList();

            if(list.Count > 0)
            {
                foreach (XElement ele in list)
                {
                    int maxValOfUser = ele.Attribute("maxlevel").Value.TryParseInt(0);
                    // Keeps users whose maxlevel parses to 0 or reaches the player's slot; with
                    // minSlotLevel 126, a user with maxlevel 120 is skipped and one with 130 is
                    // loaded.
                    if(maxValOfUser == 0 || (maxValOfUser >= minSlotLevel))
                    {
                        Dictionary<int, int> levelDetails = new Dictionary<int, int>();
                        // Users are matched by uid, so a user already in memory is updated in
                        // place rather than added twice.
                        int userIndex = _leaderBoardDetails.FindIndex(o => o.uId == ele.Attribute("uid").Value);
                        // New user: only Level elements with a nonzero id are kept, and a repeated
                        // id keeps its first score.
                        if (userIndex == -1)
                        {                  
                            
                            List<XElement> lvlDetails = new List<XElement>();
                            lvlDetails = ele.Elements("Level").ToList();

                            foreach (XElement lvl in lvlDetails)
                            {
                                int lvlKey = 0;
                                int.TryParse(lvl.Attribute("id").Value, out lvlKey);
                                int lvlScore = 0;
                                int.TryParse(lvl.Attribute("score").Value, out lvlScore);

                                if(lvlKey != 0)
                                {
                                    if(!levelDetails.ContainsKey(lvlKey))
                                    {
                                        levelDetails.Add(lvlKey, lvlScore);
                                    }
                                }
                            }

                            // int.Parse throws FormatException on a non-numeric avatarid here,
                            // whereas the update branch below parses it with TryParseInt.
                            _leaderBoardDetails.Add(new LeaderBoard(ele.Attribute("uid").Value, ele.Attribute("username").Value, levelDetails, int.Parse(ele.Attribute("avatarid").Value)));

                            // The name now belongs to a real user, so it is taken out of the dummy
                            // pool to keep GetRandomName from handing it out again.
                            DeleteNameFromList(ele.Attribute("username").Value);
                        }
                        else
                        {
                            // Existing user: a fresh dictionary is built from this file only and
                            // then replaces the user's level scores, so levels the user held from
                            // other files are dropped from memory.
                            List<XElement> lvlDetails = new List<XElement>();
                            lvlDetails = ele.Elements("Level").ToList();

                            foreach (XElement lvl in lvlDetails)
                            {
                                int lvlKey = 0;
                                int.TryParse(lvl.Attribute("id").Value, out lvlKey);
                                int lvlScore = 0;
                                int.TryParse(lvl.Attribute("score").Value, out lvlScore);

                                if(lvlKey != 0)
                                {
                                    if(!levelDetails.ContainsKey(lvlKey))
                                    {
                                        levelDetails.Add(lvlKey, lvlScore);
                                    }
                                }
                            }

                            _leaderBoardDetails[userIndex].levelDetails = levelDetails;
                            _leaderBoardDetails[userIndex].userName = ele.Attribute("username").Value;
                            _leaderBoardDetails[userIndex].avatarId = ele.Attribute("avatarid").Value.TryParseInt(0);

                            DeleteNameFromList(ele.Attribute("username").Value);
                        }
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Writes every user in LeaderBoardDetails into the block file for the player's level and, for
    /// levels above that block, into the next block file, saving after each user; it then stores
    /// the highest level seen and clears DataBaseManager's fetch flags.
    /// </summary>
    public void AddDetailsInXMl()
    {
        Dictionary<string, int> rangeValue = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, XMLdataEntryLevelLimit);
        int lastLevelFetched = 0;
        string dataXmlName = rangeValue["min"] + "_to_" + rangeValue["max"] + ".xml";

        // This local document hides the field of the same name, so the field is left unchanged by
        // this method.
        XDocument xdoc_leaderboardData = XMLParser.ParseXML(dataXmlName, XMLParser.FileLocation.PersistantResource, true, false, "LeaderboardXMLs");

        // A missing or unreadable file is replaced by the template and saved before users are
        // merged into it.
        if (xdoc_leaderboardData == null)
        {
            xdoc_leaderboardData = GetBasicXMLForUserData();
            XMLParser.SaveXML(xdoc_leaderboardData, (directoryName + "/" + dataXmlName), true, true);
        }

        // Example: with the player at level 137 the block is 101 to 200; a user holding levels 150
        // and 210 writes 150 to 101_to_200.xml and 210 to 201_to_300.xml.
        foreach (var details in LeaderBoardDetails)
        {
            Dictionary<int, int> currentDataDetails = new Dictionary<int, int>();
            Dictionary<int, int> nextDataDetails = new Dictionary<int, int>();

            foreach(var kvp in details.levelDetails)
            {
                // Every level up to the block's max, including levels below its min, goes to the
                // current file; every level above it goes to the next file, however far above.
                if(kvp.Key <= rangeValue["max"])
                {
                    currentDataDetails.Add(kvp.Key, kvp.Value);
                }
                else
                {
                    nextDataDetails.Add(kvp.Key, kvp.Value);
                }

                // Tracks the highest level key across all users, later stored as
                // LeaderBoard_LastLevelFetched; it stays 0 when no user has any level.
                if(lastLevelFetched < kvp.Key)
                {
                    lastLevelFetched = kvp.Key;
                }
            }

            if (currentDataDetails.Count > 0)
            {
                List<XElement> ListOfUsersInXml = xdoc_leaderboardData.Root.Elements("User").ToList();

                //if user is there overwrite or add data for that users exixting level
                int userIndex = ListOfUsersInXml.FindIndex(o => o.Attribute("uid").Value == details.uId);
                if (userIndex == -1)
                {
                    // New user element carries uid, username and avatarid, with one Level child
                    // per level in this block.
                    XElement userInXML = new XElement("User",
                        new XAttribute("uid", details.uId),
                        new XAttribute("username", details.userName),
                        new XAttribute("avatarid", details.avatarId));

                    DeleteNameFromList(details.userName);

                    foreach (var levelData in currentDataDetails)
                    {
                        XElement dataInXML = new XElement("Level",
                            new XAttribute("id", levelData.Key.ToString()),
                            new XAttribute("score", levelData.Value.ToString()));

                        userInXML.Add(dataInXML);
                    }

                    // minlevel and maxlevel record the lowest and highest levels just written,
                    // which is what the loaders filter on through maxlevel.
                    int max = currentDataDetails.Max(o => o.Key);
                    int min = currentDataDetails.Min(o => o.Key);

                    // A freshly built element has no minlevel yet, so this always takes the branch
                    // that adds both attributes.
                    if(userInXML.Attribute("minlevel") != null)
                    {
                        userInXML.Attribute("minlevel").SetValue(min);
                        userInXML.Attribute("maxlevel").SetValue(max);
                    }
                    else
                    {
                        userInXML.Add(new XAttribute("minlevel", min), new XAttribute("maxlevel", max));
                    }

                    xdoc_leaderboardData.Root.Add(userInXML);

                }
                else
                {
                    ListOfUsersInXml[userIndex].Attribute("username").SetValue(details.userName);
                    ListOfUsersInXml[userIndex].Attribute("avatarid").SetValue(details.avatarId);
                    DeleteNameFromList(details.userName);

                    // Levels already in the file are overwritten with the in-memory score; new
                    // levels are appended, and levels not in memory are left untouched.
                    List<XElement> userData = ListOfUsersInXml[userIndex].Elements("Level").ToList();
                    foreach (var lvlData in currentDataDetails)
                    {
                        // Level ids are compared as strings, so an id written with leading zeros
                        // or spaces would not match and a second Level element would be added.
                        int userDataIndex = userData.FindIndex(o => o.Attribute("id").Value == lvlData.Key.ToString());

                        if (userDataIndex != -1)
                        {
                            userData[userDataIndex].Attribute("score").SetValue(lvlData.Value);
                        }
                        else
                        {
                            XElement dataInXML = new XElement("Level",
                            new XAttribute("id", lvlData.Key.ToString()),
                            new XAttribute("score", lvlData.Value.ToString()));

                            ListOfUsersInXml[userIndex].Add(dataInXML);
                        }
                    }

                    // These bounds come only from the levels written now, so maxlevel can drop
                    // below a higher level still stored for this user in the file.
                    int max = currentDataDetails.Max(o => o.Key);
                    int min = currentDataDetails.Min(o => o.Key);

                    if(ListOfUsersInXml[userIndex].Attribute("minlevel") != null)
                    {
                        ListOfUsersInXml[userIndex].Attribute("minlevel").SetValue(min);
                        ListOfUsersInXml[userIndex].Attribute("maxlevel").SetValue(max);
                    }
                    else
                    {
                        ListOfUsersInXml[userIndex].Add(new XAttribute("minlevel", min), new XAttribute("maxlevel", max));
                    }
                }
                // Saved once per user, so the file on disk is brought up to date user by user.
                XMLParser.SaveXML(xdoc_leaderboardData, (directoryName + "/" + dataXmlName), true, true);
            }

            if(nextDataDetails.Count > 0)
            {
                // The next block is the current range shifted by 100, such as 201_to_300.xml after
                // 101_to_200.xml.
                string nextDataXmlName = (rangeValue["min"] + XMLdataEntryLevelLimit) + "_to_" + (rangeValue["max"] + XMLdataEntryLevelLimit) + ".xml";
                XDocument nextXdocLeaderboardData = XMLParser.ParseXML(nextDataXmlName, XMLParser.FileLocation.PersistantResource, true, false, "LeaderboardXMLs");

                if (nextXdocLeaderboardData == null)
                {
                    nextXdocLeaderboardData = GetBasicXMLForUserData();
                    XMLParser.SaveXML(nextXdocLeaderboardData, (directoryName + "/" + nextDataXmlName), true, true);
                }

                // Same merge as for the current file, applied to the next block.
                List<XElement> ListOfUsersInNextXml = nextXdocLeaderboardData.Root.Elements("User").ToList();

                //if user is there overwrite or add data for that users exixting level
                int userIndex = ListOfUsersInNextXml.FindIndex(o => o.Attribute("uid").Value == details.uId);
                if (userIndex == -1)
                {
                    XElement userInXML = new XElement("User",
                        new XAttribute("uid", details.uId),
                        new XAttribute("username", details.userName),
                        new XAttribute("avatarid", details.avatarId));

                    DeleteNameFromList(details.userName);

                    foreach (var levelData in nextDataDetails)
                    {
                        XElement dataInXML = new XElement("Level",
                            new XAttribute("id", levelData.Key.ToString()),
                            new XAttribute("score", levelData.Value.ToString()));

                        userInXML.Add(dataInXML);
                    }

                    int max = nextDataDetails.Max(o => o.Key);
                    int min = nextDataDetails.Min(o => o.Key);

                    if(userInXML.Attribute("minlevel") != null)
                    {
                        userInXML.Attribute("minlevel").SetValue(min);
                        userInXML.Attribute("maxlevel").SetValue(max);
                    }
                    else
                    {
                        userInXML.Add(new XAttribute("minlevel", min), new XAttribute("maxlevel", max));
                    }

                    nextXdocLeaderboardData.Root.Add(userInXML);
                }
                else
                {
                    ListOfUsersInNextXml[userIndex].Attribute("username").SetValue(details.userName);
                    ListOfUsersInNextXml[userIndex].Attribute("avatarid").SetValue(details.avatarId);
                    DeleteNameFromList(details.userName);

                    List<XElement> userData = ListOfUsersInNextXml[userIndex].Elements("Level").ToList();
                    foreach (var lvlData in nextDataDetails)
                    {
                        int userDataIndex = userData.FindIndex(o => o.Attribute("id").Value == lvlData.Key.ToString());

                        if (userDataIndex != -1)
                        {
                            userData[userDataIndex].Attribute("score").SetValue(lvlData.Value);
                        }
                        else
                        {
                            XElement dataInXML = new XElement("Level",
                            new XAttribute("id", lvlData.Key.ToString()),
                            new XAttribute("score", lvlData.Value.ToString()));

                            ListOfUsersInNextXml[userIndex].Add(dataInXML);
                        }
                    }

                    int max = nextDataDetails.Max(o => o.Key);
                    int min = nextDataDetails.Min(o => o.Key);

                    if(ListOfUsersInNextXml[userIndex].Attribute("minlevel") != null)
                    {
                        ListOfUsersInNextXml[userIndex].Attribute("minlevel").SetValue(min);
                        ListOfUsersInNextXml[userIndex].Attribute("maxlevel").SetValue(max);
                    }
                    else
                    {
                        ListOfUsersInNextXml[userIndex].Add(new XAttribute("minlevel", min), new XAttribute("maxlevel", max));
                    }
                }
                XMLParser.SaveXML(nextXdocLeaderboardData, (directoryName + "/" + nextDataXmlName), true, true);
            }
        }

        // Read by GetDummyUsersData, GetLevelDetailsOnlevelStart and GetNextSlotLevelData to
        // decide whether to build dummies, reload files or fetch more.
        PlayerPrefs.SetInt("LeaderBoard_LastLevelFetched", lastLevelFetched);

        // Clearing these flags marks the leaderboard fetch as finished for DataBaseManager.
        DataBaseManager.instance.doFetchDataForLeaderBoard = false;
        DataBaseManager.instance.isFetchingDataOnLevelComplete = false;
        DataBaseManager.instance.isFetchingDataOnLaunch = false;
    }

    /// <summary>
    /// Drops a real user's name from the dummy pool so that it is not reused; names that are not in
    /// the pool are ignored.
    /// </summary>
    private void DeleteNameFromList(string username)
    {
        if (DummyNames.Count > 0 && DummyNames.Contains(username))
        {
            DummyNames.Remove(username);
        }
    }

    /// <summary>
    /// Loads the block file that holds lastUnlockedLevel into LeaderBoardDetails; returns false if
    /// the file had to be created from the template or has no User elements, and true otherwise,
    /// even when every user is filtered out.
    /// </summary>
    public bool IsLevelDetailsAvailableInXML(int lastUnlockedLevel)
    {
        // The file is chosen by the level passed in, while the stored block fields and the slot
        // filter follow the player's own last unlocked level.
        Dictionary<string, int> rangeValue = GetMinAndMaxRange(lastUnlockedLevel, XMLdataEntryLevelLimit);
        Dictionary<string, int> rangeValueCommon = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, XMLdataEntryLevelLimit);
        maxRangeForXML = rangeValueCommon["max"];
        minRangeForXML = rangeValueCommon["min"];

        Dictionary<string, int> rangeLimit = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, levelSlotLimit);
        maxSlotLevel = rangeLimit["max"];
        minSlotLevel = rangeLimit["min"];

        string dataXmlName = rangeValue["min"] + "_to_" + rangeValue["max"] + ".xml";

        XDocument xdoc_leaderboardData = XMLParser.ParseXML(dataXmlName, XMLParser.FileLocation.PersistantResource, true, false, "LeaderboardXMLs");

        // The freshly created template is still kept as the current document before returning
        // false.
        if(xdoc_leaderboardData == null)
        {
            xdoc_leaderboardData = GetBasicXMLForUserData();
            XMLParser.SaveXML(xdoc_leaderboardData, (directoryName + "/" + dataXmlName), true, true);
            this.xdoc_leaderboardData = xdoc_leaderboardData;
            return false;
        }

        this.xdoc_leaderboardData = xdoc_leaderboardData;
        List<XElement> list = new List<XElement>();
        list = xdoc_leaderboardData.Root.Elements("User").ToList();

        if (list.Count > 0)
        {
            foreach(XElement ele in list)
            {
                int maxValOfUser = ele.Attribute("maxlevel").Value.TryParseInt(0);
                // Same slot filter and merge as CheckScoreDetailsXML, except that names are not
                // removed from the dummy pool here.
                if(maxValOfUser == 0 || (maxValOfUser >= minSlotLevel))
                {
                    Dictionary<int, int> levelDetails = new Dictionary<int, int>();
                    int userIndex = _leaderBoardDetails.FindIndex(o => o.uId == ele.Attribute("uid").Value);
                    if (userIndex == -1)
                    {
                        List<XElement> lvlDetails = new List<XElement>();
                        lvlDetails = ele.Elements("Level").ToList();

                        foreach (XElement lvl in lvlDetails)
                        {
                            int lvlKey = 0;
                            int.TryParse(lvl.Attribute("id").Value, out lvlKey);
                            int lvlScore = 0;
                            int.TryParse(lvl.Attribute("score").Value, out lvlScore);

                            if (lvlKey != 0)
                            {
                                if (!levelDetails.ContainsKey(lvlKey))
                                {
                                    levelDetails.Add(lvlKey, lvlScore);
                                }
                            }
                        }

                        _leaderBoardDetails.Add(new LeaderBoard(ele.Attribute("uid").Value, ele.Attribute("username").Value, levelDetails, int.Parse(ele.Attribute("avatarid").Value))); 
                    }
                    else
                    {
                        List<XElement> lvlDetails = new List<XElement>();
                        lvlDetails = ele.Elements("Level").ToList();

                        foreach (XElement lvl in lvlDetails)
                        {
                            int lvlKey = 0;
                            int.TryParse(lvl.Attribute("id").Value, out lvlKey);
                            int lvlScore = 0;
                            int.TryParse(lvl.Attribute("score").Value, out lvlScore);

                            if (lvlKey != 0)
                            {
                                if (!levelDetails.ContainsKey(lvlKey))
                                {
                                    levelDetails.Add(lvlKey, lvlScore);
                                }
                            }
                        }

                        _leaderBoardDetails[userIndex].levelDetails = levelDetails;
                        _leaderBoardDetails[userIndex].userName = ele.Attribute("username").Value;
                        _leaderBoardDetails[userIndex].avatarId = ele.Attribute("avatarid").Value.TryParseInt(0);
                    }                   
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the rows for the level about to start from users in memory, then decides whether more
    /// data must be loaded; nothing is built when LeaderBoardDetails is empty.
    /// </summary>
    public void GetLevelDetailsOnlevelStart(int levelNumber)
    {
        CurrentLevelScoreDetails.Clear();
        List<LevelScoreDetails> scoreDetails = new List<LevelScoreDetails>();
        // When no users are loaded, CurrentLevelScoreDetails stays empty, after the Clear above,
        // for this level.
        if (_leaderBoardDetails.Count > 0)
        {
            _leaderBoardDetails.ForEach(o => {
                if (o.levelDetails.ContainsKey(levelNumber))
                {
                    scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                }
            });

            // Dummy rows are used only for levels 1 to 5 and only when no real user has a score
            // there.
            if(levelNumber <= 5 && scoreDetails.Count == 0)
            {
                DummyLeaderBoardDetails.ForEach(o =>
                {
                    if (o.levelDetails.ContainsKey(levelNumber))
                    {
                        scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                    }
                });
            }

            // Rows are deduplicated by user name, keeping the first; two users sharing a name show
            // as one.
            scoreDetails = scoreDetails.GroupBy(o => o.userName).Select(o => o.First()).ToList();

            CurrentLevelScoreDetails.Add(levelNumber, scoreDetails);


            // Further loading happens only when data has been fetched past this level; the reloads
            // below refresh LeaderBoardDetails but do not rebuild CurrentLevelScoreDetails.
            if (PlayerPrefs.GetInt("LeaderBoard_LastLevelFetched", 0) > levelNumber)
            {
                // Example: with xmlSlotLastLevel 100, starting level 130 reloads the block for the
                // player's current level.
                if(levelNumber > xmlSlotLastLevel)
                {
                    CheckScoreDetailsXML();
                }
                else
                {
                    // An earlier level with no rows is looked up in its own block file by
                    // GetPreviousLevelDetails; the player's current level with no rows reloads the
                    // current file instead.
                    if (scoreDetails.Count <= 0 && levelNumber < UserProfile.LastUnlokedLevel)
                    {
                        GetPreviousLevelDetails(levelNumber);
                    }
                    else if (scoreDetails.Count <= 0 && levelNumber == UserProfile.LastUnlokedLevel)
                    {
                        CheckScoreDetailsXML();
                    }
                }                
            }
        }
    }

    /// <summary>
    /// Same row building as GetLevelDetailsOnlevelStart, without any follow-up loading, for use
    /// once data for the level has arrived.
    /// </summary>
    public void AfterFetchingAllDataForLevel(int levelNumber)
    {
        CurrentLevelScoreDetails.Clear();
        List<LevelScoreDetails> scoreDetails = new List<LevelScoreDetails>();

        if (_leaderBoardDetails.Count > 0)
        {
            _leaderBoardDetails.ForEach(o =>
            {
                if (o.levelDetails.ContainsKey(levelNumber))
                {
                    scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                }
            });

            if (levelNumber <= 5 && scoreDetails.Count == 0)
            {
                DummyLeaderBoardDetails.ForEach(o =>
                {
                    if (o.levelDetails.ContainsKey(levelNumber))
                    {
                        scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                    }
                });
            }

            scoreDetails = scoreDetails.GroupBy(o => o.userName).Select(o => o.First()).ToList();

            CurrentLevelScoreDetails.Add(levelNumber, scoreDetails);
        }
    }

    /// <summary>
    /// Looks for scores for an earlier level in the block file that holds it; if the file existed
    /// and some user has a positive score there, the level's rows are rebuilt, and otherwise up to
    /// leaderBoardUsersLimit uids are sent to DataBaseManager to fetch that level.
    /// </summary>
    public void GetPreviousLevelDetails(int levelNumber)
    {
        bool isLevelAvailable = false;
        bool isNewXML = false;

        // The file follows levelNumber but the user filter follows the player's current slot; at
        // level 137, asking for level 40 reads 1_to_100.xml and keeps users with maxlevel 126 or
        // more.
        Dictionary<string, int> rangeValue = GetMinAndMaxRange(levelNumber, XMLdataEntryLevelLimit);
        maxRangeForXML = rangeValue["max"];
        minRangeForXML = rangeValue["min"];
        Dictionary<string, int> rangeLimit = GetMinAndMaxRange(UserProfile.LastUnlokedLevel, levelSlotLimit);
        maxSlotLevel = rangeLimit["max"];
        minSlotLevel = rangeLimit["min"];

        string dataXmlName = minRangeForXML + "_to_" + maxRangeForXML + ".xml";
        Debug.Log("LC xmlname = " + dataXmlName);

        if (!XMLParser.DirectoryExists("LeaderboardXMLs"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + directoryName);
        }

        // A file created here from the template counts as new, which forces the fetch branch below
        // even if the template holds scores.
        if (!XMLParser.fileExists((directoryName + "/" + dataXmlName), XMLParser.FileLocation.PersistantResource))
        {
            isNewXML = true;
            xdoc_leaderboardData = GetBasicXMLForUserData();
            if (xdoc_leaderboardData != null)
            {
                XMLParser.SaveXML(xdoc_leaderboardData, (directoryName + "/" + dataXmlName), true, true);
            }
        }
        else
        {
            xdoc_leaderboardData = XMLParser.ParseXML((directoryName + "/" + dataXmlName), XMLParser.FileLocation.PersistantResource, true, false, "LeaderboardXMLs");
        }

        if (xdoc_leaderboardData != null)
        {
            List<XElement> list = new List<XElement>();
            list = xdoc_leaderboardData.Root.Elements("User").ToList();

            if (list.Count > 0)
            {

                foreach (XElement ele in list)
                {
                    int maxValOfUser = ele.Attribute("maxlevel").Value.TryParseInt(0);
                    if (maxValOfUser == 0 || (maxValOfUser >= minSlotLevel))
                    {
                        Dictionary<int, int> levelDetails = new Dictionary<int, int>();
                        int userIndex = _leaderBoardDetails.FindIndex(o => o.uId == ele.Attribute("uid").Value);
                        if (userIndex == -1)
                        {
                            List<XElement> lvlDetails = new List<XElement>();
                            lvlDetails = ele.Elements("Level").ToList();

                            foreach (XElement lvl in lvlDetails)
                            {
                                int lvlKey = 0;
                                int.TryParse(lvl.Attribute("id").Value, out lvlKey);
                                int lvlScore = 0;
                                int.TryParse(lvl.Attribute("score").Value, out lvlScore);

                                // Only users that pass the slot filter can mark the level as
                                // available, and a score of 0 does not count.
                                if(lvlKey == levelNumber && lvlScore > 0)
                                {
                                    isLevelAvailable = true;
                                }

                                if (lvlKey != 0)
                                {
                                    if (!levelDetails.ContainsKey(lvlKey))
                                    {
                                        levelDetails.Add(lvlKey, lvlScore);
                                    }
                                }
                            }

                            _leaderBoardDetails.Add(new LeaderBoard(ele.Attribute("uid").Value, ele.Attribute("username").Value, levelDetails, int.Parse(ele.Attribute("avatarid").Value)));                            
                        }
                        else
                        {
                            List<XElement> lvlDetails = new List<XElement>();
                            lvlDetails = ele.Elements("Level").ToList();

                            foreach (XElement lvl in lvlDetails)
                            {
                                int lvlKey = 0;
                                int.TryParse(lvl.Attribute("id").Value, out lvlKey);
                                int lvlScore = 0;
                                int.TryParse(lvl.Attribute("score").Value, out lvlScore);

                                if (lvlKey == levelNumber && lvlScore > 0)
                                {
                                    isLevelAvailable = true;
                                }

                                if (lvlKey != 0)
                                {
                                    // Unlike the other loaders, this adds the file's levels to the
                                    // user's existing scores and keeps the scores already in
                                    // memory for repeated ids.
                                    if (!_leaderBoardDetails[userIndex].levelDetails.ContainsKey(lvlKey))
                                    {
                                        _leaderBoardDetails[userIndex].levelDetails.Add(lvlKey, lvlScore);
                                    }
                                }
                            }

                            _leaderBoardDetails[userIndex].userName = ele.Attribute("username").Value;
                            _leaderBoardDetails[userIndex].avatarId = ele.Attribute("avatarid").Value.TryParseInt(0);
                        }
                    }
                }

            }

            if(!isNewXML && isLevelAvailable)
            {
                List<LevelScoreDetails> scoreDetails = new List<LevelScoreDetails>();
                if (_leaderBoardDetails.Count > 0)
                {
                    _leaderBoardDetails.ForEach(o => {
                        if (o.levelDetails.ContainsKey(levelNumber))
                        {
                            scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                        }
                    });

                    if (levelNumber <= 5 && scoreDetails.Count == 0)
                    {
                        DummyLeaderBoardDetails.ForEach(o =>
                        {
                            if (o.levelDetails.ContainsKey(levelNumber))
                            {
                                scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                            }
                        });
                    }
                    // Rows are assigned without the name deduplication used by the other builders.
                    CurrentLevelScoreDetails[levelNumber] = scoreDetails;
                }
            }
            else
            {
                // Candidates are users who already have a score at the player's current level,
                // taken in list order until the limit is reached.
                List<string> userList = new List<string>();
                foreach(var user in _leaderBoardDetails)
                {
                    if (user.levelDetails.ContainsKey(UserProfile.LastUnlokedLevel))
                    {
                        userList.Add(user.uId);

                        if(userList.Count >= leaderBoardUsersLimit)
                        {
                            break;
                        }
                    }
                }

                DataBaseManager.instance.GetPreviousLevelScoreForLeaderBoard(userList, levelNumber);
            }
        }
    }

    /// <summary>
    /// Returns the ranked rows for a finished level with the player's score included, highest score
    /// first.
    /// </summary>
    public List<LevelScoreDetails> GetLevelDetailsOnLevelComplete(int levelNumber, int currentScore)
    {
        List<LevelScoreDetails> scoreDetails = new List<LevelScoreDetails>();
        if (CurrentLevelScoreDetails.ContainsKey(levelNumber))
        {
            // These dummy rows are discarded by the assignment on the next line.
            if (CurrentLevelScoreDetails[levelNumber].Count == 0)
            {
                DummyLeaderBoardDetails.ForEach(o =>
                {
                    if (o.levelDetails.ContainsKey(levelNumber))
                    {
                        scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                    }
                });
            }

            // scoreDetails now refers to the list stored in CurrentLevelScoreDetails, so the
            // player's row added next is also added to that stored list.
            scoreDetails = CurrentLevelScoreDetails[levelNumber];

            // The player is added under their own name, avatar and uniqueId with the score just
            // achieved.
            scoreDetails.Add(new LevelScoreDetails(UserProfile.instance.GetUserName(false), UserProfile.avatarId, currentScore, 0, UserProfile.uniqueId));
            // Distinct compares LevelScoreDetails with the type's own equality, so whether
            // matching rows are merged depends on that type.
            scoreDetails = scoreDetails.OrderByDescending(o => o.score).Distinct().ToList();
        }
        else
        {
            // No rows were built for this level, so the list starts with only the player.
            scoreDetails.Add(new LevelScoreDetails(UserProfile.instance.GetUserName(false), UserProfile.avatarId, currentScore, 0, UserProfile.uniqueId));

            // The count is 1 at this point, so dummy rows are added for every level up to 5; above
            // level 5 the player's row is returned alone and unsorted.
            if(levelNumber <= 5 && scoreDetails.Count <= 1)
            {
                DummyLeaderBoardDetails.ForEach(o =>
                {
                    if (o.levelDetails.ContainsKey(levelNumber))
                    {
                        scoreDetails.Add(new LevelScoreDetails(o.userName, o.avatarId, o.levelDetails[levelNumber], 0, o.uId));
                    }
                });

                scoreDetails = scoreDetails.OrderByDescending(o => o.score).Distinct().ToList();
            }            
        } 

        return scoreDetails;
    }

    /// <summary>
    /// Returns the bundled 1_to_25 XML, used as the empty template for every new block file, or
    /// null if it cannot be parsed.
    /// </summary>
    public XDocument GetBasicXMLForUserData()
    {
        XDocument xdoc = XMLParser.ParseXML("1_to_25", XMLParser.FileLocation.ApplicationResource, false, false);
        if(xdoc != null)
        {
            return xdoc;
        }
        return null;
    }

    /// <summary>
    /// Returns the level range of width maxSlotLimit containing levelNumber, as a dictionary with
    /// keys "max" and "min".
    /// </summary>
    private Dictionary<string, int> GetMinAndMaxRange(int levelNumber, int maxSlotLimit)
    {
        Dictionary<string, int> keyValuePairs = new Dictionary<string, int>();
        float diff = (float)levelNumber / maxSlotLimit;
        // Rounds the quotient up to a whole block; at width 25, level 37 gives 1.48, rounded up to
        // 2, so max is 50, while level 50 gives exactly 2.0 and also yields 50.
        int levelData = ((int)diff + (((diff) == (int)(diff)) ? 0 : 1)) * maxSlotLimit;
        keyValuePairs.Add("max", levelData);
        // min is max minus width plus one, so 26 for max 50; level 0 yields max 0 and min -24.
        keyValuePairs.Add("min", (levelData - (maxSlotLimit - 1)));
        return keyValuePairs;
    }

    /// <summary>
    /// Unity calls this on both pause and resume, and either one triggers a check once
    /// isSyncCompleted is true.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (isSyncCompleted)
        {
            GetNextSlotLevelData();
        }
    }

    /// <summary>
    /// Asks DataBaseManager to check the user's last unlocked level again when the stored
    /// last-fetched level is no more than 10 above the player's level.
    /// </summary>
    public void GetNextSlotLevelData()
    {
        // With no stored value the default equals the player's level, giving 0, so the check runs;
        // stored 45 at level 40 gives 5 and runs, stored 60 gives 20 and does not.
        if ((PlayerPrefs.GetInt("LeaderBoard_LastLevelFetched", UserProfile.LastUnlokedLevel) - UserProfile.LastUnlokedLevel) <= 10)
        {
            DataBaseManager.instance.CheckExistingUserLastUnlockedLevel();
        }
    }
}
