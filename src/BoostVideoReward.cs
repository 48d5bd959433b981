/*
 * Picks one power as a free video reward, shows its icon and description, and records the grant on
 * the boost screen that opened this popup. SetVariables must give it that screen before the call
 * that SetPowers schedules 0.1 s after enabling runs. The host is either a BoostScreen or a
 * LevelTournament_Boost, and each step checks for them in that order. SetPowers reads the host's
 * powerDetails, flags the chosen power and calls the host's SetPowerData. Disabling the popup
 * tells the same host to start the game.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.Unity;
using Firebase.Analytics;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Per-power state shared between the boost screens and this reward popup. power_id is matched
/// against the reward ids 7, 8 and 9.
/// </summary>
public class PowerDetails
{
	public int power_id;
	public int power_count;
	public bool isLocked;
	public int coinValue;
	public bool isUsed;
	/// <summary>
	/// Incremented once each time SetPowers grants this power as a video reward.
	/// </summary>
	public int GetFreePowerCount;
	public bool isGetFreePower;
	public bool isFromDirectPurchase;

	/// <summary>
	/// Optional flags default to false and the free count to zero, so a new entry starts as unused
	/// with no free grant.
	/// </summary>
	public PowerDetails(int _power_id, int _power_count, bool _isLocked, int _coinValue, bool _isUsed = false, bool _isGetFreePower = false, int _GetFreePowerCount = 0,
		bool _isFromDirectPurchase = false)
	{
		power_id = _power_id;
		power_count = _power_count;
		isLocked = _isLocked;
		coinValue = _coinValue;
		isUsed = _isUsed;
		isGetFreePower = _isGetFreePower;
		GetFreePowerCount = _GetFreePowerCount;
		isFromDirectPurchase = _isFromDirectPurchase;
	}
}

/// <summary>
/// The popup component, whose host screen comes from SetVariables.
/// </summary>
public class BoostVideoReward : MonoBehaviour {
    public GameObject BoostScreen;
    public GameObject Container;
    public bool isBossLevel;

    public Text txtDesc;
    
    void OnEnable()
    {
        // Delayed by 0.1 s, so BoostScreen must be assigned through SetVariables before the call
        // runs.
        Invoke("SetPowers", 0.1f);
    }

    public void SetVariables(GameObject boostScreen, bool isBoss)
    {
        this.BoostScreen = boostScreen;
        isBossLevel = isBoss;
    }
    /// <summary>
    /// Set the power values from here
    /// </summary>
    void SetPowers()
    {
        int rewardedPower = 7;
        // The 7 above is overwritten at once; the weighted draw decides the id.
        rewardedPower = GetRewardedPowerId();

        List<PowerDetails> powerDetails = new List<PowerDetails>();
        
        if(BoostScreen.GetComponent<BoostScreen>() != null)
        {
            powerDetails = BoostScreen.GetComponent<BoostScreen>().powerDetails;
        }
        else if(BoostScreen.GetComponent<LevelTournament_Boost>() != null)
        {
            powerDetails = BoostScreen.GetComponent<LevelTournament_Boost>().powerDetails;
        }

        // Id 9 is only drawn on boss levels. If any host entry with id 9 is marked used, the draw
        // is redone as 7 or 8, because Random.Range with ints excludes its upper bound.
        if (rewardedPower == 9)
        {
            foreach (PowerDetails pd in powerDetails) {
                if (pd.power_id == 9 && pd.isUsed) {
                    rewardedPower = UnityEngine.Random.Range (7, 9);
                }
            }
        }

        // Container needs a child named "img-power-" plus the id, such as "img-power-8".
        // Transform.Find returns null when that child is missing.
        Container.transform.Find("img-power-" + rewardedPower).gameObject.SetActive(true);

		if (rewardedPower == 7)
		{
			txtDesc.setFormattedTextWithID("txtWatchVideo2", new TextFormation("###", LocaleManager.instance.GetTextFromID("txt_pwrPurchseTitle8")));
		}
		else if (rewardedPower == 8)
		{
			txtDesc.setFormattedTextWithID("txtWatchVideo2", new TextFormation("###", LocaleManager.instance.GetTextFromID("txt_pwrPurchseTitle6")));
		}
		else if (rewardedPower == 9)
		{
			txtDesc.setFormattedTextWithID("txtWatchVideo2", new TextFormation("###", LocaleManager.instance.GetTextFromID("txt_pwrPurchseTitle5")));
		}

        PowerDetails pwr = null;

        if (BoostScreen.GetComponent<BoostScreen>() != null)
        {
           pwr = BoostScreen.GetComponent<BoostScreen>().powerDetails.Find(o => o.power_id == rewardedPower);
        }
        else if (BoostScreen.GetComponent<LevelTournament_Boost>() != null)
        {
           pwr = BoostScreen.GetComponent<LevelTournament_Boost>().powerDetails.Find(o => o.power_id == rewardedPower);
        }

        // Nothing is recorded when the host has no entry for the drawn id.
        if (pwr != null)
        {
            pwr.isGetFreePower = true;
            pwr.GetFreePowerCount++;

            if (BoostScreen.GetComponent<BoostScreen>() != null)
            {
                BoostScreen.GetComponent<BoostScreen>().SetPowerData(rewardedPower);
            }else if (BoostScreen.GetComponent<LevelTournament_Boost>() != null)
            {
                BoostScreen.GetComponent<LevelTournament_Boost>().SetPowerData(rewardedPower);
            }
        }
    }

    /// <summary>
    /// Fills a 100-entry list where each id appears as often as its weight, then picks one entry at
    /// random. On normal levels it holds 30 of id 7 and 70 of id 8, so 7 comes up 30% of the time.
    /// On boss levels it holds 25 of id 9, 30 of id 7 and 45 of id 8.
    /// </summary>
    int GetRewardedPowerId()
    {
        List<int> powerList = new List<int>();

        int cntStraight = 30;
        int cntVertical = 70;
        int cntBomb = 0;

        if (isBossLevel)
        {
            cntBomb = 25;

            cntStraight = 30;
            cntVertical = 45;

            for (int i = 0; i < cntBomb; i++)
            {
                powerList.Add(9);
            }
        }

        for (int i = 0; i < cntStraight; i++)
        {
            powerList.Add(7);
        }

        for (int i = 0; i < cntVertical; i++)
        {
            powerList.Add(8);
        }

        powerList = ShuffleGenericList(powerList);

        if (powerList.Count > 0)
        {
            return powerList[UnityEngine.Random.Range(0, powerList.Count)];
        }
        else
        {
            return 7;
        }
    }
    
    /// <summary>
    /// Shuffles the list in place and returns the same list. Going from the end, it swaps position
    /// n with a random index between n and the last index.
    /// </summary>
    public List<MyList> ShuffleGenericList<MyList>(List<MyList> list)
    {
        System.Random rng = new System.Random();
        int n = list.Count;
        MyList value;
        while (n >= 1)
        {
            n--;
            int k = rng.Next(n, list.Count);
            value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
        return list;
    }

    public void OnOkButtonPressed(Transform clickedButton)
    {
        // Taps are ignored while input is disabled. Input stays off for 0.5 s, which covers the
        // 0.4 s wait before closing.
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
			
			GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
            
            Invoke("OnClose", 0.4f);
        }
    }

    void OnClose()
    {
        // Closing goes through the stack manager's back handling rather than by deactivating this
        // object directly.
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        // Only happens if SetVariables assigned a host. Leaving the popup starts the game on
        // whichever host type is present.
        if (BoostScreen != null)
        {
            if (BoostScreen.GetComponent<BoostScreen>() != null)
            {
                BoostScreen.GetComponent<BoostScreen>().StartGameWithDelay();
			}
            else if (BoostScreen.GetComponent<LevelTournament_Boost>() != null)
            {
                BoostScreen.GetComponent<LevelTournament_Boost>().StartGameWithDelay();
            }
        }
    }
}
