/*
 * Runs the row of power buttons under this object: it starts using a power that is in stock, opens
 * a purchase screen for one that is not, and restyles the button backgrounds on each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PowerPanel : MonoBehaviour
{
    public Sprite imgPowerBack_center;
    public Sprite imgPowerBack_last;
    public static PowerPanel instance;
    public List<Transform> powersList = new List<Transform>();
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    void OnEnable()
    {
        UpdatePowerBackImages();
    }
    /// <summary>
    /// A power button's tap (its click line gives the power id): a power in stock waits for the
    /// cell to use it on (GamePlay.startTapToGeneratePowerAnim); with none left its offer opens.
    /// </summary>
    public void OnPowerClick(int powerId)
    {
        // Ignored while input is locked, outside gameplay, or while a power is already in use.
        if (!LannoLin.Controllers.InputController.canInput || GamePlay.instance == null || GamePlayUI.instance.isPowerInUse)
            return;
        if (UserProfile.instance.GetPowerCount(powerId) <= 0)
        {
            // The purchase screen learns which power to offer through Power_Id.
            LannoLin.Controllers.StackManager.instance.SpawnUIScreen("PowerPurchase_Gameplay", false, 0.5f).GetComponent<PowerPurchase_Gameplay>().Power_Id = powerId;
            return;
        }
        GamePlay.instance.chosenPower = powerId;
        GamePlay.instance.startTapToGeneratePowerAnim(powerId);
        GamePlay.instance.PowerLessonStep(false);
    }
    void OnDisable()
    {
        // Cleared so the next enable rebuilds the list from whichever children are active then.
        powersList.Clear();
    }
    public void UpdatePowerBackImages()
    {
        List<Image> tempImageList = new List<Image>();
        foreach (Transform item in transform)
        {
            if (item.gameObject.activeInHierarchy)
            {
                if (!powersList.Contains(item))
                {
                    powersList.Add(item);
                }
                tempImageList.Add(item.GetChild(0).GetComponent<Image>());
            }
        }

        // Needs at least one active child. Inner buttons get the centre sprite, and both ends get
        // the end sprite, with the first mirrored. With a single button both end assignments hit
        // it, and the later one leaves it unmirrored at scale 1.
        for (int i = 1; i < tempImageList.Count-1; i++)
        { 
            tempImageList[i].sprite = imgPowerBack_center;
        }
        tempImageList[0].sprite = imgPowerBack_last;
        tempImageList[0].transform.localScale = new Vector3(-1f, 1f, 1f);
        tempImageList[tempImageList.Count - 1].sprite = imgPowerBack_last;
        tempImageList[tempImageList.Count - 1].transform.localScale = new Vector3(1f, 1f, 1f);
    }


  
}
