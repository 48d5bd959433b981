using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The tutorial of level 3: five candies in an L or a T shape make a wrapped candy. One card tells
/// it; its OK ends the tutorial and gives the board to the player.
/// </summary>
public class HelpMatchLT : HelpCardTutorial {

	void Start () {
		OpenTutorial("HelpMatchLT", "txtMatchLTTitle");
		ShowCard("txtMatchLTHelp1");
		GamePlay.instance.helpMatchLTStage = 2;
	}

	public void finishThisHelp()
	{
		ClearCards();
		FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel.ToString(), "Tutorial_Status", "Completed", FlurryController.AnalyticsPlatforms.Flurry);
		GamePlay.instance.helpMatchLTStage = 0;
		InputController.instance.EnableInput();
		MatchIndicator.instance.StartHint();
		Destroy(helpRoot);
		Destroy(this);
	}
}
