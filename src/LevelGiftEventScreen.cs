/*
 * Shows the reward popup for one gift box: it looks the box up by levelNo, turns on the art for
 * its tier and one icon per reward, and writes each amount. The popup closes through StackManager
 * when OK is pressed, when the event timer stops, or at once if no box matches.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using LannoLin;
using LannoLin.Controllers;

public class LevelGiftEventScreen : MonoBehaviour
{
    public GameObject Giftbox_1;
    public GameObject Giftbox_2;
    public GameObject Giftbox_3;

    /// <summary>
    /// Left empty, the lookup uses the controller's rewardForLevel.
    /// </summary>
    public string levelNo;

    [SerializeField]
    GameObject PowerParentObject;
    public List<GameObject> PowerContainer = new List<GameObject>();

    /// <summary>
    /// Paired with OnDisable, so the handler is removed every time the popup closes.
    /// </summary>
    void OnEnable()
    {
        LevelGiftEventController.OnLevelGiftTimerStopped += HandleOnLevelGiftTimerStopped;
    }

    void HandleOnLevelGiftTimerStopped()
    {
        OnClose();
    }

    void OnDisable()
    {
        LevelGiftEventController.OnLevelGiftTimerStopped -= HandleOnLevelGiftTimerStopped;
    }

    void Start()
    {
        // Reports the open with the stored GiftEventId, or "0" when none is stored.
        DataBaseManager.instance.UpdateGiftButtonClick(UnityEngine.PlayerPrefs.GetString("GiftEventId", "0"));
        LevelGiftEventRewards giftevent = LevelGiftEventController.Instance.GetCompletedLevelRewardDetails(levelNo);
        if (giftevent != null)
        {
            if (giftevent.GiftType == LevelGiftEventController.GiftboxType.Wood)
            {
                Giftbox_1.SetActive(true);
            }
            else if (giftevent.GiftType == LevelGiftEventController.GiftboxType.Silver)
            {
                Giftbox_2.SetActive(true);
            }
            else
            {
                Giftbox_3.SetActive(true);
                //To fit the rewards under Giftbox
                PowerParentObject.transform.localScale = new UnityEngine.Vector3(0.75f, 0.75f, 0.75f);
            }

            foreach (RewardDetails rewardsData in giftevent.Rewards)
            {
                // Icons are matched by GameObject name against the reward type name; a reward with
                // no matching icon is not shown.
                int index = PowerContainer.FindIndex(f => f.name == rewardsData.Id.ToString());
                if (index > -1)
                {
                    PowerContainer[index].SetActive(true);
                    // Infinite life values are hours, matching how ClaimLevelGift grants them.
                    if (PowerContainer[index].name == "InfiniteLife")
                    {
                        PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewardsData.Value.ToString() + " hr";
                    }
                    else
                    {
                        PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewardsData.Value.ToString();
                    }
                }
            }
        }
        else
        {
            OnClose();
        }
    }

    public void OnOkPressed(Transform clickedButton)
    {
        // Taps are ignored while InputController.canInput is false.
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
            OnClose();
        }
    }

    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
}
