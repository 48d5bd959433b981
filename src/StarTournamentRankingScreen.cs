using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using LannoLin.Controllers;
using DG.Tweening;

/* 
    Script that manage the Player and other users. 

    - This scriptis used for  visualization of the data at Tournament Rankings Screen
*/

public class StarTournamentRankingScreen : MonoBehaviour
{
    // Script objects refrences
    public Transform PlayerContainer;
    /// <summary>
    /// Child lookups below go through this transform by path, so the badge-N, img-frame, txt-name
    /// and reward-panel/txt-reward names in the prefab must match.
    /// </summary>
    public Transform PlayerDetails;

    // Script objects refrences
    public Transform UserContainer;
	
    // Images of the schedule's ranks
    public List<Sprite> BadgeImages;
    /// <summary>
    /// Needs at least three entries: index 0 to 2 for the top ranks and the last one for ranks 4 to
    /// 10.
    /// </summary>
    public List<Sprite> GiftBoxImages;
    public GameObject BottomPanel;
    /// <summary>
    /// Shown until the user list arrives; FillData hides it.
    /// </summary>
    public GameObject txtLoading;

    /// <summary>
    /// FillData adds 100 to its height on every call where the player ranks in the top five, so
    /// repeated fills keep growing it.
    /// </summary>
    public RectTransform DragContent;

    /// <summary>
    /// Rows cloned from UserContainer in the last fill; destroyed and cleared at the start of each
    /// fill so rows are not duplicated.
    /// </summary>
    private List<GameObject> lstObjects = new List<GameObject>();

