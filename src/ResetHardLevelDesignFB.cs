/*
 * On enable, picks the hard or normal main-content sprite by whether the current level is in the
 * profile's hard-level list; it is skipped in creator mode or when no image is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetHardLevelDesignFB : MonoBehaviour {
	public Image MainContent;
	public Sprite NormalLevelMainContent;
	public Sprite HardLevelMainContent;

	void OnEnable()
	{
		if (!GameEditor.withCreator)
		{
			if (MainContent != null)
			{
				bool isHardLevel = false;
				if (UserProfile.instance.HardLevelDataFromList.Contains(UserProfile.CurrentLevel))
				{
					isHardLevel = true;
				}
				if (isHardLevel)
				{
					MainContent.sprite = HardLevelMainContent;
				}
				else
				{
					MainContent.sprite = NormalLevelMainContent;
				}
			}
		}
	}
}
