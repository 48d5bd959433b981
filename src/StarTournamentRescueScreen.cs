/*
 * Sets up a one-time rescue offer during a star tournament. On enable it clears both the continue
 * flag and the gameplay rescue flag, blocks input for a second, and records the star count of the
 * current level if that level already has a score. Each frame it shows the stars earned in this
 * play, minus those recorded stars, times the tournament score multiplier. Both Close and Continue
 * pop this screen through the stack manager, and OnDisable then checks the flag to decide whether
 * to open the rescue or end it as declined.
 */
using UnityEngine;
using UnityEngine.UI;

using LannoLin.Controllers;
using DG.Tweening;

/*
    Script which is used to get a rescue for the player in star tournament.

    - This script manages all the behaviours to get the rescue. 
    - We can continue to the rescue or we can exit the tournament by pressing the cross button from rescue window.
*/

public class StarTournamentRescueScreen : MonoBehaviour
{
    public Text txtScore;
    /// <summary>
    /// Only Continue sets this. Close leaves it false, so OnDisable reports the rescue as finished
    /// with false.
    /// </summary>
    bool isContinueButtonClicked = false;
    /// <summary>
    /// This is assigned only when the level already has a score. Otherwise it keeps its earlier
    /// value, which is 0 the first time.
    /// </summary>
    int deductStarCount = 0;

    // Use this for initialization
    void OnEnable()
    {
        isContinueButtonClicked = false;
        GamePlayUI.instance.isRescueDone = false;
        InputController.instance.DisableInputForDelay(1f);

        LevelData thislevel = UserProfile.instance.GetLevelData(UserProfile.CurrentLevel);
        if (thislevel != null &&thislevel.LevelScore > 0)
        {
            deductStarCount = thislevel.LevelStar;
        }
    }

    void Update()
    {
        // For example, 5 stars this play, 2 already recorded and a multiplier of 10 display as 30.
        txtScore.text = ((GamePlay.instance.starsInLevel - deductStarCount) * Singleton<StarTournamentController>.Instance.ScoreMultiplier).ToString();
    }


    #region ButtonClicksCallbacks
    public void OnSelectAllButtonPressed(bool state)
    {
        if (InputController.canInput) InputController.instance.DisableInputForDelay(0.5f);

        // Each press flips the stored flag between 0 and 1; a missing key counts as 0.
        if (PlayerPrefs.GetInt("StarTournamentShowRescue", 0) == 0)
        {
            PlayerPrefs.SetInt("StarTournamentShowRescue", 1);
        }
        else
        {
            PlayerPrefs.SetInt("StarTournamentShowRescue", 0);
        }
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            // Close waits half a second, the same length as the input block, before popping.
            // Continue pops at once.
            Invoke("OnClose", 0.5f);
        }
    }
    public void OnContinuePressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            isContinueButtonClicked = true;
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
            OnClose();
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
        if (isContinueButtonClicked)
        {
            GamePlayUI.instance.OpenRescueScreen();

        }
        else
        {
            GamePlayUI.instance.OnGameRescueFinished(false);
        }
    }

    #endregion
}
