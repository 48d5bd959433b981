using System;
using UnityEngine;

/// <summary>
/// How often the invite-friends dialog may come up. Closing the invite screen counts as a cancel
/// and is remembered; isInviteDialog tells whether the dialog is allowed now (off while a store
/// purchase runs, so it does not show over the store).
/// </summary>
public class FrequencyManager : MonoBehaviour
{
	public static FrequencyManager instance;

	public bool isInviteDialog = true;

	const string CancelCountKey = "InviteCancelCount";
	const string CancelTimeKey = "InviteCancelTime";

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void EnableInvite()
	{
		isInviteDialog = true;
	}

	/// <summary>Counts a closed invite screen and remembers when (Unix seconds).</summary>
	public void CancelInvite()
	{
		PlayerPrefs.SetInt(CancelCountKey, PlayerPrefs.GetInt(CancelCountKey, 0) + 1);
		PlayerPrefs.SetString(CancelTimeKey, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
	}
}
