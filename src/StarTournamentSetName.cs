using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

/* 
    This script is used to set the name for the tournament panel, this will popup when user enters into the tournament screen and his
    user name is not set.
*/

public class StarTournamentSetName : MonoBehaviour
{

    // This inputFeild is used to take the user input
    public InputField MessageText;

    // This is the button For Send and cancel pop ups for tounament
    public Button SendButton;

    // Disable the send button at start
    void Start()
    {
        // The button starts disabled until at least two non-space characters are typed.
        DisableButtonTouch();
    }

    private void EnableButtonTouch()
    {
        SendButton.interactable = true;

        // Full alpha marks the button as active; DisableButtonTouch uses the same colours at 0.6
        // alpha.
        SendButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        SendButton.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f); ;
        SendButton.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(0f, 0.4f, 0.03f, 1.0f);
    }

    private void DisableButtonTouch()
    {
        SendButton.interactable = false;

        SendButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6f);
        SendButton.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f, 0.6f); ;
        SendButton.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(0f, 0.4f, 0.03f, 0.6f);
    }

    public void OnValueChange(string Text)
    {
        // The check reads the field directly rather than the argument; a trimmed name must be
        // longer than one character.
        if (MessageText.text.Trim().Length > 1)
        {
            EnableButtonTouch();
        }
        else
        {
            DisableButtonTouch();
        }
    }

    #region ButtonClicksCallbacks
    public void OnSendPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
            // The saved name is untrimmed, so leading or trailing spaces are kept.
            PlayerPrefs.SetString("GameUserName", MessageText.text);
            Singleton<StarTournamentController>.Instance.UserName = MessageText.text;
            DataBaseManager.instance.UpdateLeaderBoardTournamentSlotUserName(Singleton<StarTournamentController>.Instance.UserName);
            Invoke("OnClose", 0.5f);
        }
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
            Invoke("OnClose", 0.5f);
        }
    }
    #endregion

    #region Default Methods
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
        // Runs on every close, after sending or cancelling, so the start screen flag is cleared
        // and the next tournament popup check runs either way.
        TournamentController.instance.doShowStartScreen = false;
        Singleton<StarTournamentController>.Instance.doShowStartScreen = false;
        EpisodeScreenManager.instance.CheckForTournamentPopup();
    }

    #endregion
}
