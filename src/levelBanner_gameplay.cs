/*
 * Shows the level banner in either a portrait or a landscape container and fills the shown one
 * with the current level number and score. OnEnable colours both containers' txt-Score text, then
 * subscribes to OrientationDetector and calls the handler once for the current orientation. Both
 * portrait orientations choose the portrait container, and any other orientation chooses the
 * landscape one.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.UI;

public class levelBanner_gameplay : MonoBehaviour
{		
	public RectTransform PortraitContainer;
	public RectTransform LandscapeContainer;
	
	private void OnEnable()
	{
		// EpisodeScreenManager.instance is tested before EpisodeData is read, since && stops at
		// the first false test.
		if(UserProfile.ThemeAvailble && EpisodeScreenManager.instance!=null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
		{
			PortraitContainer.Find("txt-Score").GetComponent<Text>().color = new Color(1, 1, 1, 1);
			LandscapeContainer.Find("txt-Score").GetComponent<Text>().color = new Color(1, 1, 1, 1);
		}
		else
		{
			PortraitContainer.Find("txt-Score").GetComponent<Text>().color = new Color(32.0f/255.0f, 84.0f/255.0f, 109.0f/255.0f);
			LandscapeContainer.Find("txt-Score").GetComponent<Text>().color = new Color(32.0f/255.0f, 84.0f/255.0f, 109.0f/255.0f);
		}
		
		OrientationDetector.OnOrientationChanged += OnOrientationChange;
		OnOrientationChange(OrientationDetector.instance.currentOrientation);
	}

	private void OnOrientationChange(ScreenOrientation obj)
	{		
		if(obj==ScreenOrientation.Portrait || obj==ScreenOrientation.PortraitUpsideDown)
		{
			PortraitContainer.gameObject.SetActive(true);
			LandscapeContainer.gameObject.SetActive(false);
			
			// Children are found by name with Transform.Find. Renaming one in the hierarchy makes
			// Find return null, and this line then throws.
			PortraitContainer.Find("txt-level-no").GetComponent<Text>().text = UserProfile.CurrentLevel.ToString();
			
			// With no GamePlay, a zero score or help on screen, the score text keeps its earlier
			// value.
			if(GamePlay.instance!=null && GamePlay.instance.levelScore>0  && !GamePlayUI.instance.isHelpOnScreen)
			{
				if (!GamePlay.instance.ShouldUpdateScore)
				{
					PortraitContainer.Find("txt-Score").GetComponent<Text>().text = "0";
					return;
				}	
				else
				{
					// Invariant grouping prints 1234567 as "1,234,567". The levelScore>0 guard
					// keeps zero out, which this pattern would print as an empty string.
					PortraitContainer.Find ("txt-Score").GetComponent<Text> ().text = GamePlay.instance.levelScore.ToString ("##,#", CultureInfo.InvariantCulture);
				}
			}
		}
		else
		{
			PortraitContainer.gameObject.SetActive(false);
			LandscapeContainer.gameObject.SetActive(true);

			LandscapeContainer.Find("txt-level-no").GetComponent<Text>().text = UserProfile.CurrentLevel.ToString();

			if(GamePlay.instance!=null && GamePlay.instance.levelScore>0  && !GamePlayUI.instance.isHelpOnScreen)
			{
				if (!GamePlay.instance.ShouldUpdateScore)
				{
					LandscapeContainer.Find("txt-Score").GetComponent<Text>().text = "0";
					return;
				}	
				else
				{
					LandscapeContainer.Find ("txt-Score").GetComponent<Text> ().text = GamePlay.instance.levelScore.ToString ("##,#", CultureInfo.InvariantCulture);
				}
			}
		}
	}

	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OnOrientationChange;
	}
}
