/*
 * Fills an episode-completion reward popup when it starts, then sets its anchored position to z
 * -1500 after one second. Rewards come from UpdateManager's runtime episode details when
 * UserProfile.isRuntimeEpisode is set, and otherwise from the serialized EpisodeRewardDetails
 * list. Both paths turn on the matching MegaBonus children and split them across two rows. While a
 * special theme runs, a themed objectives block is shown instead of any rewards. The three button
 * handlers give tap feedback and then close the popup through the stack manager half a second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeLockedReward : MonoBehaviour
{
    /// <summary>
    /// Zero skips all reward setup, so Start then only waits and repositions.
    /// </summary>
    public int EpisodeNumber = 0;

    /// <summary>
    /// Static reward table searched by episode number; it is used only when the runtime episode
    /// flag is off.
    /// </summary>
    [SerializeField] public List<EpisodeCompleteRewards> EpisodeRewardDetails = new List<EpisodeCompleteRewards>();

    private IEnumerator Start()
    {
        if (EpisodeNumber != 0)
        {
            // A non-empty theme name swaps the normal objectives block for the themed one and
            // shows no reward items.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty)
            {
                transform.Find("MainContent/Content/Objectives-Content").gameObject.SetActive(false);
                transform.Find("MainContent/Content/Objectives-Content-Theme").gameObject.SetActive(true);
            }
            else
            {
                // Null when no entry matches, in which case the static branch does nothing.
                var rewardDetails = EpisodeRewardDetails.Find(o => o.EpisodeNumber == EpisodeNumber);
                Transform content = transform.Find("MainContent/Content/Objectives-Content");
                //Dyanmic------------
                if (UserProfile.isRuntimeEpisode)
                {
                    RuntimeEpisodeDetails refObj = UpdateManager.instance.EpisodeDetails.Find(o => o.EpisodeNumber == EpisodeNumber);
                    if (refObj != null)
                    {
                        // Ids and counts are paired by position, so RewardCount is expected to
                        // hold at least as many ';'-separated entries as RewardId. Example: ids
                        // "3;7;20;5" give four entries, so panel-2 is shown, 3, 7 and 20 go to
                        // panel-1, and 5 goes to panel-2.
                        string[] IDArray = refObj.EpisodeCompleteReward.RewardId.Split(';');
                        string[] RewardCountArray = refObj.EpisodeCompleteReward.RewardCount.Split(';');
                        // panel-1 holds the first three items, so a fourth needs the second row;
                        // panel-1 then gets top padding and panel-2 bottom padding.
                        if (IDArray.Length > 3)
                        {
                            content.Find("panel-2").gameObject.SetActive(true);
                            content.Find("panel-2").GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(5, 5, 0, 20);
                            content.Find("panel-1").GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(5, 5, 20, 0);
                        }

                        for (int i = 0; i < IDArray.Length; i++)
                        {
                            // Ids with no matching child are skipped but still use up their index,
                            // so row placement follows position in the list, not the number of
                            // items shown.
                            Transform refTransform = content.Find("MegaBonus-" + IDArray[i]);
                            if (refTransform != null)
                            {
                                if (i > 2)
                                {
                                    refTransform.transform.SetParent(content.Find("panel-2").transform);
                                }
                                else
                                {
                                    refTransform.transform.SetParent(content.Find("panel-1").transform);
                                }
                                // Id 20 shows its count through the localized ribbon text, which
                                // needs CallLocaleChanged to refresh; every other id writes the
                                // count straight into its icon label.
                                if (IDArray[i] == "20")
                                {
                                    // int.Parse throws if the count entry is not an integer.
                                    refTransform.Find("power_bg/ribbon/txt-value").GetComponent<Textsetter_localize>().PowerCount = int.Parse(RewardCountArray[i]);
                                    refTransform.Find("power_bg/ribbon/txt-value").GetComponent<Textsetter_localize>().CallLocaleChanged();
                                }
                                else
                                {
                                    refTransform.Find("icon/text").GetComponent<Text>().text = RewardCountArray[i].ToString();

                                }
                                refTransform.gameObject.SetActive(true);
                            }
                        }
                    }
                }
                else if (rewardDetails != null)
                {

                    //static--------
                    if (rewardDetails.RewardList.Count > 3)
                    {
                        content.Find("panel-2").gameObject.SetActive(true);
                        content.Find("panel-2").GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(5, 5, 0, 20);
                        content.Find("panel-1").GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(5, 5, 20, 0);
                    }

                    for (int i = 0; i < rewardDetails.RewardList.Count; i++)
                    {
                        Transform refTransform = content.Find("MegaBonus-" + rewardDetails.RewardList[i].PowerId);
                        if (refTransform != null)
                        {
                            if (i > 2)
                            {
                                refTransform.transform.SetParent(content.Find("panel-2").transform);
                            }
                            else
                            {
                                refTransform.transform.SetParent(content.Find("panel-1").transform);
                            }
                            if (rewardDetails.RewardList[i].PowerId == 20)
                            {
                                refTransform.Find("power_bg/ribbon/txt-value").GetComponent<Textsetter_localize>().PowerCount = rewardDetails.RewardList[i].Count;
                                refTransform.Find("power_bg/ribbon/txt-value").GetComponent<Textsetter_localize>().CallLocaleChanged();
                            }
                            else
                            {
                                refTransform.Find("icon/text").GetComponent<Text>().text = rewardDetails.RewardList[i].Count.ToString();

                            }
                            refTransform.gameObject.SetActive(true);
                        }
                    }
                }
            }

        }
        // This wait and the move that follows run even when EpisodeNumber is zero or nothing
        // matched.
        yield return new WaitForSeconds(1.0f);
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, -1500f);
    }

    /// <summary>
    /// Each button handler blocks input for 0.5 s, plays the tap response for its button style, and
    /// schedules OnClose after the same delay.
    /// </summary>
    public void OnClosePressed(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
        Invoke("OnClose", 0.5f);
    }

    public void OnPositionPressed(Button clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2, true);
        Invoke("OnClose", 0.5f);
    }

    public void OnNegativePressed(Button clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.purple_button, true);
        Invoke("OnClose", 0.5f);
    }

    private void OnEnable()
    {
        // Pauses gameplay only when a GamePlayUI instance exists.
        if (GamePlayUI.instance)
        {
            GamePlayUI.instance.isGamePaused = true;
        }
    }

    private void OnDisable()
    {

    }

    /// <summary>
    /// Invoked by name from the button handlers, so renaming it breaks those calls.
    /// </summary>
    private void OnClose()
    {

        StackManager.instance.OnBackButtonPressed(true);
    }
}
