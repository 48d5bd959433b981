/*
 * Opens the gift-event result screen by reading the controller's comma-separated GiftEventLevels
 * string and marking each of three gift images. An entry of "0" swaps in the open sprite, turns on
 * its animator, shows the open box and rays, and resizes the image. Any other value shows the
 * closed box. After all three are set, it asks the controller to report that the gift timer is
 * complete. If the string is empty, the screen closes at once. When the screen is disabled, it may
 * open the tournament-closed screen.
 */
using UnityEngine;
using LannoLin.Controllers;
using UnityEngine.UI;

public class LevelGiftEventClose : MonoBehaviour
{
    public Sprite Gift_1_Open;
    public Sprite Gift_2_Open;
    public Sprite Gift_3_Open;

    public Image LevelGift_1;
    public Image LevelGift_2;
    public Image LevelGift_3;
    void OnEnable()
    {
        // With an empty GiftEventLevels string there is nothing to show, so the screen closes
        // right away.
        if (Singleton<LevelGiftEventController>.Instance.GiftEventLevels.Length > 0)
        {
            string[] _LevelNos = Singleton<LevelGiftEventController>.Instance.GiftEventLevels.Split(',');
            if (_LevelNos.Length > 0)
            {
                // Each entry is matched to a gift by its position; for "0,5,12" the first gift is
                // shown open and the second and third closed.
                if (_LevelNos[0] == "0")
                {
                    LevelGift_1.sprite = Gift_1_Open;
                    LevelGift_1.GetComponent<Animator>().enabled = true;
                    LevelGift_1.transform.Find("treasure_box_open").gameObject.SetActive(true);
                    LevelGift_1.transform.Find("Image-rays").gameObject.SetActive(true);
                    LevelGift_1.GetComponent<RectTransform>().sizeDelta = new Vector2(187f, 140f);
                }
                else{
                    LevelGift_1.transform.Find("treasure_box_close").gameObject.SetActive(true);
                }
                if (_LevelNos[1] == "0")
                {
                    LevelGift_2.sprite = Gift_2_Open;
                    LevelGift_2.GetComponent<Animator>().enabled = true;
                    LevelGift_2.transform.Find("treasure_box_open").gameObject.SetActive(true);
                    LevelGift_2.transform.Find("Image-rays").gameObject.SetActive(true);
                    LevelGift_2.GetComponent<RectTransform>().sizeDelta = new Vector2(187f, 140f);
                }
                else{
                    LevelGift_2.transform.Find("treasure_box_close").gameObject.SetActive(true);
                }
                if (_LevelNos[2] == "0")
                {
                    LevelGift_3.sprite = Gift_3_Open;
                    LevelGift_3.GetComponent<Animator>().enabled = true;
                    LevelGift_3.transform.Find("treasure_box_open").gameObject.SetActive(true);
                    LevelGift_3.transform.Find("Image-rays").gameObject.SetActive(true);
                    // The third gift gets a larger size than the first two (202 by 151 instead of
                    // 187 by 140).
                    LevelGift_3.GetComponent<RectTransform>().sizeDelta = new Vector2(202f, 151f);
                }
                else{
                    LevelGift_3.transform.Find("treasure_box_close").gameObject.SetActive(true);
                }
                // This runs only after all three gifts have been marked.
                Singleton<LevelGiftEventController>.Instance.CallOnGiftTimerComplete();
            }
            else
            {
                OnClose();
            }
        }
        else
        {
            OnClose();
        }
    }

    public void OnOkPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1);
            OnClose();
        }
    }

    void OnClose()
    {
        // The screen is closed by going back through the stack manager, with true passed.
        LannoLin.Controllers.StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        // When the tournament asks for its close screen, that screen is opened as this one goes
        // away, and the reward-popup flag is reset first.
        if (TournamentController.instance.doShowCloseScreen)
        {
            TournamentController.instance.isRewardpopupViewed = false;
            StackManager.instance.SpawnUIScreen("TournamentClosedScreen");
        }
    }
}
