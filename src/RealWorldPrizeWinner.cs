/*
 * Runs the tournament result screen. The Start coroutine reads the player's rank from
 * GameOnController, then either shows the AmazonGift panel when real-world prizes were awarded, or
 * shows a rank badge followed by a fan of reward items. Reward items are children of
 * ObjectsContainer, found by reward Id, scaled up and tweened to fixed anchor positions picked by
 * how many rewards there are, one to five. Claim and close buttons act only while
 * InputController.canInput holds, then disable input briefly and pass through GameUIController's
 * tap handling. Claiming checks internet, asks GameOnController to claim, and leaves via
 * StackManager back navigation.
 */
using System.Collections;
using DG.Tweening;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to show Winners after the Tournament over
/// </summary>
public class RealWorldPrizeWinner : MonoBehaviour
{
    private int CurrentRank;
    [SerializeField]
    AudioClip Congratulation;

    [SerializeField]
    GameObject First;

    [SerializeField]
    GameObject Second;

    [SerializeField]
    GameObject Third;

    [SerializeField]
    GameObject AmazonGift;

    [SerializeField]
    Transform ObjectsContainer;
    
    /// <summary>
    /// First called method in coroutine
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {
        // Rank is read once; later changes on the controller do not affect this screen.
        CurrentRank = GameOnController.instance.GameOnCurrentRank;

        if (GameOnController.instance.isRealWorldPrizesAwarded)
        {
            // The real-world-prize path shows only the gift panel and sound; RewardAnimation is
            // never called.
            AmazonGift.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            if (AudioManager.isSoundEnabled)
            {
                GameUIController.instance.transform.audioSource().PlayOneShot(Congratulation);
            }
        }
        else
        {
            yield return new WaitForSeconds(0.3f);

            if (CurrentRank == 1)
            {
                // Any rank other than 1 or 2, including 0, shows the Third badge.
                First.SetActive(true);
            }
            else if (CurrentRank == 2)
            {
                Second.SetActive(true);
            }
            else
            {
                Third.SetActive(true);
            }

            if (AudioManager.isSoundEnabled)
            {
                GameUIController.instance.transform.audioSource().PlayOneShot(Congratulation);
            }

            yield return new WaitForSeconds(0.2f);

            RewardAnimation();
        }
    }
    /// <summary>
    ///  Play the reward animation in the result screen
    /// </summary>
    void RewardAnimation()
    {
        // Rank 0 shows no reward items at all.
        if (CurrentRank != 0)
        {
            int count = 1;
            // Layouts exist only for one to five rewards; any other count shows nothing.
            if (GameOnController.instance.RewardListData.Count == 5)
            {
                foreach (var rewardItem in GameOnController.instance.RewardListData)
                {
                    // The child is looked up by the string form of the reward Id, so each reward
                    // type needs a child with exactly that name.
                    var item = ObjectsContainer.Find(rewardItem.Id.ToString());
                    item.gameObject.SetActive(true);
                    // Four or five items scale to 0.9 and fewer scale to 1, so wider fans use
                    // slightly smaller icons.
                    item.DOScale(0.9f, 0.4f);
                    
                    // count follows list order, so the first reward lands leftmost, e.g. with five
                    // rewards the third goes to the top centre (0, 141); the true argument snaps
                    // the tweened position to whole numbers.
                    if (count == 1)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-209, 107), 0.4f, true);
                    else if (count == 2)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-111, 177), 0.4f, true);
                    else if (count == 3)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 141), 0.4f, true);
                    else if (count == 4)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(111, 177), 0.4f, true);
                    else if (count == 5)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(194, 107), 0.4f, true);

                    count++;

                    // InfiniteLife shows its value through Textsetter_localize: PowerCount is set,
                    // then CallLocaleChanged refreshes the text; other rewards get the raw value
                    // written directly.
                    if (rewardItem.Id == GameRewardType.InfiniteLife)
                    {
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().PowerCount = rewardItem.Value;
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().CallLocaleChanged();
                    }
                    else
                    {
                        item.Find("icon/text").GetComponent<Text>().text = rewardItem.Value.ToString();
                    }
                }
            }
            else if (GameOnController.instance.RewardListData.Count == 4)
            {
                foreach (var rewardItem in GameOnController.instance.RewardListData)
                {
                    var item = ObjectsContainer.Find(rewardItem.Id.ToString());
                    item.gameObject.SetActive(true);
                    item.DOScale(0.9f, 0.4f);
                    
                    // Four rewards form a symmetric arc: outer pair at x ±196, inner pair at ±65
                    // and higher.
                    if (count == 1)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-196, 138), 0.4f, true);
                    else if (count == 2)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-65, 178), 0.4f, true);
                    else if (count == 3)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(65, 178), 0.4f, true);
                    else if (count == 4)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(196, 138), 0.4f, true);

                    count++;

                    if (rewardItem.Id == GameRewardType.InfiniteLife)
                    {
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().PowerCount = rewardItem.Value;
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().CallLocaleChanged();
                    }
                    else
                    {
                        item.Find("icon/text").GetComponent<Text>().text = rewardItem.Value.ToString();
                    }
                }
            }
            else if (GameOnController.instance.RewardListData.Count == 3)
            {
                foreach (var rewardItem in GameOnController.instance.RewardListData)
                {
                    var item = ObjectsContainer.Find(rewardItem.Id.ToString());
                    item.gameObject.SetActive(true);
                    item.DOScale(1f, 0.4f);

                    // Three rewards: centre one raised to y 169, side ones at x ±146.
                    if (count == 1)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-146, 133), 0.4f, true);
                    else if (count == 2)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 169), 0.4f, true);
                    else if (count == 3)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(146, 133), 0.4f, true);

                    count++;

                    if (rewardItem.Id == GameRewardType.InfiniteLife)
                    {
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().PowerCount = rewardItem.Value;
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().CallLocaleChanged();
                    }
                    else
                    {
                        item.Find("icon/text").GetComponent<Text>().text = rewardItem.Value.ToString();
                    }
                }
            }
            else if (GameOnController.instance.RewardListData.Count == 2)
            {
                foreach (var rewardItem in GameOnController.instance.RewardListData)
                {
                    var item = ObjectsContainer.Find(rewardItem.Id.ToString());
                    item.gameObject.SetActive(true);
                    item.DOScale(1f, 0.4f);

                    // Two rewards sit side by side at x ±100 on the same height.
                    if (count == 1)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-100, 151), 0.4f, true);
                    else if (count == 2)
                        item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(100, 151), 0.4f, true);

                    count++;

                    if (rewardItem.Id == GameRewardType.InfiniteLife)
                    {
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().PowerCount = rewardItem.Value;
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().CallLocaleChanged();
                    }
                    else
                    {
                        item.Find("icon/text").GetComponent<Text>().text = rewardItem.Value.ToString();
                    }
                }
            }
            else if (GameOnController.instance.RewardListData.Count == 1)
            {
                foreach (var rewardItem in GameOnController.instance.RewardListData)
                {
                    var item = ObjectsContainer.Find(rewardItem.Id.ToString());
                    item.gameObject.SetActive(true);
                    item.DOScale(1f, 0.4f);
                    // A single reward is centred at (0, 154), so no position counter is needed.
                    item.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 154), 0.4f, true);

                    if (rewardItem.Id == GameRewardType.InfiniteLife)
                    {
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().PowerCount = rewardItem.Value;
                        item.Find("power_bg/icon/txt-value").GetComponent<Textsetter_localize>().CallLocaleChanged();
                    }
                    else
                    {
                        item.Find("icon/text").GetComponent<Text>().text = rewardItem.Value.ToString();
                    }
                }
            }
        }
    }
    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            // Input is blocked before the tap handling so a second press cannot fire during the
            // close.
            InputController.instance.DisableInputForDelay();

            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);

            OnClose();
        }
    }
    public void OnClaimPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay();

            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2);

            // OnClaim runs half a second after the tap handling starts.
            Invoke("OnClaim", 0.5f);
        }
    }
    /// <summary>
    /// /Used to claim the RealWorld prizes
    /// </summary>
    void OnClaim()
    {
        if (!UserProfile.instance.isInternetAvailable())
        {
            // Without internet the screen stays open, so input is re-enabled at once and an error
            // message shown.
            InputController.instance.EnableInput();
            StackManager.instance.ShowMessage("txt_error", "msg_internet");

        }
        else
        {
            // Cleared before the claim request is sent.
            GameOnController.instance.doShowRewardScreen = false;

            GameOnController.instance.ClaimRewardedGameOnPrizes();

            // The screen closes one second after the claim request whatever its result.
            Invoke("OnClose", 1);
        }
    }
    /// <summary>
    /// /Used to close the screen
    /// </summary>
    void OnClose()
    {
        // Closing is a back navigation on StackManager, so this screen is expected to be on its
        // stack.
        StackManager.instance.OnBackButtonPressed();
    }
}
