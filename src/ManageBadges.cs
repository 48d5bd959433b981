/*
 * Shows the child "replay_icon" while the PlayerPrefs key preferenceName is 0 or unset.
 */
using UnityEngine;

public class ManageBadges : UnityEngine.MonoBehaviour
{
	public string preferenceName;

	private void OnEnable()
	{
		if (transform.Find("replay_icon") != null)
		{
			if (PlayerPrefs.GetInt(preferenceName, 0) == 0)
			{
				transform.Find("replay_icon").gameObject.SetActive(true);
			}
			else
			{
				transform.Find("replay_icon").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// This hides the icon without writing the preference.
	/// </summary>
	public void DisableBadge()
    {
		transform.Find("replay_icon").gameObject.SetActive(false);
	}
}
