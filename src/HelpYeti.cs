using UnityEngine;
using System.Collections;
using LannoLin.Controllers;

/// <summary>
/// The yeti tutorial (level 501), in two cards. The first introduces the yeti and its objective;
/// after OK the player makes a move (stage 5). GamePlay then moves the stage to 6 and starts
/// Start4, whose card tells how the yeti attacks and how it is beaten; its OK ends the tutorial.
/// </summary>
public class HelpYeti : HelpCardTutorial {

	protected override string OkStep { get { return GamePlay.instance.helpYetiStage < 5 ? "finish1" : "finishThisHelp"; } }

	void Start () {
		OpenTutorial("HelpYeti", "txtYetiName");
		// The boss objective grows and shrinks while the first card is up.
		iTween.ScaleTo(GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject,
			iTween.Hash("x", 1.3f, "y", 1.3f, "time", 1f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));

		ShowCard("txtYetiHelp1");
		GamePlay.instance.helpYetiStage = 2;
	}

	/// <summary>
	/// The card shown after the player's first move.
	/// </summary>
	public IEnumerator Start4()
	{
		while (!InputController.canInput) yield return null;
		InputController.instance.DisableInput();
		yield return new WaitForSeconds(0.1f);
		InputController.instance.EnableInput();

		GamePlayUI.instance.transform.Find("Background/HelpBlackBgGP").gameObject.SetActive(true);
		ShowCard("txtYetiHelp2");
	}

	/// <summary>
	/// Closes the first card and hands the board to the player; the next move brings Start4.
	/// </summary>
	void finish1()
	{
		ClearCards();
		iTween.Stop(GamePlayUI.instance.TopPanel.transform.Find("bossObj").gameObject);
		GamePlayUI.instance.MoleObjectiveAnimcall();
		GamePlay.instance.helpYetiStage = 5;
		InputController.instance.EnableInput();
		MatchIndicator.instance.StartHint();
	}

	public void finishThisHelp()
	{
		ClearCards();
		FlurryController.instance.LogFlurryEvent("DOT_Tutorial_Level_" + UserProfile.CurrentLevel.ToString(), "Tutorial_Status", "Completed", FlurryController.AnalyticsPlatforms.Flurry);
		GamePlay.instance.helpYetiStage = 0;
		Destroy(helpRoot);
		Destroy(this);
	}
}
