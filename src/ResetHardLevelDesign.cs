/*
 * Restyles a level popup each time it is enabled, switching sprites, header position, level-number
 * position and text size between a normal and a hard variant. A level counts as hard when the
 * current level is in the profile's hard-level list. It also counts as hard when a special theme
 * is running outside a special episode and the tournament's hard-level list holds the level. The
 * hard path shows the hard particle after 0.3 seconds, and disabling the object hides that
 * particle again.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class ResetHardLevelDesign : MonoBehaviour
{
	public Image MainContent;
	public Image LevelHeader;
	public Image CloseButton;
	public GameObject txtLevelNumber;
	public GameObject txtHard;
	public GameObject txtHardParticle;
	public GameObject Hardbg;


	public Sprite NormalLevelMainContent;
	public Sprite NormalLevelHeader;
	public Sprite NormalLevelCloseButton;
	public Vector2 NormalLevelHeaderPos;
	public Vector2 NormalLevelNumberPos;

	public Sprite HardLevelMainContent;
	public Sprite HardLevelHeader;
	public Sprite HardLevelCloseButton;
	public Vector2 HardLevelHeaderPos;
	public Vector2 HardLevelNumberPos;


	void OnEnable()
	{
		if (!GameEditor.withCreator)
		{
			// Only the three images are null-checked; txtHard, txtHardParticle and txtLevelNumber
			// are used directly in both branches.
			if (MainContent != null && LevelHeader != null && CloseButton != null)
			{
				// Hard-only elements are hidden first, so a popup reused after a hard level starts
				// from the normal look.
				txtHard.SetActive(false);
				txtHardParticle.SetActive(false);
				if (Hardbg != null)
				{
					Hardbg.SetActive(false);
				}
				bool isHardLevel = false;
				if (UserProfile.instance.HardLevelDataFromList.Contains(UserProfile.CurrentLevel))
				{
					isHardLevel = true;
				}
				if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && EpisodeScreenManager.instance != null &&
					!EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && TournamentManager.Instance.HardLevels.Contains(UserProfile.CurrentLevel))
				{
					isHardLevel = true;
				}
				if (isHardLevel)
				{
					txtHard.SetActive(true);
                    if (Hardbg != null)
                    {
                        Hardbg.SetActive(true);
                    }
					MainContent.sprite = HardLevelMainContent;
					LevelHeader.sprite = HardLevelHeader;
					// SetNativeSize resizes the header to the sprite just assigned, so it must
					// come after the sprite swap.
					LevelHeader.SetNativeSize();
					CloseButton.sprite = HardLevelCloseButton;
					LevelHeader.rectTransform.anchoredPosition = HardLevelHeaderPos;
					// Hard headers get a smaller maximum for best-fit text: 30, against 38 in the
					// normal branch.
					txtLevelNumber.GetComponent<Text>().resizeTextMaxSize = 30;
					txtLevelNumber.GetComponent<RectTransform>().anchoredPosition = HardLevelNumberPos;
					Invoke("EnableHardParticle", 0.3f);

					// Only objects whose name contains "LevelComplete" get the content rescale.
					// Here it is shrunk to 0.9 only during a started tournament in landscape-left;
					// otherwise its scale is left as it was.
					if (transform.name.Contains("LevelComplete"))
					{
						if(TournamentController.instance.isTournamentStarted && OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                        transform.Find("LevelComplete-Content/MainContent").localScale = new Vector3(0.9f, 0.9f, 0.9f);
					}
				}
				else
				{
					MainContent.sprite = NormalLevelMainContent;
					LevelHeader.sprite = NormalLevelHeader;
					LevelHeader.SetNativeSize();
					CloseButton.sprite = NormalLevelCloseButton;
					LevelHeader.rectTransform.anchoredPosition = NormalLevelHeaderPos;
					txtLevelNumber.GetComponent<Text>().resizeTextMaxSize = 38;
					txtLevelNumber.GetComponent<RectTransform>().anchoredPosition = NormalLevelNumberPos;

					if (transform.name.Contains("LevelComplete"))
					{
						// Clears any 0.9 shrink left over from an earlier hard-level showing.
						transform.Find("LevelComplete-Content/MainContent").localScale = Vector3.one;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs through Invoke from OnEnable's hard branch, flagging the hard label's particle
	/// component active before showing the particle object.
	/// </summary>
	void EnableHardParticle() {
		txtHard.GetComponent<episodeParticleHide>().ActiveStatus = true;
		txtHardParticle.SetActive(true);
	}

	void OnDisable() {
		txtHardParticle.SetActive(false);
	}
}
