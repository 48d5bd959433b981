/*
 * Runs a spin-wheel screen that stands in for a level rescue. On enable it shows the free wheel
 * when no PaidSpinEndTime preference exists, and the coin-priced paid wheel otherwise. It then
 * picks the winning segment in advance from a weighted table, hides the board's blocks and starts
 * the spin one second later. The wheel eases into a quarter turn and then loops. After the player
 * presses stop, the loop's update callback waits for the rotation to enter one of four windows
 * before easing into the chosen segment and opening the reward screen. On disable, a claimed
 * reward resumes play as a used rescue, while no reward reopens the rescue screen unless the shop
 * was opened for lack of coins.
 */
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LannoLin;

public class SpinScreen : MonoBehaviour
{
    public Transform MainSpin;
    public Transform CloseBtn;
    Transform StopBtn;
    Transform ActiveSpin;
    float tempRotate;
    bool isSpinStop = false;
    bool isSpinStart = false;
    int ResultPower;
    /// <summary>
    /// Extra degrees that move the final stop onto ResultPower's segment: 45 per segment, with 360
    /// used for segment 1; set in ReadDailySpinData.
    /// </summary>
    float zvalue;
    float inRotate = -3f;
    /// <summary>
    /// Weighted pool in which each segment number appears once per unit of weight; it only lives
    /// for the duration of ReadDailySpinData.
    /// </summary>
    List<int> DailySpinPower_lst;
    private bool isFreeSpin = false;
    /// <summary>
    /// Set when the reward screen is spawned; OnDisable uses it to decide between resuming the game
    /// and returning to the rescue screen.
    /// </summary>
    private bool isSpinRewardClamed = false;
    /// <summary>
    /// Price of a paid spin, overwritten from remote config on every enable.
    /// </summary>
    private int coinsforSpin = 10;
    /// <summary>
    /// Extra seconds for the final stopping tween, which lasts 2 + _time; it starts at 4 × zvalue /
    /// 360 and is nudged by the stop window that catches the wheel.
    /// </summary>
    float _time;
    /// <summary>
    /// Set when the player lacks coins and the shop opens, so OnDisable skips reopening the rescue
    /// screen.
    /// </summary>
    private bool isOpenShopScreen;
    void OnEnable()
    {
        FirebaseController.analytics.LogScreenName(ScreenName.spin_screen.ToString());
        coinsforSpin = FirebaseController.remoteConfig.spin_purchase_coin;
        // Within this class PaidSpinEndTime is written only after a free spin pays out, so its
        // absence means the free wheel is shown.
        if (!PlayerPrefs.HasKey("PaidSpinEndTime"))
        {
            ActiveSpin = MainSpin.Find("FreeSpin");

            ActiveSpin.gameObject.SetActive(true);
            MainSpin.Find("PaidSpin").gameObject.SetActive(false);

            StopBtn = this.MainSpin.parent.Find("btn-FreeStop");
            StopBtn.gameObject.SetActive(true);

            this.MainSpin.parent.Find("btn-PaidStop").gameObject.SetActive(false);
            isFreeSpin = true;
        }
        else
        {
            ActiveSpin = MainSpin.Find("PaidSpin");

            ActiveSpin.gameObject.SetActive(true);
            MainSpin.Find("FreeSpin").gameObject.SetActive(false);

            StopBtn = this.MainSpin.parent.Find("btn-PaidStop");
            StopBtn.Find("Gray_Stop/Reward-Panel/Text").GetComponent<Text>().text = (coinsforSpin).ToString();
            StopBtn.Find("Green-Stop/Reward-Panel/Text").GetComponent<Text>().text = (coinsforSpin).ToString();
            StopBtn.gameObject.SetActive(true);

            this.MainSpin.parent.Find("btn-FreeStop").gameObject.SetActive(false);
            // The coin counter button is shown only with the paid wheel.
            this.transform.Find("btn-coins").gameObject.SetActive(true);
            isFreeSpin = false;
        }
        DailySpinPower_lst = new List<int>();

        if (isFreeSpin)
        {
            // Each "/"-separated pair is segment-weight; "6-15", for example, puts segment 6 into
            // the pool fifteen times.
            StartCoroutine(ReadDailySpinData("1-12/2-13/3-13/4-10/5-12/6-15/7-13/8-12"));
        }
        else
        {
            StartCoroutine(ReadDailySpinData("1-2/2-30/3-1/4-10/5-1/6-25/7-1/8-30"));
        }

        if (GamePlay.instance != null)
            GamePlay.instance.transform.Find("Board/_BlockRoot").gameObject.SetActive(false);

        // The stop button stays grey until the looping spin finishes its first one-second step.
        SetStopButtonStatus(false);
        Invoke("OnStartSpin", 1.0f);
    }

