/*
 * Marks the player's league among the child containers each time the object is enabled. The child
 * named "Container-" plus the current league name gets the highlight sprite and a dark text
 * colour. Other children whose name suffix is a defined LeagueType with a lower value get their
 * check mark switched on. The container's position is then shifted by orientation and league
 * value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LannoLin.Controllers;

public class League_Conainer : MonoBehaviour
{
    public Sprite current_league;
    public Transform LeagueContainer;
    void OnEnable()
    {
        SetLeagueStatus();
    }

    private void SetLeagueStatus()
    {
        int Status = (int)Singleton<LeagueManager>.Instance.CurrentLeagueType;
        foreach (Transform child in LeagueContainer)
        {
            // Matching uses the enum member name, so child names must spell LeagueType names
            // exactly after "Container-".
            if (child.name == "Container-" + Singleton<LeagueManager>.Instance.CurrentLeagueType.ToString())
            {
                child.transform.GetComponent<Image>().sprite = current_league;
                child.transform.Find("txt-League").GetComponent<Text>().color = new Color32(6, 92, 69, 255);
            }
            else
            {
                // The suffix after the first "-" is treated as a LeagueType name; for example,
                // "Container-Gold" gives "Gold". A name with no "-" has no Type[1] and throws
                // IndexOutOfRangeException.
                string[] Type = child.name.Split(new string[] { "-" }, StringSplitOptions.None);
                if (Enum.IsDefined(typeof(LeagueType), Type[1]))
                {
                    LeagueType myType = (LeagueType)Enum.Parse(typeof(LeagueType), Type[1]);
                    int value = (int)myType;
                    if (value < Status)
                    {
                        child.Find("img-checkMark").gameObject.SetActive(true);
                    }
                }
            }
        }
        // In landscape with a league above 2, the container moves to y 500. In any other
        // orientation with league 5, it moves to x -80. In every other case its position is left
        // as it was.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape)
        {
           if (Status > 2)
            {
                LeagueContainer.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 500);
            }
        }
        else if(Status == 5)
        {
            LeagueContainer.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, 0);
        }
    }

    public void OnInfoButtonClicked(Transform clickedButton)
    {
        InputController.instance.DisableInputForDelay(0.5f);
        GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button);
        Invoke("OpenLeagueScreen", 0.5f);
    }

    private void OpenLeagueScreen()
    {
     
    }
}
