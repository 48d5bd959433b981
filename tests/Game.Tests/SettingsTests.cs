/*
 * Checks the sound and music toggles of the in-level settings panel and shows that they survive a
 * restart. A level is started on a fresh data folder and both toggles are switched off. The map is
 * then reopened on the same folder, and the saved values must apply to a new level.
 */
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	const string Panel = "GamePlay/Settings-Panel";

	[Fact]
	public void SoundAndMusicSwitchedFromTheLevelsSettingsStaySwitchedAfterARestart()
	{
		string folder = Host.NewDataFolder();
		Host.OpenMap(dataPath: folder);
		Host.StartLevel1();
		Assert.True(GamePlayUI.instance.gameplayBG.isPlaying);

		// The settings button pauses the level and opens the panel.
		Host.Tap(Panel + "/btn-settings");
		Assert.True(GamePlayUI.instance.isGamePaused);
		// Every panel tap is preceded by a wait for canInput, because opening the panel and each
		// toggle briefly lock input.
		Host.RunUntil(() => InputController.canInput, 1f);
		Host.Tap(Panel + "/Panel-Content/btn-music");
		Assert.False(AudioManager.isMusicEnabled);
		// Turning music off stops the level's background track at once, not only on the next
		// level.
		Assert.False(GamePlayUI.instance.gameplayBG.isPlaying);
		Host.RunUntil(() => InputController.canInput, 1f);
		Host.Tap(Panel + "/Panel-Content/btn-sound");
		Assert.False(AudioManager.isSoundEnabled);
		Assert.True(GameObject.Find(Panel + "/Panel-Content/btn-sound/img-off").activeSelf);
		Host.RunUntil(() => InputController.canInput, 1f);
		Host.Tap(Panel + "/btn-settings");
		Assert.False(GamePlayUI.instance.isGamePaused);
		// The same button closes the panel and resumes the game. GameObject.Find skips inactive
		// objects, so it returns null once the content is hidden or removed.
		Assert.False(GameObject.Find(Panel + "/Panel-Content") != null);

		Host.OpenMap(dataPath: folder);
		Assert.False(AudioManager.isSoundEnabled);
		Assert.False(AudioManager.isMusicEnabled);
		Host.StartLevel1();
		// The loaded music setting applies to a new level, so its track never starts.
		Assert.False(GamePlayUI.instance.gameplayBG.isPlaying);

		// Music back on: the level's track plays again.
		Host.Tap(Panel + "/btn-settings");
		Host.RunUntil(() => InputController.canInput, 1f);
		Host.Tap(Panel + "/Panel-Content/btn-music");
		Assert.True(AudioManager.isMusicEnabled);
		Assert.True(GamePlayUI.instance.gameplayBG.isPlaying);
	}
}