    private void FillData()
    {
        // Stays 0 when the list is null or empty, which later hides the bottom panel and grows the
        // drag content as for a top rank.
        int currentPlayerRank = 0;

        // Disable the loading text script object
        txtLoading.SetActive(false);

        // Go through each objects and subsequently destroy the objects
        foreach (GameObject obj in lstObjects)
            Destroy(obj);

        // Clear the object reference list          
        lstObjects.Clear();

        // Hide the rank badges left active on the reused player rows by an earlier fill
        for (int b = 1; b <= 4; ++b)
        {
            PlayerContainer.Find("badge-" + b).gameObject.SetActive(false);
            PlayerDetails.Find("badge-" + b).gameObject.SetActive(false);
        }

        // Check if the Tournament player detail list is empty or not 
        if (Singleton<StarTournamentController>.Instance.lstTournamentPlayersDetails != null &&
            Singleton<StarTournamentController>.Instance.lstTournamentPlayersDetails.Count > 0)
        {
            // Intialize the local variables
            int  currentItemCounter  = 1, count = 0;

            // Check if the list have one or more one player details.
            if (Singleton<StarTournamentController>.Instance.lstTournamentPlayersDetails.Count > 1)
            {
                // Get the Orderd list based on the score of the users only once
                List<int> filteredList = Singleton<StarTournamentController>.Instance.lstTournamentPlayersDetails.Select(f => f.Score).Distinct().ToList();

                // The loop relies on the list being sorted by descending score: Distinct keeps
                // first-seen order, so filteredList[count] tracks the current score group. Equal
                // scores share a rank and the next score takes its position, e.g. scores 50,50,40
                // give ranks 1,1,3.
                for (int i = 0; i < Singleton<StarTournamentController>.Instance.lstTournamentPlayersDetails.Count; ++i)
                {
                    // Initiliaze the Transform type referenc
                    Transform _item;

                    // Get the data of the player
                    TournamentPlayersDetails tournamentPlayerDetail = Singleton<StarTournamentController>.Instance.lstTournamentPlayersDetails[i];

                    // Compare the score with the current player's work
                    if (filteredList[count] == Singleton<StarTournamentController>.Instance.lstTournamentPlayersDetails[i].Score)
                    {
                        // Update rank
                        currentItemCounter = currentItemCounter;
                    }
                    else
                    {
                        // Increment Count
                        count++;

                        // Update rank
                        currentItemCounter = i + 1;
                    }

                    // Check if the unique id is not from the player
                    if (tournamentPlayerDetail.Unique_Id != UserProfile.uniqueId)
                    {
                        // Get the Transform type coponent from instatiate game object transform componnent
                        _item = Instantiate(UserContainer.gameObject).transform;

                        // Add the transform reference in a list
                        lstObjects.Add(_item.gameObject);

                        // Set the parent 
                        _item.SetParent(UserContainer.parent);

                        // Set the scale of game object position and scale
                        _item.localScale = Vector3.one;

                        // Set the anchored position to zero
                        _item.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    }
                    else
                    {
                        // Intialize the reference object
                        _item = PlayerContainer;

                        /* 
                          - Check the current item counter is less than 4

                            true  -  Activate the badge of the rank and set its text
                            false -  Activate the fourth badge and set its text
                        */

                        if (currentItemCounter < 4)
                        {
                            // Badge objects are named badge-1 to badge-3 for the top ranks; every
                            // rank from 4 up shares badge-4 and shows its number as text.
                            PlayerDetails.Find("badge-" + currentItemCounter).gameObject.SetActive(true);
                            PlayerDetails.Find("badge-" + (currentItemCounter) + "/txt-badge").GetComponent<Text>().text = currentItemCounter.ToString();
                        }
                        else
                        {
                            PlayerDetails.Find("badge-4").gameObject.SetActive(true);
                            PlayerDetails.Find("badge-4/txt-badge").GetComponent<Text>().text = currentItemCounter.ToString();
                        }

                        // Intialize the local variable currentPlayerRank
                        currentPlayerRank = currentItemCounter;

                        /* 
                          - Check the current item counter is less than 4

                            true  -  Get the sprite frome the list of the Gift box and apply it to the gift box
                            false -  Apply the last sprite from the list of the gift box below 11, otherwise hide the frame
                        */

                        if (currentItemCounter < 4)
                        {
                            // GiftBoxImages must hold at least three sprites; ranks 1 to 3 index
                            // it by rank minus one.
                            PlayerDetails.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[currentItemCounter - 1];
                            PlayerDetails.Find("img-frame").GetComponent<Image>().SetNativeSize();
                        }
                        else if (currentItemCounter < 11)
                        {
                            // Ranks 4 to 10 all use the last sprite in GiftBoxImages.
                            PlayerDetails.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                            PlayerDetails.Find("img-frame").GetComponent<Image>().SetNativeSize();
                        }
                        else
                        {
                            // From rank 11 up there is no prize box, so the frame is hidden.
                            PlayerDetails.Find("img-frame").gameObject.SetActive(false);
                        }

						// Set the total score for the player
						PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<StarTournamentController>.Instance.TournamentTotalScore.ToString();
                        
						// Set the current player container as the last child
                        _item.SetAsLastSibling();
                    }

                    // Activate the object
                    _item.gameObject.SetActive(true);

                    /* 
                      - Check the current item counter is less than 4

                        true  -  Get the sprite frome the list of the Gift box and apply it to the gift box
                        false -  Apply the last sprite from the list of the gift box 
                    */

                    if (currentItemCounter < 4)
                    {
                        // This block also runs for the player's own container, repeating the badge
                        // and frame set above.
                        _item.Find("badge-" + currentItemCounter).gameObject.SetActive(true);
                        _item.Find("badge-" + currentItemCounter + "/txt-badge").GetComponent<Text>().text = currentItemCounter.ToString();

                        _item.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[currentItemCounter - 1];
                        _item.Find("img-frame").GetComponent<Image>().SetNativeSize();
                    }
                    else
                    {
                        _item.Find("badge-4").gameObject.SetActive(true);
                        _item.Find("badge-4/txt-badge").GetComponent<Text>().text = currentItemCounter.ToString();

                        if (currentItemCounter < 11)
                        {
                            _item.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                            _item.Find("img-frame").GetComponent<Image>().SetNativeSize();
                        }
                        else
                        {
                            _item.Find("img-frame").gameObject.SetActive(false);
                        }
                    }

                    // Set the user name
                    _item.Find("txt-name").GetComponent<Text>().text = tournamentPlayerDetail.Name;

                    // Set the score of the player
                    _item.Find("reward-panel/txt-reward").GetComponent<Text>().text = tournamentPlayerDetail.Score.ToString();
                }
            }
            else
            {
                // Intialize the local variable 
                Transform _item = PlayerContainer;

                // Check if the user logged in
                if (FacebookManager.instance.isUserLoggedIn())
                {
                    // Match Id with the Facebook Manager Id
                    int index = FacebookManager.instance.lstPlayingFriendsData.FindIndex(f => f.id == FacebookManager.instance.MeId);

                    // Check for the Index
                    if (index > -1)
                    {
                        /* 
                          - Check the Playing Friends Date profile image
                             true  -  Set the Image sprite
                             false -  Add the Facebook Image Updator
                        */
                        if (FacebookManager.instance.lstPlayingFriendsData[index].isImageDownloaded)
                        {
                            // A sprite is used directly only once downloaded; otherwise
                            // FacebookImageUpdator is given the player's id.
                            PlayerDetails.Find("img-frame/user-img").GetComponent<Image>().sprite = FacebookManager.instance.lstPlayingFriendsData[index].sprite;
                        }
                        else
                        {
                            PlayerDetails.Find("img-frame/user-img").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = FacebookManager.instance.MeId;
                        }

                        // Set the Player image companents
                        PlayerDetails.Find("img-frame").GetComponent<Image>().enabled = true;
                        PlayerDetails.Find("img-frame/user-img").gameObject.SetActive(true);
                        PlayerDetails.Find("img-frame/default-img").gameObject.SetActive(false);                       
                    }
                }

                // Set the Player rank and the text nam at the rank tab
                PlayerDetails.Find("txt-name").GetComponent<Text>().text = (currentItemCounter).ToString() + ".";

                // Set the player score
                PlayerDetails.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<StarTournamentController>.Instance.TournamentTotalScore.ToString();
                
                // Set the current player container as the last child
				_item.SetAsLastSibling();
                _item.gameObject.SetActive(true);

                /* 
                  - Check the current item counter is less than 11

                    true  -  Get the sprite frome the list of the Gift box and apply it to the gift box
                    false -  Deactive the Game object
                */

                if (currentItemCounter < 11)
                {
                    /* 
                      - Check the current item counter is less than 4

                        true  -  Active the object, Get the sprite frome the list of the gift box and apply to the frame image
                        false -  Active the object, Get the last sprite frome the list of the gift box and apply to the frame image
                    */

                    if (currentItemCounter < 4)
                    {
                        _item.Find("badge-" + currentItemCounter).gameObject.SetActive(true);
                        _item.Find("badge-" + currentItemCounter + "/txt-badge").GetComponent<Text>().text = currentItemCounter.ToString();

                        _item.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[currentItemCounter - 1];
                        _item.Find("img-frame").GetComponent<Image>().SetNativeSize();
                    }
                    else
                    {
                        _item.Find("badge-4").gameObject.SetActive(true);
                        _item.Find("badge-4/txt-badge").GetComponent<Text>().text = currentItemCounter.ToString();

                        _item.Find("img-frame").GetComponent<Image>().sprite = GiftBoxImages[GiftBoxImages.Count - 1];
                        _item.Find("img-frame").GetComponent<Image>().SetNativeSize();
                    }
                }
                else
                {
                    _item.Find("badge-4").gameObject.SetActive(true);
                    _item.Find("badge-4/txt-badge").GetComponent<Text>().text = currentItemCounter.ToString();

                    _item.Find("img-frame").gameObject.SetActive(false);
                }

                // update local varible
                currentPlayerRank = currentItemCounter;

                // Set the user name and the score
                _item.Find("txt-name").GetComponent<Text>().text = UserProfile.UserName;
                // The score comes from the only list entry, while the header reward text uses the
                // tournament total score.
                _item.Find("reward-panel/txt-reward").GetComponent<Text>().text = Singleton<StarTournamentController>.Instance.lstTournamentPlayersDetails[0].Score.ToString();
            }
        }

        /* 
          - Check the player rank with 6

            true  -  Deactive the bottom Panel and update the overall Drag content size 
            false -  Active the bottom panel
        */

        if (currentPlayerRank < 6)
        {
            // Disable the Bottom panel
            BottomPanel.SetActive(false);

            // With the bottom panel hidden, the list gets 100 extra units of height.
            Vector2 size = DragContent.sizeDelta;
            DragContent.sizeDelta = new Vector2(size.x, size.y + 100);
        }
        else
        {
            // Enable the bottom Panel
            BottomPanel.SetActive(true);
        }
    }

