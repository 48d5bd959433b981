/*
 * 1.3 seconds after being enabled, swaps imgSpotAd's sprite for the "Enabled" image in the
 * CrossPromotionBannerManager entry whose GameName matches part of the current sprite's name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpotAdImageChange : MonoBehaviour
{
   public Image imgSpotAd;

    private void OnEnable()
    {
        Invoke("ChangeImage", 1.3f);
    }

    private void ChangeImage()
    {
        string str = imgSpotAd.sprite.name;
        // Takes the segment after the first underscore; e.g. "spot_Puzzle.png" gives "Puzzle".
        string value = str.Split('.')[0].Split('_')[1];
        
        int spotAdIndex = CrossPromotionBannerManager.Instance.spotAdSpriteList.FindIndex(f => f.GameName == value);
        int enableSpriteIndex= CrossPromotionBannerManager.Instance.spotAdSpriteList[spotAdIndex]
            .ImageList.FindIndex(f => f.name.Contains("Enabled"));

        imgSpotAd.sprite = CrossPromotionBannerManager.Instance.spotAdSpriteList[spotAdIndex].ImageList[enableSpriteIndex];
       
    }
}
