/*
 * Intro pop-up for the league. On enable it starts the particle object and the Animator on the
 * image child named "img-" plus the current league name. Start reads a first-launch key; on that
 * first run it marks the key done and treats the pop-up as an intro, which hides the timer and
 * "ends in" text. On disable it then opens the league entry screen.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class League_Intro : MonoBehaviour
{
    public Transform LeagueImageContainer;
    public Transform timerContainer;
    public Transform txt_endsin;
    public bool isIntroPopup;
    bool doCallOtherPopup;
    void OnEnable()
    {
        Transform currentLeague_template = LeagueImageContainer.Find("img-"+Singleton<LeagueManager>.Instance.CurrentLeagueType.ToString());
        // When no child matches the current league, nothing is animated. A match needs a
        // "particle" child and an Animator, or the calls below throw.
        if(currentLeague_template != null)
        {
            currentLeague_template.Find("particle").gameObject.SetActive(true);
            currentLeague_template.GetComponent<Animator>().enabled = true;
        }
    }
// Use this for initialization
    void Start()
    {
        // Start runs after the first OnEnable, so the image setup above does not depend on this
        // flag. Moving the key from 1 to 2 makes the entry-screen follow-up happen once.
        if (PlayerPrefs.GetInt("League_FirstlaunchIntro") == 1)
        {
            PlayerPrefs.SetInt("League_FirstlaunchIntro", 2);
            doCallOtherPopup = true;
            isIntroPopup = true;
        }
        // isIntroPopup can also arrive already set as a public field. Then the timer is hidden,
        // but doCallOtherPopup stays false and no entry screen opens on disable.
        if (isIntroPopup)
        {
            timerContainer.gameObject.SetActive(false);
            txt_endsin.gameObject.SetActive(false);
        }
    }

    public void OnOkButtonPressed(Transform ClickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(ClickedButton, GameUIController.ButtonTypes.Green_button_type_1);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnCloseButtonPressed(Transform ClickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(ClickedButton, GameUIController.ButtonTypes.close_button);
            Invoke("OnClose", 0.5f);
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed();
    }

    private void OnDisable()
    {
        // Both flags must be set, which holds only on the first-launch run decided in Start.
        if (isIntroPopup && doCallOtherPopup)
        {
            Singleton<LeagueManager>.Instance.DisplayEntryScreen();
        }
    }
}
