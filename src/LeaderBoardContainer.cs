/*
 * Fills one leaderboard row from currentUserDetails: the rank text and top-three badge, the rank,
 * frame and score colours, the score background, the avatar sprite, the display name and the
 * score. Colours and sprites come by index from lists on screenObj. Indexes 0 to 2 serve ranks 1
 * to 3, index 3 serves other ranks, and index 4 is used for frames whenever the row belongs to
 * UserProfile.uniqueId. While setAvatarByUser is still 0, the local user's row can get a Button
 * that opens the avatar selection screen. While enabled, the row redraws itself whenever
 * SelectAvatar.OnDataChanged fires.
 */
using System;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardContainer : MonoBehaviour
{
	public LeaderBoardScreen screenObj;
	public Text txt_rank;
	public Text txt_score;
	public Text txt_userName;
	public Image img_frame;
	public Image img_avatar;
	public Image img_scoreBG;
	public Transform img_badge;
	/// <summary>
	/// Holds the row's data; the update methods read uID, rank, score, userName and avatarId from
	/// it, and UpdateUserDetails may write a fallback avatarId back into it.
	/// </summary>
	public LevelScoreDetails currentUserDetails = new LevelScoreDetails ();
	/// <summary>
	/// -1 means no rank has been chosen yet, so UpdateUserDetails falls back to rankToDisplay_anim;
	/// once set, the value stays until a WithRank method overwrites it.
	/// </summary>
	[NonSerialized]
	public int rankToDisplay = -1;

	/// <summary>
	/// Copies the stored rank first so that UpdateUserDetails skips its rankToDisplay_anim
	/// fallback.
	/// </summary>
	public void UpdateUserDetailsWithRank ()
	{
		rankToDisplay = currentUserDetails.rank;
		UpdateUserDetails ();
	}

	/// <summary>
	/// Removes any Button added for avatar editing and unsubscribes, matching the subscription made
	/// in OnEnable so a disabled row is not redrawn.
	/// </summary>
	void OnDisable ()
	{
		if (GetComponent <Button> ()) {
			Destroy (gameObject.GetComponent <Button> ());
		}
        SelectAvatar.OnDataChanged -= OnDataChangedEvent;
    }

    void OnEnable ()
	{
		SelectAvatar.OnDataChanged += OnDataChangedEvent;
	}

	/// <summary>
	/// For the local user's row, the edit icon and the Button are removed before the redraw;
	/// UpdateUserDetails then reads UserProfile.avatarId for that row, so a newly chosen avatar
	/// appears.
	/// </summary>
	void OnDataChangedEvent ()
	{
		if (UserProfile.uniqueId == currentUserDetails.uID) {
			img_frame.transform.Find ("img-edit").gameObject.SetActive (false);
			if (GetComponent <Button> () != null) {
				Destroy (gameObject.GetComponent <Button> ());
			}
		}
		UpdateUserDetails ();
	}


	public void UpdateUserDetailsWithSpecificRank (int rankToSet)
	{
		rankToDisplay = currentUserDetails.rank;
		if (currentUserDetails.uID == UserProfile.uniqueId) {
			GetComponent <Image> ().sprite = screenObj.UserContainerBG;
		}
        txt_rank.text = rankToDisplay + "";
		// Ranks 1 to 3 turn on the matching badge child; e.g. rank 2 for another user gives badge
		// child 1 and colour and frame index 1, while the local user at rank 2 keeps rank colour 1
		// but gets frame, score colour and score background index 4. Each list read is guarded by
		// its Count, so a short list leaves the previous look in place.
		if (rankToDisplay <= 3 && rankToDisplay > 0) {
			img_badge.transform.GetChild (rankToDisplay - 1).gameObject.SetActive (true);
            txt_userName.color = UserProfile.uniqueId == currentUserDetails.uID ? screenObj.currentUserName : screenObj.normalUserName;
            int rankColorIndex = rankToDisplay - 1;
			int frameIndex = UserProfile.uniqueId == currentUserDetails.uID ? 4 : rankToDisplay - 1;
			if (screenObj.lst_rankColor.Count > rankColorIndex) {
				txt_rank.color = screenObj.lst_rankColor [rankColorIndex];
			}
			if (screenObj.lst_userFrame.Count > frameIndex) {
				img_frame.sprite = screenObj.lst_userFrame [frameIndex];
			}
			if (screenObj.lst_scoreColor.Count > frameIndex) {
				txt_score.color = screenObj.lst_scoreColor [frameIndex];
			}
			if (screenObj.lst_scoreBG.Count > frameIndex) {
				img_scoreBG.sprite = screenObj.lst_scoreBG [frameIndex];
			}
		} else {  
			// Every other rank hides all badges and turns off the rank Outline; the rank colour is
			// index 3 for the local user and 4 for anyone else.
			foreach (Transform badge in img_badge) {
				badge.gameObject.SetActive (false);
			}
			if (screenObj.lst_rankColor.Count > 3) {
                int colorIndex = UserProfile.uniqueId == currentUserDetails.uID ? 3 : 4;
                txt_rank.color = screenObj.lst_rankColor [colorIndex];
				txt_rank.GetComponent<Outline>().enabled = false;
			}
			// Caps the best-fit text size at 30 for ranks outside the top three.
			txt_rank.resizeTextMaxSize = 30;
			int frameIndex = UserProfile.uniqueId == currentUserDetails.uID ? 4 : 3;
			if (screenObj.lst_userFrame.Count > frameIndex) {
				img_frame.sprite = screenObj.lst_userFrame [frameIndex];
			}
			if (screenObj.lst_scoreColor.Count > frameIndex) {
				txt_score.color = screenObj.lst_scoreColor [frameIndex];
			}
			if (screenObj.lst_scoreBG.Count > frameIndex) {
				img_scoreBG.sprite = screenObj.lst_scoreBG [frameIndex];
			}
			txt_userName.color = UserProfile.uniqueId == currentUserDetails.uID ? screenObj.currentUserName : screenObj.normalUserName;
		}
		// Uses the row's avatarId when the avatar list contains it; otherwise shows the image for
		// GetUserRandomAvatarId called with an empty string.
		if (UserProfile.instance.AvatarDetails.lst_avatarImages.Find (o => o.avatarId == currentUserDetails.avatarId) != null) {
			img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find (o => o.avatarId == currentUserDetails.avatarId).avatarImage;
		} else {
			img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find (o => o.avatarId == DataBaseManager.instance.GetUserRandomAvatarId (string.Empty)).avatarImage;
		}
		// Only the local user's row, and only while setAvatarByUser is 0, shows the edit icon,
		// becomes a raycast target and gets a Button whose listener opens the avatar popup; every
		// other case hides the icon, destroys the Button and turns raycasts off.
		if (UserProfile.uniqueId == currentUserDetails.uID && PlayerPrefs.GetInt ("setAvatarByUser", 0) == 0) {
			img_frame.transform.Find ("img-edit").gameObject.SetActive (true);
			transform.GetComponent <Image> ().raycastTarget = true;
			if (GetComponent <Button> () == null) {
				gameObject.AddComponent <Button> ();
			}
			if (GetComponent <Button> () != null) {
				transform.GetComponent <Button> ().onClick.AddListener (() => {
					OpenAvatarPopup ();
				});
			}
		} else {
			img_frame.transform.Find ("img-edit").gameObject.SetActive (false);
			if (GetComponent <Button> () != null) {
				Destroy (gameObject.GetComponent <Button> ());
			}
			transform.GetComponent <Image> ().raycastTarget = false;
		}
        // The local user sees their own name from UserProfile, a row named "Guest User" shows
        // UserProfile's short unique id, and any other row shows its stored name.
        if (currentUserDetails.uID == UserProfile.uniqueId)
        {
            txt_userName.text = UserProfile.instance.GetUserName(false);
        }
        else if (!string.IsNullOrEmpty(currentUserDetails.userName) && currentUserDetails.userName == "Guest User")
        {
            txt_userName.text = UserProfile.instance.GetShortUniqueId();
        }
        else
        {
            txt_userName.text = currentUserDetails.userName;
        }
        txt_score.text = currentUserDetails.score + "";
	}

	/// <summary>
	/// Acts only while InputController allows input, then blocks input for 0.5 seconds before
	/// spawning the UserAvatarSelection screen.
	/// </summary>
	public void OpenAvatarPopup ()
	{
		if (InputController.canInput) {
			InputController.instance.DisableInputForDelay (0.5f);
			StackManager.instance.SpawnUIScreen ("UserAvatarSelection", false, 0.7f);
		}
	}

	public void UpdateUserDetails ()
	{
		// A rank set by a WithRank method wins; otherwise rankToDisplay_anim is used and kept for
		// later calls.
		if (rankToDisplay == -1) {
			rankToDisplay = currentUserDetails.rankToDisplay_anim;
		}
		if (currentUserDetails.uID == UserProfile.uniqueId) {
			GetComponent <Image> ().sprite = screenObj.UserContainerBG;
		}
		txt_rank.text = rankToDisplay + "";
		// This branch clears all badges before showing child rankToDisplay - 1; e.g. rank 3 turns
		// on child 2.
		if (rankToDisplay <= 3) {
			foreach (Transform badge in img_badge) {
				badge.gameObject.SetActive (false);
			}
			img_badge.transform.GetChild (rankToDisplay - 1).gameObject.SetActive (true);
			int rankColorIndex = rankToDisplay - 1;
			int frameIndex = UserProfile.uniqueId == currentUserDetails.uID ? 4 : rankToDisplay - 1;
			if (screenObj.lst_rankColor.Count > rankColorIndex) {
				txt_rank.color = screenObj.lst_rankColor [rankColorIndex];
			}
			if (screenObj.lst_userFrame.Count > frameIndex) {
				img_frame.sprite = screenObj.lst_userFrame [frameIndex];
			}
			if (screenObj.lst_scoreColor.Count > frameIndex) {
				txt_score.color = screenObj.lst_scoreColor [frameIndex];
			}
			if (screenObj.lst_scoreBG.Count > frameIndex) {
				img_scoreBG.sprite = screenObj.lst_scoreBG [frameIndex];
			}
			txt_userName.color = UserProfile.uniqueId == currentUserDetails.uID ? screenObj.currentUserName : screenObj.normalUserName;
		} else {  
			foreach (Transform badge in img_badge) {
                badge.gameObject.SetActive(false);
			}
			txt_userName.color = UserProfile.uniqueId == currentUserDetails.uID ? screenObj.currentUserName : screenObj.normalUserName;
			// Here ranks above 3 always use rank colour 3, for the local user as well.
			if (screenObj.lst_rankColor.Count > 3) {
				txt_rank.color = screenObj.lst_rankColor [3];
			}
			txt_rank.resizeTextMaxSize = 30;
			int frameIndex = UserProfile.uniqueId == currentUserDetails.uID ? 4 : 3;
			if (screenObj.lst_userFrame.Count > frameIndex) {
				img_frame.sprite = screenObj.lst_userFrame [frameIndex];
			}
			if (screenObj.lst_scoreColor.Count > frameIndex) {
				txt_score.color = screenObj.lst_scoreColor [frameIndex];
			}
			if (screenObj.lst_scoreBG.Count > frameIndex) {
				img_scoreBG.sprite = screenObj.lst_scoreBG [frameIndex];
			}
		}
		// An avatarId of 0 or below is replaced with a random one keyed by uID and stored in the
		// details, so later redraws reuse it.
		if (currentUserDetails.avatarId <= 0) {
			currentUserDetails.avatarId = DataBaseManager.instance.GetUserRandomAvatarId (currentUserDetails.uID);
		}
		// The local user's row shows UserProfile.avatarId rather than the row's stored id.
		if (UserProfile.uniqueId == currentUserDetails.uID) {
			if (UserProfile.instance.AvatarDetails.lst_avatarImages.Find (o => o.avatarId == UserProfile.avatarId) != null) {
				img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find (o => o.avatarId == UserProfile.avatarId).avatarImage;
			}
		} else {
			if (UserProfile.instance.AvatarDetails.lst_avatarImages.Find (o => o.avatarId == currentUserDetails.avatarId) != null) {
				img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find (o => o.avatarId == currentUserDetails.avatarId).avatarImage;
			} else {
				img_avatar.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find (o => o.avatarId == DataBaseManager.instance.GetUserRandomAvatarId (string.Empty)).avatarImage;
			}
		}
        if (currentUserDetails.uID == UserProfile.uniqueId)
            txt_userName.text = UserProfile.instance.GetUserName(false);
        else if (!string.IsNullOrEmpty(currentUserDetails.userName) && currentUserDetails.userName == "Guest User") {
            txt_userName.text = UserProfile.instance.GetShortUniqueId();
        }
        else
        {
            txt_userName.text = currentUserDetails.userName;
        }
        txt_score.text = currentUserDetails.score + "";
		// Once the user has set an avatar, the edit icon and any Button are removed; this method
		// never adds the Button itself.
		if (PlayerPrefs.GetInt ("setAvatarByUser", 0) > 0) {
			img_frame.transform.Find ("img-edit").gameObject.SetActive (false);
			if (GetComponent <Button> () != null) {
				Destroy (gameObject.GetComponent <Button> ());
			}
		}
	}
}
