/*
 * Shows the theme gift screen. Shortly after it is enabled, it logs the screen, fills a message
 * with the reward level and reveals one preset reward object for each reward parsed from the
 * profile's comma-separated string. The OK button closes the screen through the stack manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class LevelGiftEventScreenTheme : MonoBehaviour
{
    public Text levelInfoText;
	public List<GameObject> PowerContainer = new List<GameObject>(); 

    void OnEnable()
    {
        FirebaseController.analytics.LogScreenName(ScreenName.gift_tournament_tap_theme.ToString());
        Invoke("SetGiftRewards", 0.1f);
    }

    void SetGiftRewards()
    {
        // The ## placeholder in the localized text is replaced by the reward level wrapped in
        // rich-text colour and size tags.
        levelInfoText.text = LocaleManager.instance.GetTextFromID("christmasholidays_msg").Replace("##", "<color=#ff0500> <size=30>" + UserProfile.instance.themeRewardLevel.ToString() + "</size> </color>");
        foreach (var rewardsData in GetLevelRewards(UserProfile.instance.themeRewards.Split(',')))
        {
            // Reward objects are matched by GameObject name against the reward type name; a reward
            // with no matching object is skipped.
            int index = PowerContainer.FindIndex((GameObject f) => (f.name == rewardsData.Id.ToString()));
            if (index > -1)
            {
                PowerContainer[index].SetActive(true);

                if (PowerContainer[index].name == "InfiniteLife")
                {
                    // InfiniteLife values are shown as hours, for example 2 becomes "2 hr".
                    PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = (rewardsData.Value) + " hr";
                }
                else
                {
                    PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewardsData.Value.ToString();

                }
            }
        }
    }

    private List<RewardDetails> GetLevelRewards(string[] rewards)
    {
        List<RewardDetails> temp = new List<RewardDetails>();

        foreach (var reward in rewards)
        {
            // Each item has the form Type_Value, so hammer_3 gives type hammer and value 3. An
            // unknown type name makes Enum.Parse throw, and an item without an underscore throws
            // when index 1 is read.
            temp.Add(new RewardDetails((GameRewardType)System.Enum.Parse(typeof(GameRewardType), reward.Split('_')[0]), ExtentionMenthods.TryParseInt(reward.Split('_')[1]), 0));
        }
        return temp;
    }

    public void OnOkPressed(Transform clickedButton)
    {
        if(InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(0.5f);
			GameUIController.instance.OnButtonTap(clickedButton,GameUIController.ButtonTypes.Green_button_type_1);

			OnClose();
		}
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed();
    }

}
