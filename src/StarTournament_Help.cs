/*
 * Shows a help message chosen by the level's star count and lights up the three stars. Stars up to
 * the earned count are simply shown. The rest are collected, shown and have their tween with id
 * "0" played. Close waits half a second, matching the input block, before popping the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using DG.Tweening;

/* 
    This is the star tournament help script Which is used to manage the help pop up.
*/

public class StarTournament_Help : MonoBehaviour 
{
    // Serialize the variableslt
    [SerializeField] private GameObject StarContent;
    [SerializeField] private Text txtHelp;
    
    // reference for the levelData
    public LevelData thisLevelData;

    // The list of all remaining 
	private List<GameObject> lstRemainingStars = new List<GameObject>();

	// Use this for initialization
	void Start ()
    {
        // Any value other than 3 or 2, including 1 and 0, gets the third message.
        if(thisLevelData.LevelStar == 3)
            txtHelp.text = LocaleManager.instance.GetTextFromID("txt_STR_Tournament_Help1");
        else if(thisLevelData.LevelStar == 2)
            txtHelp.text = LocaleManager.instance.GetTextFromID("txt_STR_Tournament_Help2");
        else
            txtHelp.text = LocaleManager.instance.GetTextFromID("txt_STR_Tournament_Help3");

        // For example, LevelStar 1 shows Star_1 plainly and animates Star_2 and Star_3. Star_1 to
        // Star_3 must all exist under StarContent, since Find returns null for a missing child and
        // the next call then throws.
        for (int i = 1; i <= 3; i++)
        {
            // Activate the earned stars, collect the remaining ones
            if (i <= thisLevelData.LevelStar)
            {
                StarContent.transform.Find("Star_" + i).gameObject.SetActive(true);
            }
            else
            {
                lstRemainingStars.Add(StarContent.transform.Find("Star_" + i).gameObject);
            }
        }

        if (lstRemainingStars.Count > 0)
        {
            foreach (GameObject remainingStar in lstRemainingStars)
            {
                remainingStar.SetActive(true);
                // Each remaining star needs a DOTweenAnimation component, or this call throws.
                remainingStar.GetComponent<DOTweenAnimation>().DOPlayById("0");
            }
        }
    }

    #region ButtonClicksCallbacks
    public void OnCloseButtonClicked(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.Green_button_type_1, true);
            Invoke("OnClose", 0.5f);
        }
    }
    #endregion

    #region Default Methods
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }
    #endregion
}
