/*
 * Keeps a UI image and label in step with the user's current picture and name. It subscribes to
 * SelectAvatar.OnDataChanged and to two FacebookManager events while enabled, unsubscribes when
 * disabled, and refreshes at once on enable. The picture is the Facebook photo when the overwrite
 * flag is unset, the user is online and logged in, and their own photo has downloaded. Otherwise
 * the chosen avatar sprite is used.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SetUserImage : MonoBehaviour {
    public Image imgUser;
    public Text txtUserName;
    public bool doWrapName = false;
    /// <summary>
    /// If no Image was assigned in the Inspector, the Image on this same object is used, when there
    /// is one.
    /// </summary>
    void Awake()
    {
        if(imgUser == null && GetComponent<Image>() != null)
        {
            imgUser = GetComponent<Image>();
        }
    }
    private void OnEnable()
    {
        SelectAvatar.OnDataChanged += UserAvatarChanged;
        FacebookManager.OnImageDownloadCompleted += OnImageDownloadCompleted;
        FacebookManager.OnLogoutCompleted += OnLogoutCompleted;
        UserAvatarChanged();
    }

    void OnLogoutCompleted(bool status)
    {
        // Waits one second after logout before refreshing the picture and name.
        Invoke("UserAvatarChanged", 1f);
    }

    void UserAvatarChanged()
    {
        setImage();
        setUserName();
    }

    void setUserName()
    {
        if(txtUserName != null)
        {
            txtUserName.text = UserProfile.instance.GetUserName(false);
            if (doWrapName)
            {
                string name = txtUserName.text;
                // Names of more than seven characters are cut and marked. For example, "Alexander"
                // becomes "Alexand..".
                txtUserName.text = name.Length > 7 ? name.Substring(0, 7) + ".." : name;
            }
        }
    }

    void setImage()
    {
        if (imgUser != null)
        {
            // OverwriteUserImage is set to 1 by SelectAvatar when saving while logged in, and it
            // makes the chosen avatar take priority over the Facebook photo.
            if (PlayerPrefs.GetInt("OverwriteUserImage", 0) == 0)
            {
                if (UserProfile.instance.isInternetAvailable() && FacebookManager.instance.isUserLoggedIn())
                {
                    int dataIndex = FacebookManager.instance.lstPlayingFriendsData.FindIndex(data => data.id == FacebookManager.instance.MeId);
                 
                    // If the user's own entry is not in lstPlayingFriendsData, the sprite is left
                    // as it was.
                    if( dataIndex > -1)
                    {
                        if (FacebookManager.instance.lstPlayingFriendsData[dataIndex].isImageDownloaded)
                        {
                            imgUser.sprite = FacebookManager.instance.lstPlayingFriendsData[dataIndex].sprite;
                        }
                        else
                        {
                            imgUser.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find(o => o.avatarId == UserProfile.avatarId).avatarImage;
                            // An object named MovingObject gets a fixed 35×35 size, keeps the
                            // sprite's aspect ratio and moves to y = -4, with x and z unchanged,
                            // when it shows an avatar sprite.
                            if (transform.name == "MovingObject")
                            {
                                imgUser.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(35, 35);
                                imgUser.preserveAspect = true;
                                imgUser.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(imgUser.transform.GetComponent<RectTransform>().anchoredPosition3D.x, -4f, imgUser.transform.GetComponent<RectTransform>().anchoredPosition3D.z);
                            }
                        }
                    }
                   
                }
                else
                {
                    imgUser.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find(o => o.avatarId == UserProfile.avatarId).avatarImage;
                    if (transform.name == "MovingObject")
                    {
                        imgUser.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(35, 35);
                        imgUser.preserveAspect = true;
                        imgUser.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(imgUser.transform.GetComponent<RectTransform>().anchoredPosition3D.x, -4f, imgUser.transform.GetComponent<RectTransform>().anchoredPosition3D.z);
                    }
                }
            }
            else
            {
                imgUser.sprite = UserProfile.instance.AvatarDetails.lst_avatarImages.Find(o => o.avatarId == UserProfile.avatarId).avatarImage;
                if (transform.name == "MovingObject")
                {
                    imgUser.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(35, 35);
                    imgUser.preserveAspect = true;
                    imgUser.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(imgUser.transform.GetComponent<RectTransform>().anchoredPosition3D.x, -4f, imgUser.transform.GetComponent<RectTransform>().anchoredPosition3D.z);
                }
            }
        }
    }


    void OnImageDownloadCompleted(string uid)
    {
        // Downloads for other users are ignored. Only the user's own photo triggers a refresh.
        if (FacebookManager.instance.MeId == uid)
        {
            setImage();
        }
    }

    /// <summary>
    /// Removes the same three handlers added in OnEnable, so a disabled object gets no more
    /// callbacks.
    /// </summary>
    private void OnDisable()
    {
        SelectAvatar.OnDataChanged -= UserAvatarChanged;
        FacebookManager.OnImageDownloadCompleted -= OnImageDownloadCompleted;
        FacebookManager.OnLogoutCompleted -= OnLogoutCompleted;
    }
}
