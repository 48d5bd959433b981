/*
 * Exercises the screen stack, the input lock and text lookup by booting the game in a headless
 * host and then asserting on what PeekScreen returns and which objects are active. Each test first
 * reaches the main menu through BootToMenu, then pushes screens with SpawnUIScreen or taps, and
 * advances simulated time with Player.Step or Host.RunUntil before it asserts. Passing the same
 * data folder to two boots acts as a restart that keeps saved preferences.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
	/// <summary>Boots a player who has taken today's daily reward, to a main menu that takes taps.</summary>
	static GameObject BootToMenu(string folder = null)
	{
		GameObject menu = Host.Boot(folder);
		// The daily bonus flag is turned off after the boot, so no popup is pushed over the menu.
		// The wait that follows gives input up to 5 seconds to open, so that later taps are not
		// dropped.
		MegaBonusManager.instance.ShowDailyBonus = false;
		Host.RunUntil(() => InputController.canInput, 5f);
		return menu;
	}

	[Fact]
	public void ASpawnedScreenRunsOnTopAndBackShowsTheOneBelow()
	{
		GameObject menu = BootToMenu();

		// Spawning the shop deactivates the menu below it rather than destroying it, and the back
		// step later relies on that.
		GameObject shop = StackManager.instance.SpawnUIScreen("ShopScreen", true, 0.5f);
		Player.Step(1f);
		Assert.Same(shop, StackManager.instance.PeekScreen());
		Assert.True(shop.GetComponent<ShopScreen>().isActiveAndEnabled);
		Assert.False(menu.activeSelf);

		// Back pops the shop and destroys it. A destroyed Unity object compares equal to null only
		// through Unity's overloaded ==, which is why the check below uses == rather than
		// Assert.Null.
		StackManager.instance.OnBackButtonPressed(true);
		Player.Step(1f);
		Assert.Same(menu, StackManager.instance.PeekScreen());
		Assert.True(menu.activeSelf);
		Assert.True(shop == null);
	}

	[Fact]
	public void BackKeepsTheBottomScreenAndAScreenWhoseOwnBackRefuses()
	{
		GameObject menu = BootToMenu();
		// With only the menu on the stack, back changes nothing and the menu stays active.
		StackManager.instance.OnBackButtonPressed();
		Assert.Same(menu, StackManager.instance.PeekScreen());
		Assert.True(menu.activeSelf);

		GameObject map = StackManager.instance.SpawnUIScreen("EpisodeScreen", true, 0.5f);
		Player.Step(1f);
		// While this flag is set, the episode screen refuses back, so the stack stays as it is.
		EpisodeScreen.instance.shouldWaitTillAnimationCompletion = true;
		StackManager.instance.OnBackButtonPressed();
		Assert.Same(map, StackManager.instance.PeekScreen());

		EpisodeScreen.instance.shouldWaitTillAnimationCompletion = false;
		StackManager.instance.OnBackButtonPressed();
		Assert.Same(menu, StackManager.instance.PeekScreen());
		// The map is prespawned: hidden, kept for next time.
		Assert.False(map == null);
		Assert.False(map.activeSelf);
	}

	[Fact]
	public void AButtonRefusesWhileInputIsLockedUntilItIsGivenBack()
	{
		BootToMenu();
		StackManager.instance.SpawnUIScreen("EpisodeScreen", true, 0.5f);
		Host.RunUntil(() => InputController.canInput, 5f);

		// DisableInput clears the static canInput flag. A tap in that state must leave the episode
		// screen on top even after two seconds.
		InputController.instance.DisableInput();
		Host.Tap("EpisodeScreen/btn-play");
		Player.Step(2f);
		Assert.Equal("EpisodeScreen", Host.TopName);
		Assert.False(InputController.canInput);

		// Once input is given back, the same tap goes through and the play button leads to
		// BoostScreen.
		InputController.instance.EnableInput();
		Host.Tap("EpisodeScreen/btn-play");
		Host.RunUntil(() => Host.TopName == "BoostScreen", 5f);
	}

	[Fact]
	public void ATextComesInTheCurrentLanguageAndInAnotherAfterChangeLocale()
	{
		BootToMenu();
		StackManager.instance.SpawnUIScreen("EpisodeScreen", true, 0.5f);
		Player.Step(1f);
		// The Text is fetched once, before the switch. The asserts after ChangeLocale read that
		// same component, which shows that the switch rewrites texts already on screen.
		Text livesTimer = GameObject.Find("EpisodeScreen/Top-Panel/life-button-panel/txt-timer").GetComponent<Text>();
		Assert.Equal("Continue", LocaleManager.instance.GetTextFromID("txtContinue"));
		Assert.Equal("Full", livesTimer.text);

		LocaleManager.instance.ChangeLocale(LocaleManager.instance.locales.Find(locale => locale.languageLocale == "DE"));
		Assert.Equal("Weiter", LocaleManager.instance.GetTextFromID("txtContinue"));
		Assert.Equal("Voll", livesTimer.text);
	}

	[Fact]
	public void ALanguageFallsBackToEnglishAndIsKeptAfterARestart()
	{
		string folder = Host.NewDataFolder();
		BootToMenu(folder);
		LocaleManager.instance.ChangeLocale(LocaleManager.instance.locales.Find(locale => locale.languageLocale == "DE"));
		// Missing in German: the English text; missing everywhere: the id itself.
		Assert.Equal("Special offer", LocaleManager.instance.GetTextFromID("txtOfferTitle"));
		Assert.Equal("no_such_text", LocaleManager.instance.GetTextFromID("no_such_text"));

		// Booting again on the same folder restarts the game, and the chosen locale is read back
		// from saved data.
		BootToMenu(folder);
		Assert.Equal("DE", LocaleManager.instance.currentLocale.languageLocale);
		Assert.Equal("Weiter", LocaleManager.instance.GetTextFromID("txtContinue"));
	}

	[Fact]
	public void AGermanDeviceShowsTheGermanTexts()
	{
		// The system language is set before the scene loads, so the first choice of locale already
		// sees German without any ChangeLocale call.
		Host.OpenMap(beforeScene: () => Application.systemLanguage = SystemLanguage.German);
		Assert.Equal("Voll", GameObject.Find("EpisodeScreen/Top-Panel/life-button-panel/txt-timer").GetComponent<Text>().text);
	}
}
