/*
 * Drives a tournament screen: on enable it picks between a countdown-to-start layout with an OK
 * button and a time-left layout with a Participate button, and it repeats that choice when the
 * controller raises a tournament event. Start logs analytics for a running tournament, shows the
 * prize labels and blocks input for one second. It then fills the podium from the controller's
 * prize bundles and prize details, retrying each second while data is missing. The button handlers
 * share one pattern: check input, lock it, play the tap, and act after 0.3 seconds so the tap
 * animation can run first.
 */
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameOnBlastTournament : MonoBehaviour
{

    /// <summary>
    /// Played once when a bundle for first place alone has a VENDOR prize, and only if sound is
    /// enabled.
    /// </summary>
    public AudioClip RealWorldGiftSound;

    /// <summary>
    /// Scene references assigned in the Inspector. Stage needs children named Rank1, Rank2 and
    /// Rank3, each with RealWorldPrize and InGamePrize subtrees holding a PrizeTitle Text, because
    /// SetTournamentRewards finds them by path string.
    /// </summary>
    [SerializeField] GameObject btnParticipate;
    [SerializeField] GameObject btnOk;
    [SerializeField] GameObject Stage;
    [SerializeField] GameObject txtStartIn;
    [SerializeField] GameObject txtEndsIn;
    [SerializeField] GameObject txtTimer;
    [SerializeField] GameObject txtInGameMessage;
    [SerializeField] GameObject txtRealPrizeMessage;
    [SerializeField] GameObject btnInfo;

 
    void OnEnable()
    {
        // The layout is set before subscribing, so it matches the current state even if no event
        // ever arrives; OnDisable removes the handler so a hidden screen does not react.
        FadeParticipateButton();
        GameOnController.OnGameOnTournamentAvailable += GameOnController_OnGameOnTournamentAvailable;
    }

    /// <summary>
    /// The upcoming branch shows the start countdown with OK; otherwise the end countdown shows
    /// with Participate and the timer moves 65 units left. The upcoming branch never resets the
    /// timer position, so once moved it stays moved.
    /// </summary>
    void FadeParticipateButton()
    {
        if (Singleton<GameOnController>.Instance.isTournamentUpcoming)
        {
            txtStartIn.SetActive(true);
            txtEndsIn.SetActive(false);
            btnParticipate.SetActive(false);
            btnOk.SetActive(true);
        }
        else
        {
            txtEndsIn.SetActive(true);
            txtStartIn.SetActive(false);
            btnParticipate.SetActive(true);
            btnOk.SetActive(false);
            txtTimer.GetComponent<RectTransform>().anchoredPosition = new Vector3(-65, 0, 0);
        }
    }

    void OnCloseScreenFlow()
    {
        // Treats the user as unnamed when the name is empty, equals the localized "txtYou" text,
        // or equals the short unique id, and queues the avatar selection popup in that case.
        if (UserProfile.instance.GetUserName(false) == LocaleManager.instance.GetTextFromID("txtYou") ||
         UserProfile.instance.GetUserName(false) == UserProfile.instance.GetShortUniqueId() ||
         string.IsNullOrEmpty(UserProfile.instance.GetUserName(false)))


        {
            EpisodeScreenManager.AddDetailsInPopupList(new PopupQueue("UserAvatarSelection", true, PopupPriority.RuntimeCondition, null, null));
        }


    }
    void OnDisable()
    {
        GameOnController.OnGameOnTournamentAvailable -= GameOnController_OnGameOnTournamentAvailable;
    }

    void GameOnController_OnGameOnTournamentAvailable(GameOnController.GameOnTournamentScreen obj)
    {
        // Reacts only to GhostStartedOnBlast, and only while episode data exists and the boost
        // screen is not requested. The null checks keep a missing manager from throwing.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData != null &&
            !EpisodeScreenManager.instance.EpisodeData._callBoostScreen
            && obj == GameOnController.GameOnTournamentScreen.GhostStartedOnBlast)
        {
            FadeParticipateButton();
        }
    }

    IEnumerator Start()
    {

        // Analytics and the start-screen flag are touched only for a tournament that is already
        // running.
        if (!Singleton<GameOnController>.Instance.isTournamentUpcoming)
        {
            FirebaseController.analytics.LogScreenName(ScreenName.ghost_tournament_start.ToString());
            GameOnController.instance.doShowStartScreen = false;
        }


        txtRealPrizeMessage.SetActive(true);
        txtInGameMessage.SetActive(false);
        btnInfo.SetActive(true);

       

        // The input lock lasts as long as the wait below, so no button fires before the podium is
        // filled.
        InputController.instance.DisableInputForDelay(1f);

        yield return new WaitForSeconds(1f);

        SetTournamentRewards();

       
    }

    /// <summary>
    /// Walks every bundle, every prize id in it and every prize detail, and matches each detail to
    /// an id; a match is shown only when the bundle's rankFrom is 3 or less, at Stage child
    /// Rank{rankFrom}. For example, a bundle with rankFrom 2 and a VENDOR prize titled X turns on
    /// Rank2/InGamePrize and sets its title to X. Several matches for one rank write to the same
    /// title, so the last one wins.
    /// </summary>
    private void SetTournamentRewards()
    {
        if (GameOnController.instance.prizeBundles.Count > 0)
        {
            foreach (var bundle in GameOnController.instance.prizeBundles)
            {
                foreach (var prize in bundle.prizeIds)
                {
                    foreach (var details in GameOnController.instance.prizeDetails)
                    {
                        if (details.prizeId.Equals(prize) &&
                           bundle.rankFrom <= 3)
                        {
                            if (details.prizeInfoType.Equals("VENDOR"))
                            {
                                // Only a bundle for rank 1 alone (rankFrom and rankTo both 1) gets
                                // the sound and the RealWorldPrize slot; a range such as 1 to 3
                                // falls to InGamePrize.
                                if (bundle.rankFrom == 1 && bundle.rankTo == 1)
                                {
                                    if (AudioManager.isSoundEnabled)
                                        GameUIController.instance.transform.audioSource().PlayOneShot(RealWorldGiftSound);

                                    Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize").gameObject.SetActive(true);
                                    Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize/PrizeTitle").GetComponent<Text>().text = details.title;

                                }
                                else
                                {
                                    Stage.transform.Find("Rank" + bundle.rankFrom + "/InGamePrize").gameObject.SetActive(true);
                                    Stage.transform.Find("Rank" + bundle.rankFrom + "/InGamePrize/PrizeTitle").GetComponent<Text>().text = details.title;
                                  
                                }
                            }
                            else
                            {
                                Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize").gameObject.SetActive(true);
                                Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize/PrizeTitle").GetComponent<Text>().text = details.title;
                              

                                if(bundle.rankFrom==1)
                                {
                                
                                    
                                    GameObject icon = Stage.transform.Find("Rank" + bundle.rankFrom + "/RealWorldPrize/eco").gameObject;
                                    
                                    // A preloaded sprite takes precedence over a download, and
                                    // only the first entry of the list is used.
                                    if (GameOnController.instance.PrizeSpritesList.Count > 0)
                                    {
                                      
                                        icon.GetComponent<Image>().sprite = GameOnController.instance.PrizeSpritesList[0].PrizeSprite;
                                        icon.GetComponent<Image>().SetNativeSize();
                                    }
                                    else if (details.imageUrl != null)
                                    {
                                        StartCoroutine(getButtonImage(icon, details.imageUrl));
                                    }

                                }



                        }
                        }
                    }
                }
            }
        }
        // Retries after one second while bundles have not arrived, or while a real-world prize
        // still has no sprites. Each retry runs the whole pass again, so the same slots are set
        // again rather than added to.
        if (GameOnController.instance.prizeBundles.Count == 0)
        {
            Invoke("SetTournamentRewards", 1.0f);
        }
        if (GameOnController.instance.PrizeSpritesList.Count == 0 && GameOnController.instance.isRealWorldPrize)
        {
            Invoke("SetTournamentRewards", 1.0f);
        }
    }

    /// <summary>
    /// Downloads the image at imageUrl and puts it on b's Image as a sprite that covers the whole
    /// texture, with its pivot at the bottom-left corner. It then resizes the Image to the texture
    /// size; the using block disposes the request afterwards.
    /// </summary>
    IEnumerator getButtonImage(GameObject b, string imageUrl)
    {

        using (WWW www = new WWW(imageUrl))
        {
            yield return www;

            b.GetComponent<Image>().sprite =
            Sprite.Create(www.texture,
          new Rect(0, 0, www.texture.width, www.texture.height),
          new Vector2(0, 0));
            b.GetComponent<Image>().SetNativeSize();
        }
    }

    public void OnClosePressed(Transform clickedButton)
    {
        // Each button handler acts only while input is allowed and then locks input for 0.5
        // seconds, which also stops a double tap from running the action twice.
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);

            Invoke("OnClose", 0.3f);
        }
    }

    public void OnInfoPressed(Transform clickedButton)
    {
        if (InputController.canInput)
        {

            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);

            Invoke("OnInfo", 0.3f);
        }
    }
    void OnInfo()
    {
        StackManager.instance.SpawnUIScreen("GameOnInfoScreen", false);
    }
    public void OnParticipateButtonClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);
            // The avatar popup is queued before entering the tournament and before the screen
            // closes.
            OnCloseScreenFlow();
            GameOnController.instance.EnterInTournament();

            Invoke("OnClose", 0.3f);
        }
    }

    public void OnOkButtonClick(Transform clickedButton)
    {
        if (InputController.canInput)
        {

            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(clickedButton, GameUIController.ButtonTypes.close_button, true);

            Invoke("OnClose", 0.3f);
        }
    }

    void OnClose()
    {
        // Closes this screen by popping the screen stack as a back press.
        StackManager.instance.OnBackButtonPressed(true);
    }
}
