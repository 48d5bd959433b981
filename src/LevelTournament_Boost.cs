/*
 * Shows boosters 7 to 10 as locked, picked, owned or buyable, and lets the player toggle the owned
 * ones before a tournament level. GetPowerData rebuilds powerDetails from PlayerPrefs and
 * UserProfile while keeping each booster's earlier pick, and SetPowerData redraws one slot from
 * that list. Starting takes a life, spends one of each picked booster and hands the picked list to
 * the new GamePlay screen.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pre-level screen of the level tournaments (LevelTournament_5_Boost / _10_Boost): the
/// boosters 7 to 10 to pick (unlocked as on the normal pre-level screen), then the level starts
/// with the picked ones.
/// </summary>
public class LevelTournament_Boost : MonoBehaviour, INavigationController
{
	public Transform powerContainer;
	public List<PowerDetails> powerDetails = new List<PowerDetails>();
	/// <summary>
	/// Indexed by power id minus 7: booster 7 costs 10, 8 costs 8, 9 costs 15 and 10 costs 10.
	/// </summary>
	List<int> powerCostValues = new List<int>() { 10, 8, 15, 10 };

	void OnEnable()
	{
		GetPowerData();
	}

	public bool OnBackButton()
	{
		return true;
	}

	/// <summary>Reads the counts and unlock states of boosters 7 to 10 and redraws them.</summary>
	public void GetPowerData()
	{
		// The old list is copied before Clear so that picks survive a refresh, such as returning
		// from the shop.
		List<PowerDetails> previous = new List<PowerDetails>(powerDetails);
		powerDetails.Clear();
		for (int i = 7; i <= 10; i++)
		{
			// A Power_<i>_Status of 0, or none stored, means locked; any other value unlocks the
			// booster.
			bool isLocked = PlayerPrefs.GetInt("Power_" + i + "_Status", 0) == 0;
			PowerDetails old = previous.Find(o => o.power_id == i);
			PowerDetails details = new PowerDetails(i, UserProfile.instance.GetPowerCount(i), isLocked, powerCostValues[i - 7], old != null && old.isUsed);
			powerDetails.Add(details);
			SetPowerData(i);
		}
	}

	public void SetPowerData(int powerNumber)
	{
		if (powerContainer == null)
			return;
		// Expects children named "power-7" to "power-10". A missing child makes Find return null
		// and the next lines throw. Exactly one state shows: locked, picked (checkmark), owned
		// (count button) or none left (add button).
		Transform power = powerContainer.Find("power-" + powerNumber);
		PowerDetails details = powerDetails.Find(o => o.power_id == powerNumber);
		if (details == null)
			return;
		power.Find("img-locked").gameObject.SetActive(details.isLocked);
		power.Find("checkmark").gameObject.SetActive(!details.isLocked && details.isUsed);
		power.Find("count-button").gameObject.SetActive(!details.isLocked && !details.isUsed && details.power_count > 0);
		power.Find("add-button").gameObject.SetActive(!details.isLocked && !details.isUsed && details.power_count <= 0);
		power.Find("count-button/txt-count").GetComponent<Text>().text = details.power_count.ToString();
	}

	/// <summary>Picks or unpicks an owned booster; without one the shop opens.</summary>
	public void OnPowerClick(int powerNumber)
	{
		if (!InputController.canInput)
			return;
		PowerDetails details = powerDetails.Find(o => o.power_id == powerNumber);
		if (details == null || details.isLocked)
			return;
		InputController.instance.DisableInputForDelay(0.3f);
		GameUIController.instance.PlayButtonTapSound(GameUIController.ButtonTypes.None);
		// Testing isUsed first lets a picked booster be unpicked even after its count has dropped
		// to 0.
		if (details.isUsed || details.power_count > 0)
		{
			details.isUsed = !details.isUsed;
			SetPowerData(powerNumber);
		}
		else
		{
			StackManager.instance.OpenShopScreen("powerPurchase" + powerNumber);
		}
	}

	public void OnPlayButtonPressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.green_button_type_2, true);
		StartGameWithDelay();
	}

	public void OnCloseButtonPressed(Transform clickedButton)
	{
		if (!InputController.canInput)
			return;
		InputController.instance.DisableInputForDelay(0.5f);
		GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
		// The close runs by name after the button's click delay, while input stays disabled for
		// 0.5 seconds.
		Invoke("OnClose", GameUIController.instance.OnButtonClickMethodInvokeDelay);
	}

	void OnClose()
	{
		StackManager.instance.OnBackButtonPressed(true);
	}

	public void StartGameWithDelay()
	{
		InputController.instance.DisableInput();
		StartCoroutine(StartGame());
	}

	IEnumerator StartGame()
	{
		LifeController.instance.ReduceLife(1);
		yield return new WaitForSeconds(0.4f);
		List<PowerDetails> picked = powerDetails.FindAll(o => o.isUsed);
		foreach (PowerDetails details in picked)
			UserProfile.instance.SetPowerCount(details.power_id, Mathf.Max(0, details.power_count - 1), false);
		StackManager.instance.SpawnUIScreen("GamePlay", true, 1.5f);
		GameObject gamePlayScreen = GamePlayUI.instance.GamePlayRootPanel;
		// On an active object, AddComponent runs GameProcess's Awake before AddRange, so only code
		// that runs later sees the picked boosters.
		gamePlayScreen.AddComponent<GameProcess>();
		gamePlayScreen.GetComponent<GameProcess>().powerDetails.AddRange(picked);
		gamePlayScreen.AddComponent<GamePlay>();
		gamePlayScreen.AddComponent<LevelReader>();
		gamePlayScreen.AddComponent<MatchIndicator>();
		StackManager.instance.DisableEpisodeScreen();
		gameObject.OnWindowDepawned();
	}
}
