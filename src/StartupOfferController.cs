/*
 * Decides whether a startup offer is available and opens its screen. Start waits half a second,
 * builds the list of qualifying levels from the player's progress, then calls
 * CheckforStartupOffer, which sets the public flags other screens read. ShowStartupOffer blocks
 * input, waits half a second, increments a show count kept in PlayerPrefs and spawns the offer
 * screen, handing it the screen it was opened from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public class StartupOfferController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its whole game object.
    /// </summary>
    public static StartupOfferController instance;

    [HideInInspector]
    public bool isStartupOfferAvailable;
    [HideInInspector]
    public bool doShowOnShopScreen;
    [HideInInspector]
    public bool doShowOnEpisodeScreen;
    [HideInInspector]
    public bool doShowPopup;

    private List<int> lstOfferLevels = new List<int>();

    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);

        // Qualifying levels are 16 to 60, plus blocks of 40 levels starting at 101 and every 80
        // after that, added only while the block start is below the last unlocked level. With
        // level 200 this adds 101 to 140 and 181 to 220, then stops at 261.
        int startlevel = 101;
        for (int i = 16; i <= 60; i++)
        {
            lstOfferLevels.Add(i);
        }
        while (startlevel < UserProfile.LastUnlokedLevel)
        {
            for (int i = startlevel; i < startlevel + 40; i++)
            {
                lstOfferLevels.Add(i);
            }
            startlevel += 80;
        }

        CheckforStartupOffer();
    }

    public void CheckforStartupOffer()
    {
        // Only players with no in-app purchases qualify: a listed level qualifies, and otherwise
        // more than three sessions with progress at level 60 or below does. The episode screen
        // flag is set only on even session counts.
        if (UserProfile.GetTotalInAppCount() == 0)
        {
            if (lstOfferLevels.Contains(UserProfile.LastUnlokedLevel))
            {
                isStartupOfferAvailable = true;
                doShowOnShopScreen = true;
                if (SessionManager.instance.SessionCount % 2 == 0)
                {
                    instance.doShowOnEpisodeScreen = true;
                }
            }
            else if (SessionManager.instance.SessionCount > 3 && UserProfile.LastUnlokedLevel <= 60)
            {
                isStartupOfferAvailable = true;
                doShowOnShopScreen = true;
                if (SessionManager.instance.SessionCount % 2 == 0)
                {
                    instance.doShowOnEpisodeScreen = true;
                }
            }
            else
            {
                isStartupOfferAvailable = false;
            }
        }
        else
        {
            isStartupOfferAvailable = false;
        }
    }

    public void ShowStartupOffer(string lastScreen)
    {
        InputController.instance.DisableInputForDelay(1);
        StartCoroutine(SpawnUIScreenWithDelay(lastScreen));
    }

    IEnumerator SpawnUIScreenWithDelay(string lastScreen)
    {
        yield return new WaitForSeconds(0.5f);
        UpdateOfferShowCount();
        GameObject startUp = StackManager.instance.SpawnUIScreen("StartupScreen", false);
        startUp.GetComponent<StartupScreen>().lastScreen = lastScreen;
    }

    private void UpdateOfferShowCount()
    {
        int showCount = PlayerPrefs.GetInt("StartupOfferShowCount", 0);
        showCount++;
        PlayerPrefs.SetInt("StartupOfferShowCount", showCount);
    }

    public int GetOfferShowCount()
    {
        return PlayerPrefs.GetInt("StartupOfferShowCount", 0);
    }
}
