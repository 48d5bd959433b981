/*
 * Pops up the reward for the trophy just reached: a bronze, silver or gold crown, the matching
 * caption, and up to five power icons arranged around it. OnEnable picks everything from
 * TrophyTournamentManager's stored status count, which the tournament screen sets before spawning
 * this one. After 0.5 s, StartAnimation fades in the rays, fires the Animator trigger named after
 * the power count and starts three sounds 0.6 s apart. The OK button pops this screen off the
 * stack and asks the manager to remove the progress screen.
 */
using LannoLin.Controllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Trophy_Reward : MonoBehaviour
{
    public Transform MainContent;
    public Text textRewad;

    public Transform Backparticle;
    public Transform BackRay;

    public Transform Crown_pop;
    /// <summary>
    /// Icons indexed 0 to 6, in the order SetPowerContent maps reward types to.
    /// </summary>
    public Sprite power_0, power_1, power_2, power_3, power_4, power_5, power_6;

    public AudioClip Trophy_appear_1;
    public AudioClip Trophy_Open_And_Power_Display;
    public AudioClip mouth_watering_Crowd_Cheer_Yay;

    /// <summary>
    /// Number of mapped reward powers, set by SetPowerContent and used by StartAnimation to build
    /// the Animator trigger, e.g. 3 gives power_3.
    /// </summary>
    int powerCnt;


    private void OnEnable()
    {
        int trophyStatus = TrophyTournamentManager.Instance.TrophyStatusCount;
        // Status bands are 1–2 bronze, 3–4 silver and above 4 gold; 0 leaves the text unchanged.
        if (trophyStatus == 1 || trophyStatus == 2)
        {
            textRewad.setTextWithID("txt_CR_BonzeReward");
        }
        else if (trophyStatus == 3 || trophyStatus == 4)
        {
            textRewad.setTextWithID("txt_CR_SilverReward");
        }
        else if (trophyStatus > 4)
        {
            textRewad.setTextWithID("txt_CR_GoldReward");
        }

        setTrophy(trophyStatus);
        SetPowerContent();
        // The animation starts 0.5 s after enable, once the crown and all sprites above have been
        // set.
        Invoke("StartAnimation", 0.5f);
    }

    /// <summary>
    /// Turns on exactly one of the children 1, 2 and 3 under both crown and crown_back and turns
    /// off the other two. Any t_no below 3, including 0, shows bronze.
    /// </summary>
    void setTrophy(int t_no)
    {
        Transform Backcrown = Crown_pop.Find("crown_parent").Find("crown_back");
        Transform crown = Crown_pop.Find("crown_parent").Find("crown");

        if (t_no < 3)           //Bronze 1,2 
        {
            for (var i = 1; i < 4; i++)
            {
                if (i == 1)
                {
                    crown.Find("1").gameObject.SetActive(true);
                    Backcrown.Find("1").gameObject.SetActive(true);
                }
                else
                {
                    crown.Find(i.ToString()).gameObject.SetActive(false);
                    Backcrown.Find(i.ToString()).gameObject.SetActive(false);
                }
            }
        }
        else if (t_no < 5)      //silver 3,4
        {
            for (var i = 1; i < 4; i++)
            {
                if (i == 2)
                {
                    crown.Find("2").gameObject.SetActive(true);
                    Backcrown.Find("2").gameObject.SetActive(true);
                }
                else
                {
                    crown.Find(i.ToString()).gameObject.SetActive(false);
                    Backcrown.Find(i.ToString()).gameObject.SetActive(false);
                }
            }
        }
        else if (t_no > 4)      //gold
        {
            for (var i = 1; i < 4; i++)
            {
                if (i == 3)
                {
                    crown.Find("3").gameObject.SetActive(true);
                    Backcrown.Find("3").gameObject.SetActive(true);
                }
                else
                {
                    crown.Find(i.ToString()).gameObject.SetActive(false);
                    Backcrown.Find(i.ToString()).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Converts the current trophy's rewards into sprite indices, then assigns them to named slots
    /// under crown_parent. Reward types outside the seven mapped ones add nothing, so powerCnt
    /// counts only mapped ones.
    /// </summary>
    void SetPowerContent()
    {
        List<List<RewardDetails>> TrophyRewards = TrophyTournamentManager.Instance.CurrentTournamentDetails.reward;
        int trophyStatus = TrophyTournamentManager.Instance.TrophyStatusCount;
        int TrophyNO = TrophyTournamentManager.Instance.GetCurrentTrophyNO (true);
        // GetCurrentTrophyNO is used as 1-based here, so its result minus one picks the reward
        // list.
        List<RewardDetails> trophyPowers = TrophyRewards[TrophyNO-1];
        List<int> tempList = new List<int>();

        foreach (var item in trophyPowers)
        {
            if (item.Id == GameRewardType.Stripe)
            {
               tempList.Add (0);
            }
            else if (item.Id == GameRewardType.Bomb)
            {
            	tempList.Add (1);
            }
            else if (item.Id == GameRewardType.PlusPower)
            {
            	tempList.Add (2);
            }
            else if (item.Id == GameRewardType.Rainbow)
            {
            	tempList.Add (3);
            }
            else if (item.Id == GameRewardType.OneMove)
            {
            	tempList.Add (4);
            }
            else if (item.Id == GameRewardType.ThreeMove)
            {
            	tempList.Add (5);
            }
            else if (item.Id == GameRewardType.FiveMove)
            {
            	tempList.Add (6);
            }
        }
        // All four slots are hidden here; the branches below only assign sprites.
        powerCnt = tempList.Count;
        Crown_pop.Find("crown_parent").Find("power").gameObject.SetActive(false);
        Crown_pop.Find("crown_parent").Find("power_1").gameObject.SetActive(false);
        Crown_pop.Find("crown_parent").Find("power_2").gameObject.SetActive(false);
        Crown_pop.Find("crown_parent").Find("power_3").gameObject.SetActive(false);

        if (powerCnt == 1)
        {
            SetPowerSprite("power_2", tempList[0]);
        }
        else if (powerCnt == 2)
        {
            // Sum-and-difference swap: with [1, 5], the move-reward index 5 (above 3) goes to
            // power_1, giving [5, 1].
            if (tempList[1] > 3)
            {
                tempList[0] = tempList[1] + tempList[0];
                tempList[1] = tempList[0] - tempList[1];
                tempList[0] = tempList[0] - tempList[1];
            }
            SetPowerSprite("power_1", tempList[0]);
            SetPowerSprite("power_2", tempList[1]);
        }
        else if (powerCnt == 3)
        {
            // If the last entry is Rainbow (index 3), it trades places with the middle one.
            // Rainbow then lands in power_2, and the former middle entry goes to the power slot.
            if (tempList[2] == 3)
            {
                tempList[1] = tempList[1] + tempList[2];
                tempList[2] = tempList[1] - tempList[2];
                tempList[1] = tempList[1] - tempList[2];
            }
            SetPowerSprite("power", tempList[2]);
            SetPowerSprite("power_1", tempList[0]);
            SetPowerSprite("power_2", tempList[1]);
        }
        else if (powerCnt == 4)
        {
            // The same swap applies with four or five entries. A Rainbow in the fourth entry moves
            // to power_2, and the former second entry takes the power slot.
            if (tempList[3] == 3)
            {
                tempList[1] = tempList[1] + tempList[3];
                tempList[3] = tempList[1] - tempList[3];
                tempList[1] = tempList[1] - tempList[3];
            }
            SetPowerSprite("power", tempList[3]);
            SetPowerSprite("power_1", tempList[0]);
            SetPowerSprite("power_2", tempList[1]);
            SetPowerSprite("power_3", tempList[2]);
        }
        else if (powerCnt == 5)
        {
            if (tempList[3] == 3)
            {
                tempList[1] = tempList[1] + tempList[3];
                tempList[3] = tempList[1] - tempList[3];
                tempList[1] = tempList[1] - tempList[3];
            }
            SetPowerSprite("power", tempList[3]);
            SetPowerSprite("power_1", tempList[0]);
            SetPowerSprite("power_2", tempList[1]);
            SetPowerSprite("power_3", tempList[2]);
            SetPowerSprite("power_4", tempList[4]);
        }
    }

    void StartAnimation()
    {

        Crown_pop.gameObject.SetActive(true);

        // The rays start transparent at zero scale, then grow to 3x while fading in over 0.3 s.
        BackRay.GetComponent<Image>().transform.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        BackRay.localScale = Vector2.zero;
        BackRay.gameObject.SetActive(true);

        BackRay.GetComponent<Image>().transform.GetComponent<Image>().DOFade(1, 0.3f);
        BackRay.DOScale(new Vector2(3, 3), 0.3f);
        Crown_pop.GetComponent<Animator>().SetTrigger("power_" + powerCnt);

        particleOn();
        StartCoroutine("TrophyplaySound");
    }

    /// <summary>
    /// Ids 4 to 6, the move rewards, get a fixed 73.7 × 88 size. Ids 0 to 3 take their sprite's
    /// native size instead.
    /// </summary>
    void SetPowerSprite(string power, int id)
    {
        if (id == 0)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_0;
        }
        else if (id == 1)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_1;
        }
        else if (id == 2)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_2;
        }
        else if (id == 3)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_3;
        }
        else if (id == 4)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_4;
            Crown_pop.Find("crown_parent").Find(power).GetComponent<RectTransform>().sizeDelta = new Vector2(73.7f, 88);
        }
        else if (id == 5)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_5;
            Crown_pop.Find("crown_parent").Find(power).GetComponent<RectTransform>().sizeDelta = new Vector2(73.7f, 88);
        }
        else if (id == 6)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().sprite = power_6;
            Crown_pop.Find("crown_parent").Find(power).GetComponent<RectTransform>().sizeDelta = new Vector2(73.7f, 88);
        }

        if (id < 4)
        {
            Crown_pop.Find("crown_parent").Find(power).GetComponent<Image>().SetNativeSize();
        }
    }

    void particleOn()
    {
        Backparticle.gameObject.SetActive(true);
    }

    /// <summary>
    /// Pops this screen, then lets the manager remove the progress screen.
    /// </summary>
    public void OnOKButtonPressed()
    {
        if (InputController.canInput)
        {
            GameUIController.instance.PlayButtonTapSound(GameUIController.ButtonTypes.blue_button_type_1);
            OnClose();
            TrophyTournamentManager.Instance.TrophyProgressRemoveScreen();
        }
    }

    /// <summary>
    /// Three cues play 0.6 s apart: appear, open with powers, then crowd cheer.
    /// </summary>
    IEnumerator TrophyplaySound()
    {
        transform.audio_playOneShot (Trophy_appear_1);
        yield return new WaitForSeconds(0.6f);
        transform.audio_playOneShot (Trophy_Open_And_Power_Display);
        yield return new WaitForSeconds(0.6f);
        transform.audio_playOneShot (mouth_watering_Crowd_Cheer_Yay);
    }

    void OnClose()
    {
        InputController.instance.DisableInputForDelay(0.5f);
        StackManager.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
    }
}