    #region ButtonClicksCallbacks
    public void OnCloseButtonClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            OnClose();
        }
    }
    #endregion

    #region Default Methods
    void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    /// <summary>
    /// Subscribes after requesting the list, so a list event raised synchronously inside
    /// GetUsersList would not reach FillData.
    /// </summary>
    private void OnEnable()
    {
        BottomPanel.SetActive(false);
        InputController.instance.DisableInputForDelay(1);
        Singleton<StarTournamentController>.Instance.GetUsersList();
        StarTournamentController.OnTournamentUserListFetched += TournamentController_OnTournamentUserListFetched;
        StarTournamentController.OnTournamentDataFetched += TournamentController_OnTournamentDataFetched;
    }

    private void TournamentController_OnTournamentDataFetched(bool status)
    {
        if (!status)
        {
            // A failed data fetch closes this screen.
            StackManager.instance.OnBackButtonPressed(true);
        }
    }

    private void TournamentController_OnTournamentUserListFetched()
    {
        FillData();
    }

    /// <summary>
    /// Unsubscribing here stops static events from calling into a disabled or destroyed screen.
    /// </summary>
    private void OnDisable()
    {
        StarTournamentController.OnTournamentUserListFetched -= TournamentController_OnTournamentUserListFetched;
        StarTournamentController.OnTournamentDataFetched -= TournamentController_OnTournamentDataFetched;
    }

    #endregion
}
