/*
 * Stores per-level play results for the user profile in one of two in-memory XML documents of
 * "level" elements. One document is keyed by level number alone, the other by level number plus a
 * theme name. UpdateXmlData finds the matching element and overwrites its attributes from a
 * LevelData, or calls AddNewDataToXML to append a new element when nothing matches. Both methods
 * pick the document by whether LevelType is empty, turn each value into text by joining it with an
 * empty string, and can write the document out through XMLParser.SaveXML. Neither method does
 * anything while GameEditor.withCreator is true.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Linq;


public partial class UserProfile : MonoBehaviour {

    /// <summary>
    /// Upserts the record for data.LevelNo. An existing element is changed in place and saved only
    /// when doSaveXML is true, so a caller passing false must save the document itself or the edits
    /// stay in memory. A null LevelType is not equal to string.Empty, so it takes the themed
    /// branch.
    /// </summary>
    public void UpdateXmlData(LevelData data, bool doSaveXML = true, string LevelType = "") {
        // When GameEditor.withCreator is true the method does nothing; the empty else branch at
        // the end covers that case.
        if (!GameEditor.withCreator) {
            // A non-empty LevelType selects the themed document and file. The empty default
            // selects the plain document.
            if (LevelType != string.Empty) {
                // Matches on both the parsed LevelNo and an exact, case-sensitive Theme string, so
                // the same level number can have one element per theme. FirstOrDefault means that
                // if duplicates exist, only the first in document order is updated.
                XElement elem = (from o in Theme_xdoc_levelData.Root.Descendants("level")
                                 where o.Attribute("LevelNo").Value.TryParseInt(0) == data.LevelNo && o.Attribute("Theme").Value == LevelType
                                 select o).FirstOrDefault();

                // No element exists yet for this level and theme, so the whole record is appended
                // instead. doSaveXML and LevelType are passed through, so the new element goes
                // into the same themed document.
                if (elem == null) {
                    AddNewDataToXML(data, doSaveXML, LevelType);
                }
                else {
                    // Setting .Value on these unchecked attributes requires each one to already
                    // exist on the element; AddNewDataToXML writes all of them when it creates the
                    // element. Values become text by string concatenation: LevelScore 1500 becomes
                    // "1500", and a bool becomes "True" or "False". Unique_Id and FB_Id come from
                    // data here, whereas AddNewDataToXML takes them from uniqueId and
                    // FacebookManager.instance.MeId.
                    elem.Attribute("Unique_Id").Value = data.Unique_Id + string.Empty;
                    elem.Attribute("FB_Id").Value = data.FB_Id + string.Empty;
                    elem.Attribute("LevelScore").Value = data.LevelScore + string.Empty;
                    elem.Attribute("LevelRetry").Value = data.LevelRetry + string.Empty;
                    elem.Attribute("LevelStar").Value = data.LevelStar + string.Empty;
                    // data.LevelType is a field of the record and is separate from the LevelType
                    // parameter that chose the document. The parameter is stored as the Theme
                    // attribute.
                    elem.Attribute("LevelType").Value = data.LevelType + string.Empty;
                    elem.Attribute("RemainingMoves").Value = data.RemainingMoves + string.Empty;
                    elem.Attribute("CompTime").Value = data.CompTime + string.Empty;
                    elem.Attribute("StartTime").Value = data.StartTime + string.Empty;
                    elem.Attribute("LikeStatus").Value = data.LikeStatus + string.Empty;
                    // Each attribute from here through MaxRescueCount is checked first and added
                    // when missing. An element stored without one of them gains it on its first
                    // update rather than failing on the assignment.
                    if (elem.Attribute("RemainingObjectives") != null)
                        elem.Attribute("RemainingObjectives").Value = data.RemainingObjectives + string.Empty;
                    else
                        elem.Add(new XAttribute("RemainingObjectives", data.RemainingObjectives + string.Empty));

                    if (elem.Attribute("StartSession") != null)
                        elem.Attribute("StartSession").Value = data.StartSession + string.Empty;
                    else
                        elem.Add(new XAttribute("StartSession", data.StartSession + string.Empty));

                    if (elem.Attribute("EndSession") != null)
                        elem.Attribute("EndSession").Value = data.EndSession + string.Empty;
                    else
                        elem.Add(new XAttribute("EndSession", data.EndSession + string.Empty));

                    if (elem.Attribute("Theme") != null)
                        elem.Attribute("Theme").Value = LevelType + string.Empty;
                    else
                        elem.Add(new XAttribute("Theme", LevelType + string.Empty));

                    #region New Level Statistics

                    // These six level statistics use the same add-if-missing pattern as the
                    // session fields above.
                    if (elem.Attribute("MultipalRescue") != null)
                        elem.Attribute("MultipalRescue").Value = data.MultipalRescue + string.Empty;
                    else
                        elem.Add(new XAttribute("MultipalRescue", data.MultipalRescue + string.Empty));

                    if (elem.Attribute("TotalCoinsSpend") != null)
                        elem.Attribute("TotalCoinsSpend").Value = data.TotalCoinsSpend + string.Empty;
                    else
                        elem.Add(new XAttribute("TotalCoinsSpend", data.TotalCoinsSpend + string.Empty));

                    if (elem.Attribute("TotalSuccessRescue") != null)
                        elem.Attribute("TotalSuccessRescue").Value = data.TotalSuccessRescue + string.Empty;
                    else
                        elem.Add(new XAttribute("TotalSuccessRescue", data.TotalSuccessRescue + string.Empty));

                    if (elem.Attribute("TotalUsedBoostPower") != null)
                        elem.Attribute("TotalUsedBoostPower").Value = data.TotalUsedBoostPower + string.Empty;
                    else
                        elem.Add(new XAttribute("TotalUsedBoostPower", data.TotalUsedBoostPower + string.Empty));

                    if (elem.Attribute("TotalUsedInGamePower") != null)
                        elem.Attribute("TotalUsedInGamePower").Value = data.TotalUsedInGamePower + string.Empty;
                    else
                        elem.Add(new XAttribute("TotalUsedInGamePower", data.TotalUsedInGamePower + string.Empty));

                    if (elem.Attribute("MaxRescueCount") != null)
                        elem.Attribute("MaxRescueCount").Value = data.MaxRescueCount + string.Empty;
                    else
                        elem.Add(new XAttribute("MaxRescueCount", data.MaxRescueCount + string.Empty));
                    #endregion

                    // These coin, power and reward counters are set without a null check, so each
                    // attribute must already exist on the element. This method never touches the
                    // Status attribute; only AddNewDataToXML sets it, when the element is created.
                    elem.Attribute("CoinBalance").Value = data.CoinBalance + string.Empty;
                    elem.Attribute("RocketPop").Value = data.RocketPop + string.Empty;
                    elem.Attribute("ScoopPower").Value = data.ScoopPower + string.Empty;
                    elem.Attribute("SugarSurge").Value = data.SugarSurge + string.Empty;
                    elem.Attribute("FreezeBlast").Value = data.FreezeBlast + string.Empty;
                    elem.Attribute("GlacierMaker").Value = data.GlacierMaker + string.Empty;
                    elem.Attribute("RainbowPower").Value = data.RainbowPower + string.Empty;
                    elem.Attribute("PowerPopsicle").Value = data.PowerPopsicle + string.Empty;
                    elem.Attribute("StripedSlushy").Value = data.StripedSlushy + string.Empty;
                    elem.Attribute("LifeCoinSpent").Value = data.LifeCoinSpent + string.Empty;
                    elem.Attribute("FreeCoins").Value = data.FreeCoins + string.Empty;
                    elem.Attribute("FreePowers").Value = data.FreePowers + string.Empty;
                    elem.Attribute("FreeRescue").Value = data.FreeRescue + string.Empty;
                    elem.Attribute("TotalAdSeen").Value = data.TotalAdSeen + string.Empty;
                    elem.Attribute("TrophyEnabled").Value = data.TrophyEnabled + string.Empty;
                    elem.Attribute("TrophyStatus").Value = data.TrophyStatus + string.Empty;

                    // Saves the themed document under Theme_level_XML_Name. This save only covers
                    // the update path; the add path saves inside AddNewDataToXML.
                    if (doSaveXML)
                        XMLParser.SaveXML(Theme_xdoc_levelData, Theme_level_XML_Name, true, true);
                }
            }
            else {
                // Plain document: the lookup matches on LevelNo alone with no Theme condition, so
                // one element per level number is expected. If there are duplicates, only the
                // first is updated.
                XElement elem = (from o in xdoc_levelData.Root.Descendants("level")
                                 where o.Attribute("LevelNo").Value.TryParseInt(0) == data.LevelNo
                                 select o).FirstOrDefault();

                // AddNewDataToXML is called with its defaults, so the new element goes into the
                // plain document and is saved at once, whatever doSaveXML the caller passed.
                if (elem == null) {
                    AddNewDataToXML(data);
                }
                else {
                    // Works like the themed branch except that no Theme attribute is written or
                    // added. The unchecked attributes must already exist on the element.
                    elem.Attribute("Unique_Id").Value = data.Unique_Id + string.Empty;
                    elem.Attribute("FB_Id").Value = data.FB_Id + string.Empty;
                    elem.Attribute("LevelScore").Value = data.LevelScore + string.Empty;
                    elem.Attribute("LevelRetry").Value = data.LevelRetry + string.Empty;
                    elem.Attribute("LevelStar").Value = data.LevelStar + string.Empty;
                    // As in the themed branch, this field value is unrelated to the empty
                    // LevelType parameter that led here.
                    elem.Attribute("LevelType").Value = data.LevelType + string.Empty;
                    elem.Attribute("RemainingMoves").Value = data.RemainingMoves + string.Empty;
                    elem.Attribute("CompTime").Value = data.CompTime + string.Empty;
                    elem.Attribute("StartTime").Value = data.StartTime + string.Empty;
                    elem.Attribute("LikeStatus").Value = data.LikeStatus + string.Empty;
                    // As above, each attribute from here through MaxRescueCount is added when
                    // missing rather than assumed present.
                    if (elem.Attribute("RemainingObjectives") != null)
                        elem.Attribute("RemainingObjectives").Value = data.RemainingObjectives + string.Empty;
                    else
                        elem.Add(new XAttribute("RemainingObjectives", data.RemainingObjectives + string.Empty));

                    if (elem.Attribute("StartSession") != null)
                        elem.Attribute("StartSession").Value = data.StartSession + string.Empty;
                    else
                        elem.Add(new XAttribute("StartSession", data.StartSession + string.Empty));

                    if (elem.Attribute("EndSession") != null)
                        elem.Attribute("EndSession").Value = data.EndSession + string.Empty;
                    else
                        elem.Add(new XAttribute("EndSession", data.EndSession + string.Empty));

                    #region New Level Statistics

                    if (elem.Attribute("MultipalRescue") != null)
                        elem.Attribute("MultipalRescue").Value = data.MultipalRescue + string.Empty;
                    else
                        elem.Add(new XAttribute("MultipalRescue", data.MultipalRescue + string.Empty));

                    if (elem.Attribute("TotalCoinsSpend") != null)
                        elem.Attribute("TotalCoinsSpend").Value = data.TotalCoinsSpend + string.Empty;
                    else
                        elem.Add(new XAttribute("TotalCoinsSpend", data.TotalCoinsSpend + string.Empty));

                    if (elem.Attribute("TotalSuccessRescue") != null)
                        elem.Attribute("TotalSuccessRescue").Value = data.TotalSuccessRescue + string.Empty;
                    else
                        elem.Add(new XAttribute("TotalSuccessRescue", data.TotalSuccessRescue + string.Empty));

                    if (elem.Attribute("TotalUsedBoostPower") != null)
                        elem.Attribute("TotalUsedBoostPower").Value = data.TotalUsedBoostPower + string.Empty;
                    else
                        elem.Add(new XAttribute("TotalUsedBoostPower", data.TotalUsedBoostPower + string.Empty));

                    if (elem.Attribute("TotalUsedInGamePower") != null)
                        elem.Attribute("TotalUsedInGamePower").Value = data.TotalUsedInGamePower + string.Empty;
                    else
                        elem.Add(new XAttribute("TotalUsedInGamePower", data.TotalUsedInGamePower + string.Empty));

                    if (elem.Attribute("MaxRescueCount") != null)
                        elem.Attribute("MaxRescueCount").Value = data.MaxRescueCount + string.Empty;
                    else
                        elem.Add(new XAttribute("MaxRescueCount", data.MaxRescueCount + string.Empty));
                    #endregion

                    // No checks here: the element must already carry each of these counter
                    // attributes.
                    elem.Attribute("CoinBalance").Value = data.CoinBalance + string.Empty;
                    elem.Attribute("RocketPop").Value = data.RocketPop + string.Empty;
                    elem.Attribute("ScoopPower").Value = data.ScoopPower + string.Empty;
                    elem.Attribute("SugarSurge").Value = data.SugarSurge + string.Empty;
                    elem.Attribute("FreezeBlast").Value = data.FreezeBlast + string.Empty;
                    elem.Attribute("GlacierMaker").Value = data.GlacierMaker + string.Empty;
                    elem.Attribute("RainbowPower").Value = data.RainbowPower + string.Empty;
                    elem.Attribute("PowerPopsicle").Value = data.PowerPopsicle + string.Empty;
                    elem.Attribute("StripedSlushy").Value = data.StripedSlushy + string.Empty;

                    elem.Attribute("LifeCoinSpent").Value = data.LifeCoinSpent + string.Empty;
                    elem.Attribute("FreeCoins").Value = data.FreeCoins + string.Empty;
                    elem.Attribute("FreePowers").Value = data.FreePowers + string.Empty;
                    elem.Attribute("FreeRescue").Value = data.FreeRescue + string.Empty;
                    elem.Attribute("TotalAdSeen").Value = data.TotalAdSeen + string.Empty;
                    elem.Attribute("TrophyEnabled").Value = data.TrophyEnabled + string.Empty;
                    elem.Attribute("TrophyStatus").Value = data.TrophyStatus + string.Empty;  

                    // Writes the plain document under level_XML_Name, which is separate from the
                    // themed file.
                    if (doSaveXML)
                        XMLParser.SaveXML(xdoc_levelData, level_XML_Name, true, true);
                }
            }
        }
        else {

        }
    }

    /// <summary>
    /// Appends a new level element without looking for an existing one. Calling it directly for a
    /// level that is already stored creates a duplicate that UpdateXmlData never reaches, because
    /// its lookup takes the first match. It writes every attribute that UpdateXmlData later sets
    /// without a check, plus Status.
    /// </summary>
    public void AddNewDataToXML(LevelData data, bool doSaveXML = true, string LevelType = "") {
        // Same guard as UpdateXmlData: nothing is appended while GameEditor.withCreator is true.
        if (!GameEditor.withCreator) {
            // A null LevelType also lands here and is stored as an empty Theme, because null
            // joined with string.Empty yields "".
            if (LevelType != string.Empty) {
                // The themed element gets a Theme attribute set to LevelType, which UpdateXmlData
                // matches together with LevelNo. Unique_Id and FB_Id come from the profile's
                // uniqueId and FacebookManager.instance.MeId rather than from data. Attribute
                // order has no effect on the lookups, which find attributes by name.
                Theme_xdoc_levelData.Root.Add(new XElement("level",
                      new XAttribute("LevelNo", string.Empty + data.LevelNo + string.Empty),
                      new XAttribute("Unique_Id", uniqueId),
                      new XAttribute("FB_Id", FacebookManager.instance.MeId),
                      new XAttribute("LevelScore", data.LevelScore + string.Empty),
                      new XAttribute("LevelRetry", data.LevelRetry + string.Empty),
                      new XAttribute("LevelStar", data.LevelStar + string.Empty),
                      new XAttribute("LevelType", data.LevelType + string.Empty),
                      new XAttribute("RemainingMoves", data.RemainingMoves + string.Empty),
                      new XAttribute("Status", data.status + string.Empty),
                      new XAttribute("CompTime", data.CompTime + string.Empty),
                      new XAttribute("StartTime", data.StartTime + string.Empty),
                       new XAttribute("LikeStatus", data.LikeStatus + string.Empty),
                        new XAttribute("RemainingObjectives", data.RemainingObjectives + string.Empty),
                        new XAttribute("StartSession", data.StartSession + string.Empty),
                        new XAttribute("EndSession", data.EndSession + string.Empty),
                        new XAttribute("Theme", LevelType + string.Empty),

                        #region New Level Statistics

                        new XAttribute("MultipalRescue", data.MultipalRescue + string.Empty),
                        new XAttribute("TotalCoinsSpend", data.TotalCoinsSpend + string.Empty),
                        new XAttribute("TotalSuccessRescue", data.TotalSuccessRescue + string.Empty),
                        new XAttribute("TotalUsedBoostPower", data.TotalUsedBoostPower + string.Empty),
                        new XAttribute("TotalUsedInGamePower", data.TotalUsedInGamePower + string.Empty),
                        new XAttribute("MaxRescueCount", data.MaxRescueCount + string.Empty),
                        #endregion

                        new XAttribute("CoinBalance", data.CoinBalance + string.Empty),
                        new XAttribute("RocketPop", data.RocketPop + string.Empty),
                        new XAttribute("ScoopPower", data.ScoopPower + string.Empty),
                        new XAttribute("SugarSurge", data.SugarSurge + string.Empty),
                        new XAttribute("FreezeBlast", data.FreezeBlast + string.Empty),
                        new XAttribute("GlacierMaker", data.GlacierMaker + string.Empty),
                        new XAttribute("RainbowPower", data.RainbowPower + string.Empty),
                        new XAttribute("PowerPopsicle", data.PowerPopsicle + string.Empty),
                        new XAttribute("StripedSlushy", data.StripedSlushy + string.Empty),

                        new XAttribute("LifeCoinSpent", data.LifeCoinSpent + string.Empty),
                        new XAttribute("FreeCoins", data.FreeCoins + string.Empty),
                        new XAttribute("FreePowers", data.FreePowers + string.Empty),
                        new XAttribute("FreeRescue", data.FreeRescue + string.Empty),
                        new XAttribute("TotalAdSeen", data.TotalAdSeen + string.Empty),
                        new XAttribute("TrophyEnabled", data.TrophyEnabled + string.Empty),
                        new XAttribute("TrophyStatus", data.TrophyStatus + string.Empty)
                    ));
                // Saves the themed document only when doSaveXML is true. With false, the new
                // element exists only in memory until a later save.
                if (doSaveXML)
                    XMLParser.SaveXML(Theme_xdoc_levelData, Theme_level_XML_Name, true, true);
            }
            else {
                // The plain element has no Theme attribute, which fits UpdateXmlData's plain
                // lookup on LevelNo alone. The extra leading string.Empty on some values gives the
                // same text as the trailing one alone; LevelNo 7 becomes "7" either way.
                xdoc_levelData.Root.Add(new XElement("level",
                      new XAttribute("LevelNo", string.Empty + data.LevelNo + string.Empty),
                      new XAttribute("Unique_Id", uniqueId),
                      new XAttribute("FB_Id", FacebookManager.instance.MeId),
                      new XAttribute("LevelScore", string.Empty + data.LevelScore + string.Empty),
                      new XAttribute("LevelRetry", string.Empty + data.LevelRetry + string.Empty),
                      new XAttribute("LevelStar", string.Empty + data.LevelStar + string.Empty),
                      new XAttribute("LevelType", data.LevelType + string.Empty),
                      new XAttribute("RemainingMoves", string.Empty + data.RemainingMoves + string.Empty),
                      new XAttribute("Status", string.Empty + data.status + string.Empty),
                      new XAttribute("CompTime", data.CompTime + string.Empty),
                      new XAttribute("StartTime", data.StartTime + string.Empty),
                       new XAttribute("LikeStatus", string.Empty + data.LikeStatus + string.Empty),
                        new XAttribute("RemainingObjectives", data.RemainingObjectives + string.Empty),

                        
                        new XAttribute("StartSession", string.Empty + data.StartSession + string.Empty),
                        new XAttribute("EndSession", string.Empty + data.EndSession + string.Empty),

                        #region New Level Statistics
                        
                        new XAttribute("MultipalRescue", string.Empty + data.MultipalRescue + string.Empty),
                        new XAttribute("TotalCoinsSpend", string.Empty + data.TotalCoinsSpend + string.Empty),
                        new XAttribute("TotalSuccessRescue", string.Empty + data.TotalSuccessRescue + string.Empty),
                        new XAttribute("TotalUsedBoostPower", string.Empty + data.TotalUsedBoostPower + string.Empty),
                        new XAttribute("TotalUsedInGamePower", string.Empty + data.TotalUsedInGamePower + string.Empty),
                        new XAttribute("MaxRescueCount", string.Empty + data.MaxRescueCount + string.Empty),
                        #endregion

                        new XAttribute("CoinBalance", string.Empty + data.CoinBalance + string.Empty),
                        new XAttribute("RocketPop", data.RocketPop + string.Empty),
                        new XAttribute("ScoopPower", data.ScoopPower + string.Empty),
                        new XAttribute("SugarSurge", data.SugarSurge + string.Empty),
                        new XAttribute("FreezeBlast", data.FreezeBlast + string.Empty),
                        new XAttribute("GlacierMaker", data.GlacierMaker + string.Empty),
                        new XAttribute("RainbowPower", data.RainbowPower + string.Empty),
                        new XAttribute("PowerPopsicle", data.PowerPopsicle + string.Empty),
                        new XAttribute("StripedSlushy", data.StripedSlushy + string.Empty),

                        new XAttribute("LifeCoinSpent", string.Empty + data.LifeCoinSpent + string.Empty),
                        new XAttribute("FreeCoins", string.Empty + data.FreeCoins + string.Empty),
                        new XAttribute("FreePowers", string.Empty + data.FreePowers + string.Empty),
                        new XAttribute("FreeRescue", string.Empty + data.FreeRescue + string.Empty),
                        new XAttribute("TotalAdSeen", string.Empty + data.TotalAdSeen + string.Empty),
                        new XAttribute("TrophyEnabled", string.Empty + data.TrophyEnabled + string.Empty),
                        new XAttribute("TrophyStatus", string.Empty + data.TrophyStatus + string.Empty)
                    ));
                // Writes the plain document under level_XML_Name. When UpdateXmlData's plain
                // branch calls this method, the save always runs, because that call passes no
                // doSaveXML and the default is true.
                if (doSaveXML)
                    XMLParser.SaveXML(xdoc_levelData, level_XML_Name, true, true);
            }
        }
    }
}
