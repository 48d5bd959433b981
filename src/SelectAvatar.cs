/*
 * Runs the avatar and name editor screen. Each time the screen is enabled it clones a template
 * frame for every avatar in the shared list, marks the current one with a badge and wires each
 * button to select its avatar. A click moves the badge and the preview, and oldSelectedAvatarId
 * keeps the pending choice. Save copies that choice and any edited name into the user profile,
 * stores flags, updates the database, raises OnDataChanged for listeners such as SetUserImage and
 * then goes back. Close and Save each lock input for half a second and run their action after 0.2
 * seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using I2.Loc;


public class SelectAvatar : MonoBehaviour 
{
	/// <summary>
	/// The name as shown at Start. Save writes the field only if it differs from this.
	/// </summary>
	string NameBefore = string.Empty;

	public UserAvatar useravtarData;
	public Transform frameContainer, ScrollContent, ScrollRect;
	public InputField nameField;
	/// <summary>
	/// CurrentSelectedAvatarId is only the clicked ID while AssingnAvatar runs and is 0 otherwise.
	/// oldSelectedAvatarId holds the avatar picked on this screen, which is not committed until
	/// Save.
	/// </summary>
	public int CurrentSelectedAvatarId = 0, oldSelectedAvatarId;
	public static event Action OnDataChanged;
	public Image selectedAvatarSprite;
	Vector2 DownPosition;
	bool hasSwiped;


	#region MonoBehaviour functions
	void OnEnable()
	{
		InitiateFrames();
	}

	// Use this for initialization
	void Start () 
	{
		oldSelectedAvatarId = UserProfile.avatarId;
		// The stored avatar ID must be in lst_avatarImages, because Find returns null otherwise
		// and reading avatarImage would throw.
		selectedAvatarSprite.sprite = useravtarData.lst_avatarImages.Find(o => o.avatarId == UserProfile.avatarId).avatarImage;
		string str = UserProfile.instance.GetUserNameAvatar();
		nameField.text = str;
		NameBefore = nameField.text;
	}
    #endregion

    #region private functions
    /// <summary>
    /// Runs on every OnEnable, so each enable adds another full set of frames under ScrollContent.
    /// </summary>
    void InitiateFrames()
	{
		List<AvatarImages> temp = useravtarData.lst_avatarImages;
		
		foreach (AvatarImages data in temp)
		{
			GameObject go = GameObject.Instantiate(frameContainer.gameObject) as GameObject;
					go.transform.SetParent(ScrollContent);
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
					go.GetComponent<Image>().sprite = data.avatarImage;
					// Frames are named "avatar_" plus the ID so AssingnAvatar can find them again
					// with ScrollContent.Find.
					go.name = "avatar_" + data.avatarId;
					go.SetActive(true);
			if(data.avatarId == UserProfile.avatarId)
			{
				go.transform.Find("badge").gameObject.SetActive(true);
			}

			// The foreach variable is fresh on each pass, so each button's lambda keeps its own
			// avatar ID.
			go.GetComponent<Button>().onClick.AddListener(() => { OnAvatarButtonClicked(data.avatarId); });
		}
	}
               
	public void OnCloseButtonPressed(Button clickedButton)
    {
        if(InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
            Invoke("onclose", 0.2f);
        }
    }

    void onclose()
    {
        StackManager.instance.OnBackButtonPressed(true);      
    }

    public void OnSaveButtonPressed(Button clickedButton)
    {
        if(InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.None, true);
            Invoke("SaveDetails", 0.2f);
        }
    }

    void SaveDetails()
	{
		bool imageAvailable = false;
		bool nameAvailable = false;
		// Writes the pending avatar when it changed, and also whenever the user is online and
		// logged in to Facebook, in which case OverwriteUserImage is set as well.
		if ((UserProfile.avatarId != oldSelectedAvatarId)  || (UserProfile.instance.isInternetAvailable() && FacebookManager.instance.isUserLoggedIn()) )
		{
			imageAvailable = true;
			UserProfile.avatarId = oldSelectedAvatarId;
			if(UserProfile.instance.isInternetAvailable() && FacebookManager.instance.isUserLoggedIn())
			{
			    PlayerPrefs.SetInt("OverwriteUserImage", 1);
			}
			PlayerPrefs.SetInt ("AvatarID", UserProfile.avatarId);
		}

		// A name that is empty or only whitespace is ignored, as is one that was not changed.
		if(NameBefore != nameField.text && !string.IsNullOrEmpty(nameField.text.Trim()))
		{
			nameAvailable = true;
            if (UserProfile.instance.isInternetAvailable() && FacebookManager.instance.isUserLoggedIn())
            {
                PlayerPrefs.SetInt("OverwriteUserName", 1);
            }
            UserProfile.UserName = nameField.text;
            UserProfile.instance.SetUserName (UserProfile.UserName);
		}
        
		if(imageAvailable || nameAvailable)
		{
			PlayerPrefs.SetInt("setAvatarByUser", 1);
			// Sends the avatar ID even when only the name changed.
			DataBaseManager.instance.SetPlayersAvatarId(UserProfile.uniqueId,UserProfile.avatarId);
		}

        

        if (OnDataChanged != null)
        {
            OnDataChanged();
        }

        StackManager.instance.OnBackButtonPressed(true);
	}
    
    /// <summary>
    /// Shows the badge and preview for the clicked ID and hides the badge of the previous pending
    /// choice. That previous choice starts as the stored avatar from Start. If the clicked ID is
    /// not in the list, only the old badge is cleared.
    /// </summary>
    void AssingnAvatar()
	{
		Transform badge, currentlySelected;

		currentlySelected = ScrollContent.Find("avatar_" +  CurrentSelectedAvatarId);

        AvatarImages data = useravtarData.lst_avatarImages.Find(o => o.avatarId == CurrentSelectedAvatarId);

        

        if (data != null)
        {
			currentlySelected.GetComponent<Image>().sprite = data.avatarImage;
            badge = currentlySelected.transform.Find("badge");
            badge.gameObject.SetActive(true);
			selectedAvatarSprite.sprite = data.avatarImage;
        }

        if(oldSelectedAvatarId != CurrentSelectedAvatarId)
        {
            badge = ScrollContent.Find("avatar_" + oldSelectedAvatarId).transform.Find("badge");
            badge.gameObject.SetActive(false);
        }

        oldSelectedAvatarId = CurrentSelectedAvatarId;
		CurrentSelectedAvatarId = 0;
	}
    #endregion

    #region public functions
    void OnAvatarButtonClicked(int Id)
	{
        if(InputController.canInput)
        {
            CurrentSelectedAvatarId = Id;
            GameUIController.instance.PlayButtonTapSound(GameUIController.ButtonTypes.None);
            AssingnAvatar();
        }
	}

	public void ClearName()
	{
		nameField.text = string.Empty;
	}

	/// <summary>
	/// Any text longer than 15 characters is cut to 16. For example, 17 characters become the first
	/// 16, and 16 characters stay as they are.
	/// </summary>
	public void OnValueChange(string s)
	{
		if(nameField.text.Length > 15)
		{
			nameField.text = nameField.text.Substring(0,16);
		}
    }
    #endregion
}
