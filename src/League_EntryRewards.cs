/*
 * Entry-reward pop-up. On enable it records the entry reward as given, tells the current
 * tournament's controller to show its start screen, starts the reward coroutine with a fixed list,
 * and reveals that tournament's button on the episode screen. SetRewards sizes one or two panels
 * of boxes by reward count. It moves each reward's template from PowerContainer into a free box
 * and credits every reward to the user profile. After a gift-box delay it flies the placed rewards
 * in from a start point with a scale overshoot. The coroutine re-enables input at its end, and the
 * buttons close through the stack.
 */
using DG.Tweening;
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class League_EntryRewards : MonoBehaviour
{
    [HideInInspector]
    public LeaderBoardTournaments CurrentTournament;
    public GameObject panel1,panel2;
    public Transform PowerContainer;
    public bool IsEntryRewardPopup;
    public bool IsFinalRewardPopup;
    public Transform Gift_Box, PowerAnimStartPos;
    /// <summary>
    /// The final scale for placed rewards. It stays 1 except in the 4, 6, 7 and 8-or-more layouts,
    /// which use 0.85.
    /// </summary>
    private Vector3 ScaleValue = Vector3.one;
    void OnEnable()
    {
        PlayerPrefs.SetInt("League_startScreen", 1);
        PlayerPrefs.SetInt("League_EntryRewardGiven", 2);
        // Blast uses TournamentController; any other tournament value uses the Star controller.
        if (LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast)
        {
            TournamentController.instance.doShowStartScreen = true;
        }
        else
        {
            Singleton<StarTournamentController>.Instance.doShowStartScreen = true;
        }
        // The list holds one entry, so SetRewards takes the single-box layout.
        StartCoroutine(SetRewards(new List<RewardDetails>{
            new RewardDetails(GameRewardType.hammer, 1, 0),
        }));
        if(LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast)
        {
            EpisodeScreen.instance.btn_tournament.gameObject.SetActive(true);
        }
        else
        {
            EpisodeScreen.instance.btn_startournament.gameObject.SetActive(true);
        }
    }

    System.Collections.IEnumerator SetRewards(List<RewardDetails> Rewards)
    {
        List<Transform> RewardContainer = new List<Transform>();
        // The reward count picks how many boxes stay active: 1, 2 and 3 use panel1 alone; 4 gives
        // 2+2, 5 gives 3+2, 6 gives 3+3, 7 gives 4+3. For 2 and 5, the panel holding two boxes is
        // narrowed to width 440. A count of 0 or 8 and above falls to default: both full panels
        // with zero spacing.
        switch (Rewards.Count)
        {
            case (1):
                panel1.gameObject.SetActive(true);
                DisableObjects(panel1, new List<string> { "box-2", "box-3", "box-4" });
                break;
            case (2):
                panel1.GetComponent<RectTransform>().sizeDelta = new Vector2(440, panel1.GetComponent<RectTransform>().sizeDelta.y);
                panel1.gameObject.SetActive(true);
                DisableObjects(panel1, new List<string> { "box-3", "box-4" });
                break;
            case (3):
                panel1.gameObject.SetActive(true);
                DisableObjects(panel1, new List<string> { "box-4" });
                break;
            case (4):
                panel1.gameObject.SetActive(true);
                panel2.gameObject.SetActive(true);
                DisableObjects(panel1, new List<string> { "box-3", "box-4" });
                DisableObjects(panel2, new List<string> { "box-3", "box-4" });
                ScaleValue = new Vector3(0.85f, 0.85f, 0.85f);
                break;
            case (5):
                panel1.gameObject.SetActive(true);
                panel2.GetComponent<RectTransform>().sizeDelta = new Vector2(440, panel2.GetComponent<RectTransform>().sizeDelta.y);
                panel2.gameObject.SetActive(true);
                DisableObjects(panel1, new List<string> { "box-4" });
                DisableObjects(panel2, new List<string> { "box-3", "box-4" });
                break;
            case (6):
                panel1.gameObject.SetActive(true);
                panel2.gameObject.SetActive(true);
                DisableObjects(panel1, new List<string> { "box-4" });
                DisableObjects(panel2, new List<string> { "box-4" });
                ScaleValue = new Vector3(0.85f, 0.85f, 0.85f);
                break;
            case (7):
                panel1.gameObject.SetActive(true);
                panel2.gameObject.SetActive(true);
                DisableObjects(panel2, new List<string> { "box-4" });
                ScaleValue = new Vector3(0.85f, 0.85f, 0.85f);
                break;
            default:
                panel1.gameObject.SetActive(true);
                panel2.gameObject.SetActive(true);
                panel1.transform.parent.GetComponent<VerticalLayoutGroup>().spacing = 0;
                ScaleValue = new Vector3(0.85f, 0.85f, 0.85f);
                break;
        }
        foreach (RewardDetails Reward in Rewards)
        {
            bool DidFindContainer = false;
            Transform RewardTransform = null;
            // A template is found by a PowerContainer child named after the reward id's enum name.
            // Templates are moved out of PowerContainer below, so a repeated id finds another
            // child with that name or none.
            if (PowerContainer.Find(Reward.Id.ToString()) != null)
            {
                RewardTransform = PowerContainer.Find(Reward.Id.ToString());
                // InfiniteLife badges show localized hour text instead of the raw number: value 1
                // uses "txt_2Hours" and other values use "txt_HoursLife", each with "###" replaced
                // by the value.
                if (Reward.Id != GameRewardType.InfiniteLife)
                {
                    RewardTransform.transform.Find("txt-badge").GetComponent<Text>().text = Reward.Value.ToString();
                }
                else
                {
                    if (Reward.Value == 1)
                    {
                        RewardTransform.transform.Find("txt-badge").GetComponent<Text>().text = LocaleManager.instance.GetFormattedTextFromID("txt_2Hours", new TextFormation("###", Reward.Value.ToString()));
                    }
                    else
                    {
                        RewardTransform.transform.Find("txt-badge").GetComponent<Text>().text = LocaleManager.instance.GetFormattedTextFromID("txt_HoursLife", new TextFormation("###", Reward.Value.ToString()));
                    }
                }
                RewardContainer.Add(RewardTransform);
            }
            // Every reward is credited here, even one with no template and so nothing to show.
            UserProfile.instance.UpdateCollectedRewards(Reward.Id, Reward.Value);

            if (RewardTransform != null)
            {
                // The loop does not stop at a match. The template is reparented into each free
                // active box in turn and stays in the last one, leaving the earlier boxes empty
                // again. Each next reward therefore lands one box further forward.
                foreach (Transform child in panel1.transform)
                {
                    if (child.gameObject.activeSelf && child.childCount == 0)
                    {
                        RewardTransform.SetParent(child);
                        RewardTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                        RewardTransform.transform.localScale = new Vector3(0f, 0f, 1f);
                        RewardTransform.gameObject.SetActive(true);
                        DidFindContainer = true;
                    }
                }
                // panel2 is searched only when panel1 had no free active box.
                if (!DidFindContainer)
                {
                    foreach (Transform child in panel2.transform)
                    {
                        if (child.gameObject.activeSelf && child.childCount == 0)
                        {
                            RewardTransform.SetParent(child);
                            RewardTransform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                            RewardTransform.transform.localScale = new Vector3(0f, 0f, 1f);
                            RewardTransform.gameObject.SetActive(true);
                            DidFindContainer = true;
                        }
                    }
                }
            }
        }
        // Timing: the gift box appears 0.5 s in, and the rewards start flying 2.3 s after that,
        // about 2.8 s from the start.
        yield return new WaitForSeconds(0.5f);
        Gift_Box.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.3f);
        if (RewardContainer != null && RewardContainer.Count > 0)
        {
            // Both panels need a CanvasGroup, or GetComponent returns null and this line throws.
            panel1.GetComponent<CanvasGroup>().alpha = 1f;
            panel2.GetComponent<CanvasGroup>().alpha = 1f;
            foreach (Transform RewardAnim in RewardContainer)
            {
                // Each reward jumps to the start point and moves back to its box over 0.4 s. Its
                // scale grows from zero to ScaleValue+0.2, then drops to ScaleValue-0.1, then
                // settles at ScaleValue. With 0.85 the steps are 1.05, 0.75 and 0.85.
                Vector3 TempPos = RewardAnim.position;
                RewardAnim.position = PowerAnimStartPos.position;
                RewardAnim.DOMove(TempPos, 0.4f).SetEase(Ease.Linear);
                RewardAnim.localScale = Vector3.zero;
                Vector3 BackScaleValue = new Vector3(ScaleValue.x + 0.2f, ScaleValue.y + 0.2f, ScaleValue.z + 0.2f);
                RewardAnim.DOScale(BackScaleValue, 0.4f).SetEase(Ease.InCirc).OnComplete(() =>
                {
                    Vector3 ScaleDown = new Vector3(ScaleValue.x - 0.1f, ScaleValue.y - 0.1f, ScaleValue.z - 0.1f);
                    RewardAnim.DOScale(ScaleDown, 0.1f).SetEase(Ease.OutSine).OnComplete(() =>
                    {
                        // Runs on the second scale step of each reward. The Canvas on panel1's
                        // parent must exist.
                        panel1.transform.parent.GetComponent<Canvas>().overrideSorting = false;
                        RewardAnim.DOScale(ScaleValue, 0.06f).SetEase(Ease.InSine);
                    });
                });
            }
        }
		// Input returns as soon as the tweens are started, not when they finish. It also returns
		// when no reward was placed.
		InputController.instance.EnableInput();
    }

    /// <summary>
    /// Only direct children of the panel are compared by name; deeper objects are not searched.
    /// </summary>
    private void DisableObjects(GameObject parent, List<string> ObjToDeactive)
    {
        foreach (Transform RewardBox in parent.transform)
        {
            if (ObjToDeactive.Contains(RewardBox.name))
            {
                RewardBox.gameObject.SetActive(false);
            }
        }
    }

    public void OnOkButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnCloseButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed();
    }

    private void OnDisable()
    {
        if (EpisodeScreenManager.instance != null)
            EpisodeScreenManager.instance.CheckForTournamentPopup();
    }
}