    void OnDisable()
    {
        if (GamePlay.instance != null)
            GamePlay.instance.transform.Find("Board/_BlockRoot").gameObject.SetActive(true);

        if (isSpinRewardClamed)
        {
            // A claimed spin counts as a used rescue: rescue counters go up, the game-over and
            // completion flags are cleared and the game is unpaused before the panels come back.
            GamePlayUI.instance.HasWatchedVideoInRescue = true;
            GamePlayUI.instance.doShowTournamentRescue = true;
            GameProcess.instance.isRescueUsed = true;
            GameProcess.instance.isRescueUsedCount = GameProcess.instance.isRescueUsedCount + 1;
            GamePlayUI.instance.OnGameRescueFinished(true, false, true);
            GamePlay.instance.gameOver = false;
            GamePlay.instance.gameComplete = false;
            GamePlay.instance.askedOnce = false;
            GamePlay.instance.sugerCrushComplete = false;
            GameProcess.instance.levelResultCalled = false;
            GamePlayUI.instance.isGamePaused = false;
            if (AudioManager.isMusicEnabled)
            {
                GamePlayUI.instance.gameplayBG.Play();
                GamePlayUI.instance.gameplayBG.DOFade(1, 1);
            }
            GamePlayUI.instance.ShowPowerPanel();
            GamePlayUI.instance.ShowSettingPanel();
            MatchIndicator.instance.StopHint();
            MatchIndicator.instance.StartHint();

            // Each bomb counter inside a block's ring has its text mesh refreshed now that the
            // board is visible again.
            foreach (List<BlockManager> BMlst in GamePlay.instance._BlockList)
            {
                foreach (BlockManager BM in BMlst)
                {
                    if (BM._Block.Find("ring") != null)
                    {
                        Transform _tempChild = BM._Block.Find("ring");
                        foreach (Transform t in _tempChild)
                        {
                            if (t.name.Contains("bomb"))
                            {
                                t.Find("counter").GetComponent<EasyFontTextMesh>().RefreshMeshEditor();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (!isOpenShopScreen)
            {
                // Without a reward, and unless the shop took over, the rescue screen comes back
                // with input blocked for half a second.
                InputController.instance.DisableInputForDelay(0.5f);
                GamePlayUI.instance.OpenRescueScreen();
            }
        }
    }

    void OnStartSpin()
    {
        // Physics steps are shortened to 0.01 s while the wheel turns and are set back to 0.02 s
        // when the stopping tween completes.
        Time.fixedDeltaTime = 0.01f;
        int LoopCnt = 0;
        // Stage one: a single eased-in turn to -90° over 1.5 s.
        ActiveSpin.DORotate(new Vector3(0, 0, -90), 1.5f, RotateMode.FastBeyond360).SetLoops(1, LoopType.Incremental).SetId("Spin1Rot").SetEase(Ease.InQuad).OnComplete(() =>
        {
            Vector3 temp = ActiveSpin.eulerAngles;
            // Stage two turns a further -180° per one-second loop, incrementally and without end,
            // until it is killed by id.
            temp = new Vector3(0, 0, temp.z - 180f);
            DotsParticle(0.5f);
            ActiveSpin.DORotate(temp, 1f, RotateMode.FastBeyond360).SetId("spin").SetLoops(-1, LoopType.Incremental).OnUpdate(() =>
            {
                // OnUpdate runs on every tween update, and once stop is pressed it waits until
                // eulerAngles.z (0 to 360) falls inside one of four 20° windows before starting
                // the final tween.
                if (isSpinStop)
                {
                    InputController.instance.DisableInput();
                    Vector3 currentRot = ActiveSpin.eulerAngles;
                    if (currentRot.z > 0 && currentRot.z < 20f)
                    {
                        isSpinStop = false;
                        // The four branches map their window onto the same target: z = 10, 100,
                        // 190 and 280 give newZ of -365, -5, -5 and -5, all equal modulo 360,
                        // before zvalue is subtracted.
                        float newZ = currentRot.z - 180f - 15f - 180F;
                        // Each window adjusts the final duration by its own amount (+2, -1, 0 or
                        // +1 s).
                        _time = _time + (2);
                        currentRot = new Vector3(0, 0, (newZ - zvalue));
                        DotsParticle(1);
                        ActiveSpin.DORotate(currentRot, 2 + _time, RotateMode.FastBeyond360).SetLoops(1, LoopType.Incremental).SetId("Spin3Rot").SetEase(Ease.OutSine).OnStart(() =>
                        {
                            // The looping stage-two tween is killed as soon as the final tween
                            // starts, so the two do not compete for the rotation.
                            DOTween.Kill("Spin2Rot");
                        }).OnComplete(() =>
                        {
                            Time.fixedDeltaTime = 0.02f;
                            StartCoroutine(OpenRewardScreen());
                        });
                    }
                    else if (currentRot.z > 90 && currentRot.z < 110f)
                    {
                        isSpinStop = false;
                        float newZ = currentRot.z - 180f - 15f + 90F;
                        _time = _time - 1f;
                        currentRot = new Vector3(0, 0, (newZ - zvalue));
                        DotsParticle(1);
                        ActiveSpin.DORotate(currentRot, 2 + _time, RotateMode.FastBeyond360).SetLoops(1, LoopType.Incremental).SetId("Spin3Rot").SetEase(Ease.OutSine).OnStart(() =>
                        {
                            DOTween.Kill("Spin2Rot");
                        }).OnComplete(() =>
                        {
                            Time.fixedDeltaTime = 0.02f;
                            StartCoroutine(OpenRewardScreen());
                        });
                    }
                    else if (currentRot.z > 180 && currentRot.z < 200f)
                    {
                        isSpinStop = false;
                        float newZ = currentRot.z - 180f - 15f;
                        currentRot = new Vector3(0, 0, (newZ - zvalue));
                        DotsParticle(1);
                        ActiveSpin.DORotate(currentRot, 2 + _time, RotateMode.FastBeyond360).SetLoops(1, LoopType.Incremental).SetId("Spin3Rot").SetEase(Ease.OutSine).OnStart(() =>
                        {
                            DOTween.Kill("Spin2Rot");
                        }).OnComplete(() =>
                        {
                            Time.fixedDeltaTime = 0.02f;
                            StartCoroutine(OpenRewardScreen());
                        });
                    }
                    else if (currentRot.z > 270 && currentRot.z < 290f)
                    {
                        isSpinStop = false;
                        float newZ = currentRot.z - 180f - 15f - 90F;
                        _time = _time + 1f;
                        currentRot = new Vector3(0, 0, (newZ - zvalue));
                        DotsParticle(1);
                        ActiveSpin.DORotate(currentRot, 2 + _time, RotateMode.FastBeyond360).SetLoops(1, LoopType.Incremental).SetId("Spin3Rot").SetEase(Ease.OutSine).OnStart(() =>
                        {
                            DOTween.Kill("Spin2Rot");
                        }).OnComplete(() =>
                        {
                            Time.fixedDeltaTime = 0.02f;
                            StartCoroutine(OpenRewardScreen());
                        });
                    }
                }
            }).SetId("Spin2Rot").SetEase(Ease.Linear).OnStepComplete(() =>
            {
                // OnStepComplete fires after each one-second loop; only the first enables the stop
                // button and, if input was locked, input as well.
                LoopCnt++;
                if (LoopCnt == 1)
                {
                    SetStopButtonStatus(true);
                }

                if (!InputController.canInput && LoopCnt == 1)
                {
                    InputController.instance.EnableInput();
                }
            });
        });
    }

    private void DotsParticle(float def = 1f)
    {
        // The loop restarts the particle system under each dot child, which are named 1 to 8; Stop
        // must come before setting main.duration, because Unity only lets the duration change on a
        // stopped system.
        for (int i = 1; i < 9; i++)
        {
            ActiveSpin.Find("Dots/" + i).GetChild(0).gameObject.SetActive(false);
            var dust = ActiveSpin.Find("Dots/" + i).GetChild(0).GetComponent<ParticleSystem>();
            dust.Stop();
            var main = dust.main;
            main.duration = def;
            dust.Play();
            ActiveSpin.Find("Dots/" + i).GetChild(0).gameObject.SetActive(true);
        }
    }

    IEnumerator OpenRewardScreen()
    {
        DOTween.Kill("Spin3Rot");
        DOTween.Kill("Spin2Rot");
        DOTween.Kill("Spin1Rot");
        InputController.instance.EnableInput();
        GameObject Spin_Reward = StackManager.instance.SpawnUIScreen("Spin_Reward", false);
        // The reward label on ResultPower's segment, minus its first character, is handed to the
        // reward screen through the GameObject's tag; Unity throws if that tag isn't defined in
        // the project.
        Spin_Reward.tag = ActiveSpin.Find(ResultPower + "/Reward/Text").GetComponent<Text>().text.Remove(0, 1);
        isSpinRewardClamed = true;

        // Only a free spin starts the cooldown. It stores an end time spin_timer hours ahead,
        // which also switches the next visit to the paid wheel. It then gives Spin_Timer the span
        // in seconds, so a spin_timer of 24 gives 86400.
        if (!PlayerPrefs.HasKey("PaidSpinEndTime"))
        {
            if (isFreeSpin)
            {
                System.DateTime currentDate = UnbiasedTime.Instance.Now().ToUniversalTime();
                System.DateTime currentDateTime = currentDate;
                currentDateTime = currentDateTime.AddHours(FirebaseController.remoteConfig.spin_timer);
                PlayerPrefs.SetString("PaidSpinEndTime", currentDateTime.ToString());
                System.TimeSpan diff = currentDateTime - currentDate;

                Singleton<Spin_Timer>.Instance.SpinTimer = diff.TotalSeconds;
                Singleton<Spin_Timer>.Instance.StartSpinTimer();
            }
        }

        yield return null;
    }

    public void OnStopButtonPressed()
    {
        // The press is ignored while input is locked or a stop is already pending; a free spin
        // stops at once, while a paid spin goes through the coin check first.
        if (InputController.canInput && !isSpinStop)
        {
            InputController.instance.DisableInputForDelay(0.5f);
            GameUIController.instance.PlayButtonTapSound(GameUIController.ButtonTypes.blue_button_type_1);
            if (isFreeSpin)
            {
                isSpinStop = true;
                CloseBtn.GetComponent<Image>().enabled = false;
                CloseBtn.Find("Gray_Close").gameObject.SetActive(true);
                SetStopButtonStatus(false);
            }
            else
            {
                CheckForCoinValue();
            }
        }
    }

    public void OnCloseButtunPressed()
    {
        GameUIController.instance.PlayButtonTapSound(GameUIController.ButtonTypes.blue_button_type_1);
        // All three spin tweens are killed before the screen closes 0.3 s later, so none keeps
        // turning or calls OpenRewardScreen afterwards.
        DOTween.Kill("Spin3Rot");
        DOTween.Kill("Spin2Rot");
        DOTween.Kill("Spin1Rot");
        Invoke("OnClose", 0.3f);
    }

    public void OnPlayOnBtnPressed()
    {
        if (InputController.canInput)
        {
            InputController.instance.DisableInputForDelay(1.0f);
            Invoke("OnClose", 0.5f);
        }
    }

    private void OnClose()
    {
        StackManager.instance.OnBackButtonPressed(true);
    }

    private void SetStopButtonStatus(bool isActive)
    {
        if (isActive == true)
        {
            StopBtn.Find("Gray_Stop").gameObject.SetActive(false);
            StopBtn.Find("Green-Stop").gameObject.SetActive(true);
        }
        else
        {
            StopBtn.Find("Gray_Stop").gameObject.SetActive(true);
            StopBtn.Find("Green-Stop").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the weighted pool, shuffles it and picks ResultPower, then derives zvalue and _time
    /// from it; on a player's very first spin, segment 6 is forced if the pool contains it.
    /// </summary>
    IEnumerator ReadDailySpinData(string SpinData)
    {
        if (DailySpinPower_lst != null)
        {
            DailySpinPower_lst.Clear();
        }
        else
        {
            DailySpinPower_lst = new List<int>();
        }

        string[] tutSplit = SpinData.Split('/');
        for (int i = 0; i < tutSplit.Length; i++)
        {
            string[] individual = tutSplit[i].Split('-');

            for (int j = 0; j < int.Parse(individual[1]); j++)
            {
                DailySpinPower_lst.Add(int.Parse(individual[0]));
            }
        }

        ShuffleGenericList<int>(DailySpinPower_lst);

        ResultPower = DailySpinPower_lst[Random.Range(0, DailySpinPower_lst.Count - 1)];

        if (PlayerPrefs.GetInt("isFirstSpin", 0) == 0)
        {
            PlayerPrefs.SetInt("isFirstSpin", 1);

            foreach (int temp in DailySpinPower_lst)
            {
                if (temp == 6)
                {
                    ResultPower = temp;
                    break;
                }
            }
        }

        // Segments are 45° apart: segment 3 gives zvalue 90 and _time 1, while segment 1 gives 0,
        // which is replaced by 360, giving _time 4.
        zvalue = (ResultPower - 1) * 45;
        if (zvalue == 0)
        {
            zvalue = 360;
        }

        _time = (4 * zvalue) / 360f;

        yield return new WaitForSeconds(0.05f);
        // The pool is emptied after a short wait; only ResultPower, zvalue and _time outlive this
        // coroutine.
        DailySpinPower_lst.Clear();
    }

    /// <summary>
    /// The shuffle works from the end: at each step, position n swaps with a random index in
    /// n..Count-1.
    /// </summary>
    private void ShuffleGenericList<MyList>(List<MyList> list)
    {
        System.Random rng = new System.Random();

        int n = list.Count;
        while (n >= 1)
        {
            n--;
            int k = rng.Next(n, list.Count);
            MyList value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    void CheckCoinOnServer()
    {
        if (Constants.AWSSync)
        {
            // With syncing on, a threshold timer is armed to show the internet error unless
            // OnUserCoinReceived cancels it first.
            Invoke("StartThresholdTimer", UserProfile.DefaultThresoldTime);
            DataBaseManager.instance.EnableCommonSync(false, 0);
            if (!DataBaseManager.instance.isSyncBefore)
            {
                DataBaseManager.instance.GetUserProfileData(UserProfile.uniqueId);
            }
            else
            {
                DataBaseManager.instance.GetUserGold();
            }
        }
        else
        {

            if (UserProfile.allowToUseGoldDirectly == true)
            {
                OnUserCoinReceived(true);
            }
        }
    }

    void OnUserCoinReceived(bool isReceived)
    {
        DataBaseManager.instance.DisableCommonSync(false);
        CancelInvoke("StartThresholdTimer");
        CheckForCoinValue();
    }

    void StartThresholdTimer()
    {
        DataBaseManager.instance.DisableCommonSync(false);

        StackManager.instance.ShowMessage("txt_error", "msg_internet", false);
    }

    /// <summary>
    /// With enough coins, the price is deducted and logged, the stop is armed and the close button
    /// greyed out. Otherwise the screen is popped, the shop opens and this object is destroyed,
    /// with isOpenShopScreen keeping OnDisable from reopening the rescue screen.
    /// </summary>
    void CheckForCoinValue()
    {
        if (UserProfile.CurrencyBalance >= coinsforSpin)
        {
            isSpinStop = true;
            UserProfile.DeductCurrency(coinsforSpin, false);
            UserProfile.UpdateCurrencyBalance();
            CloseBtn.GetComponent<Image>().enabled = false;
            CloseBtn.Find("Gray_Close").gameObject.SetActive(true);
            SetStopButtonStatus(false);

            FirebaseController.analytics.LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.Spin, coinsforSpin);
        }
        else
        {
            StackManager.instance.PopScreeen();
            isOpenShopScreen = true;
            StackManager.instance.OpenShopScreen("SpinScreen");
            Destroy(this.gameObject);
        }
    }
}
