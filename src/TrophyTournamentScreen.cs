/*
 * Shows the player's trophy tournament progress as a vertical green bar with bronze, silver and
 * gold milestones, plus the power rewards listed for each trophy. OnEnable reads the new status
 * from TrophyTournamentManager, snaps the bar to the previously stored count and fills in the
 * reward columns. Start then compares the two values and either animates the bar upward or drains
 * it to empty. Reaching status 1, 3 or 5 plays that trophy's animation and spawns the
 * Trophy_Reward screen, which reads the stored count this screen has just updated. A one-time loss
 * state skips all bar work.
 */
using LannoLin.Controllers;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class TrophyTournamentScreen : MonoBehaviour
{
    public Transform greenBar;

    public Transform Bronge_Trophy;
    public Transform Silver_Trophy;
    public Transform Gold_Trophy;

    public Transform PowerContent;

    public Transform BarFillParticle;
    public Transform BarEmptyParticle;

    public Transform Bronge;
    public Transform Silver;
    public Transform Gold;

    public Text MainButton;

    /// <summary>
    /// New progress step from the manager. It is only assigned above the minimum level, so
    /// otherwise it keeps its previous value, which is 0 on first enable.
    /// </summary>
    int status;

    [Header("Trophy Rush Sound")]
    public AudioClip TR_Barfill;
    public AudioClip TR_BarEmpty;
    public AudioClip TR_TrophyCollect;

    /// <summary>
    /// True only on the enable that finds TrophyLoassPopup stored as 0. The bar setup in OnEnable
    /// and the animation in Start are both skipped then.
    /// </summary>
    bool isLossScreen = false;

    public AudioClip StartSound;

    private void OnEnable()
    {
        if (AudioManager.isSoundEnabled)
        {
            if (GetComponent<AudioSource>() != null && StartSound != null)
            { 
                transform.audio_playOneShot (StartSound);
            }
        }

        // The key is flipped to 1 straight away, so each stored 0 produces the loss state once.
        if (PlayerPrefs.HasKey("TrophyLoassPopup"))
        {
            if (PlayerPrefs.GetInt("TrophyLoassPopup", 0) == 0)
            {
                isLossScreen = true;
                PlayerPrefs.SetInt("TrophyLoassPopup", 1);
                
            }
        }

        if (!PlayerPrefs.HasKey("TrophyTournamentPopup") || PlayerPrefs.GetInt("TrophyTournamentPopup", 0) == 0)
        {
            PlayerPrefs.SetInt("TrophyTournamentPopup", 1);
        }

        // The label depends on whether the screen was opened from the episode screen's trophy
        // button. OnOKButtonPressed uses the same check to move on to the boost screen.
        if (EpisodeScreen.instance.isTrophyBtnPressed && EpisodeScreenManager.instance != null)
        {
            MainButton.setTextWithID ("txtContinue");
        }
        else
        { 
           MainButton.setTextWithID ("ok");
        }

        if (!isLossScreen)
        {
            if (UserProfile.LastUnlokedLevel > Constants.TrophyTournamentMinlevel)
            {
                status = TrophyTournamentManager.Instance.GetTrophyStatus();
            }

            BarFillParticle.gameObject.SetActive(false);
            BarEmptyParticle.gameObject.SetActive(false);

            // Draws the bar at the old stored count first, so Start can animate from there to the
            // new status.
            SetDefaultTrophyBarFill(TrophyTournamentManager.Instance.TrophyStatusCount);
            SetPowerOnScreen();
        }
    }

    /// <summary>
    /// Clears the opening-context flags so the next open starts without them, then has the episode
    /// screen check for its next tournament popup.
    /// </summary>
    private void OnDisable()
    {
        EpisodeScreen.instance.isTrophyBtnPressed = false;
        TrophyTournamentManager.Instance.isfromEpisodeScreen = false;
        TrophyTournamentManager.Instance.isOpenBoostScreen = false;

        EpisodeScreenManager.instance.CheckForTournamentPopup();
    }

    /// <summary>
    /// Unity runs Start once, after the first OnEnable, so status and the snapped bar are already
    /// set here.
    /// </summary>
    private void Start()
    {
        if (!isLossScreen)
        {
            // Progress grew, so the fill animates upward from the stored count.
            if (status > TrophyTournamentManager.Instance.TrophyStatusCount)
            {
                StartCoroutine("GreenBarAnim");
            }
            else if (status == 0 && status != TrophyTournamentManager.Instance.TrophyStatusCount)
            {
                TrophyTournamentManager.Instance.TrophyStatusCount = 0;
                BarEmptyParticle.gameObject.SetActive(true);
                BarFillParticle.transform.localPosition = new Vector3(0, -133f, 0);
                transform.audio_playOneShot(TR_BarEmpty);
                greenBar.GetComponent<Image>().DOFillAmount(0, 1).SetEase(Ease.OutSine).SetDelay(1.5f);
                BarEmptyParticle.DOLocalMoveY(-133f, 1f).SetEase(Ease.OutSine).SetDelay(1.5f).OnComplete(() =>
                {
                    BarEmptyParticle.gameObject.SetActive(false);
                });
            }
        }
    }

    IEnumerator GreenBarAnim()
    {
        // pos maps status to a fill fraction: 1 gives 0.1 and each further step adds 0.225, so 3
        // gives 0.55 and 5 gives 1.0.
        float pos = status;
        if (status > 0)
        {
            pos = (status == 1 ? 0.1f : (((0.225f * (status - 1))) + 0.1f));
            yield return new WaitForSeconds(0.75f);
            // Stored before the tween so that Trophy_Reward, spawned when the tween completes,
            // reads the new count.
            TrophyTournamentManager.Instance.TrophyStatusCount = status;
            BarFillParticle.gameObject.SetActive(true);
            // Particle Y spans -133 (empty) to 133 (full); pos 0.55 gives -133 + 266 × 0.55 =
            // 13.3.
            float barY = Mathf.Lerp(-133, 133, pos);

            transform.audio_playOneShot (TR_Barfill);

            greenBar.GetComponent<Image>().DOFillAmount(pos, 0.75f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                // Only statuses 1, 3 and 5 are trophy milestones; 2 and 4 just fill the bar.
                if (status == 1)
                {
                    transform.audio_playOneShot (TR_TrophyCollect);
                    Bronge.GetComponent<DOTweenAnimation>().DOPlayById("bronze");

                    Transform effect = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    effect.position = new Vector3(Bronge.position.x, Bronge.position.y, -5);

                    StartCoroutine(SpawnTrophyPowersClaimUIScreen (1));
                }
                else if (status == 3)
                {
                    transform.audio_playOneShot (TR_TrophyCollect);
                    Silver.GetComponent<DOTweenAnimation>().DOPlayById("silver");

                    Transform effect = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    effect.position = new Vector3(Silver.position.x, Silver.position.y, -5);

                    StartCoroutine(SpawnTrophyPowersClaimUIScreen (3));
                }
                else if (status == 5)
                {
                    transform.audio_playOneShot (TR_TrophyCollect);
                    Gold.GetComponent<DOTweenAnimation>().DOPlayById("gold");

                    Transform effect = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    effect.position = new Vector3(Gold.position.x, Gold.position.y, -5);
                    
                    StartCoroutine(SpawnTrophyPowersClaimUIScreen(5));
                }
            });

            BarFillParticle.DOLocalMoveY(barY, 0.75f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                BarFillParticle.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Sets the bar and both particles instantly, with no tween, using the same status-to-fraction
    /// formula as GreenBarAnim, and writes the count back to the manager. Zero or a negative amount
    /// puts everything at the bottom.
    /// </summary>
    void SetDefaultTrophyBarFill(int _barAmount)
    {
        if (_barAmount > 0)
        {
            float pos = (_barAmount == 1 ? 0.1f : (((0.225f * (_barAmount - 1))) + 0.1f));
            BarFillParticle.transform.localPosition = new Vector3(0, Mathf.Lerp(-133, 133, pos), 0);
            BarEmptyParticle.transform.localPosition = new Vector3(0, Mathf.Lerp(-133, 133, pos), 0);
            TrophyTournamentManager.Instance.TrophyStatusCount = _barAmount;
            greenBar.GetComponent<Image>().fillAmount = pos;
        }
        else
        {
            BarFillParticle.transform.localPosition = new Vector3(0, -133, 0);
            BarEmptyParticle.transform.localPosition = new Vector3(0, -133, 0);
            TrophyTournamentManager.Instance.TrophyStatusCount = 0;
            greenBar.GetComponent<Image>().fillAmount = 0f;
        }
    }

    #region Button Event Methods

    public void OnCloseButtonPressed()
    {
        if (InputController.canInput)
        {
            // Input is locked for 0.5 s so a second tap cannot pop another screen from the stack.
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.PlayButtonTapSound(GameUIController.ButtonTypes.blue_button_type_1);
            StackManager.instance.OnBackButtonPressed(true);
        }
    }

    public void OnOKButtonPressed()
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.PlayButtonTapSound(GameUIController.ButtonTypes.blue_button_type_1);
            StackManager.instance.OnBackButtonPressed(true);
        }

        // Reopening the boost screen needs both manager flags, and OnDisable clears them when this
        // screen closes.
        if (TrophyTournamentManager.Instance.isfromEpisodeScreen == true && EpisodeScreenManager.instance != null && TrophyTournamentManager.Instance.isOpenBoostScreen == true)
        {
            EpisodeScreenManager.instance.CallOpenBoostScreen(true);
        }

        // When opened from the episode screen's trophy button, the last unlocked level is selected
        // and its boost screen opened.
        if (EpisodeScreen.instance.isTrophyBtnPressed && EpisodeScreenManager.instance != null)
        {
            UserProfile.SetCurrentLevel(UserProfile.LastUnlokedLevel);
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
            EpisodeScreenManager.instance.CallOpenBoostScreen(true);
        }
    }

    #endregion

    /// <summary>
    /// Fills each of the three trophy columns in PowerContent with that trophy's reward powers,
    /// looked up as children named by the numeric reward Id.
    /// </summary>
    void SetPowerOnScreen()
    {
        for (int i = 0; i < 3; i++)  //PowerContent Child Length is 3
        {
            Transform trophy = PowerContent.GetChild(i);
            for (int j = 0; j < 4; j++)
            {
                trophy.GetChild(0).gameObject.SetActive(false);
            }
        }

        List<List<RewardDetails>> TrophyRewards = TrophyTournamentManager.Instance.CurrentTournamentDetails.reward;
        for (int i = 0; i < 3; i++)
        {
            List<RewardDetails> trophyPowers = TrophyRewards[i];
            Transform trophy = PowerContent.GetChild(i);
            foreach (var item in trophyPowers)
            {
                Transform power = trophy.Find(((int)item.Id).ToString());
                power.gameObject.SetActive(true);
                // The count label is the first child of the power's img-Power node, shown as x
                // plus the reward value, e.g. x3.
                power.Find("img-Power").GetChild(0).GetComponent<Text>().text = "x" + item.Value;
            }
        }
        // Scanning children 6 down to 0, this hides the Line image on the last active power of
        // each column, so each column is expected to have at least seven children.
        for (int i = 0; i < 3; i++)
        {
            Transform trophy = PowerContent.GetChild(i);
            for (int j = 6; j >= 0; j--)
            {
                Transform power = trophy.GetChild(j);
                if (power.gameObject.activeSelf)
                {
                    power.Find("Line").GetComponent<Image>().enabled = false;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.5 s after the milestone effects start, then locks input for 1 s while Trophy_Reward
    /// is pushed onto the stack.
    /// </summary>
    IEnumerator SpawnTrophyPowersClaimUIScreen(int Status)
    {
        yield return new WaitForSeconds(0.5f);
        InputController.instance.DisableInputForDelay(1f);
        StackManager.instance.SpawnUIScreen("Trophy_Reward", false);
    }
}
