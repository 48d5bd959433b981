/*
 * Briefly shows a loading screen when the main scene starts.
 */
using UnityEngine;

public class MainSceneLoadingBar : UnityEngine.MonoBehaviour
{
	private void Start()
	{
		// Content is picked only when no theme is available and the theme lacks "Summer", or when
		// a theme is available and contains "Easter".
		if((!UserProfile.ThemeAvailble && !UserProfile.CurrentTheme.Contains("Summer"))
			|| (UserProfile.ThemeAvailble && UserProfile.CurrentTheme.Contains("Easter")))
        {
			// A stored index, defaulting to 1, selects which Loading-Content child to show.
			int _icecreamIndex = PlayerPrefs.GetInt("LoadingIcecream ", 1);
			if (transform.GetChild(0).Find("LoadingScreen-Content/Loading-Content-" + _icecreamIndex) != null)
			{
				transform.GetChild(0).Find("LoadingScreen-Content/Loading-Content-" + _icecreamIndex).gameObject.SetActive(true);
			}
		}

		// The first child is hidden at 0.5 s, before the whole object is destroyed at 0.7 s.
		Destroy(gameObject, 0.7f);

		Invoke("DisableObject",0.5f);
	}

	private void DisableObject()
    {
		if (this.transform.childCount > 0)
		{
			this.transform.GetChild(0).gameObject.SetActive(false);
		}
	}
}
