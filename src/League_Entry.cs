/*
 * Entry pop-up for a league tournament. It marks the start screen as shown and, while enabled,
 * copies each timer string pushed by LeagueTimerController into the timer text. Start fills the
 * entry message with the manager's minimum entry score. An English locale uses the formatted
 * message component and a fixed Blast text. Other locales hide that message and its icon, move the
 * content text, and pick a Star or Blast localized text. Closing pops the screen stack, and
 * disabling asks for the tournament pop-up.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class League_Entry : MonoBehaviour
{
    [HideInInspector]
    public LeaderBoardTournaments CurrentTournament;
    public Text txt_timer, txt_message, txt_content;
    void OnEnable()
    {
        PlayerPrefs.SetInt("League_startScreen", 1);
        LeagueTimerController.OnLeagueTimerUpdateEvent += OnTimerChange;
    }
    // Use this for initialization
    void Start()
    {
        // The locale code is compared exactly with "EN". Any other code, including a different
        // case, takes the else branch.
        if(LocaleManager.instance.currentLocale.languageLocale == "EN")
        {
            txt_message.GetComponent<Localetext_Formatted_uGUI>().setText("###", Singleton<LeagueManager>.Instance.MinScoreForEntry.ToString());
            txt_content.GetComponent<Text>().text = LocaleManager.instance.GetTextFromID("title_BlastleagueMsgEN");
        }
        else
        {
            txt_message.transform.gameObject.SetActive(false);
            // The icon is found as a sibling named "img_power" under the message's parent, and it
            // is hidden together with the message.
            txt_message.transform.parent.Find("img_power").gameObject.SetActive(false);
            txt_content.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-5, 45);
            // A tournament value other than Star or Blast leaves the content text as it already
            // was.
            if(LeagueManager.CurrentTournament == LeaderBoardTournaments.Star)
            {
                txt_content.setFormattedTextWithID("title_StarleagueMsg",new TextFormation("###", Singleton<LeagueManager>.Instance.MinScoreForEntry.ToString()));
            } 
            else if(LeagueManager.CurrentTournament == LeaderBoardTournaments.Blast)
            {
                txt_content.setFormattedTextWithID("title_BlastleagueMsg",new TextFormation("###", Singleton<LeagueManager>.Instance.MinScoreForEntry.ToString()));
            }
        }
    }

    private void OnTimerChange(string timer)
    {
        txt_timer.text = timer;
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

    /// <summary>
    /// Unsubscribing here matches the subscription in OnEnable, so a hidden pop-up stops receiving
    /// timer updates.
    /// </summary>
    private void OnDisable()
    {
        LeagueTimerController.OnLeagueTimerUpdateEvent -= OnTimerChange;
        if (EpisodeScreenManager.instance != null)
            EpisodeScreenManager.instance.CheckForTournamentPopup();
    }
}
