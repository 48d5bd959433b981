/*
 * Restyles the gameplay HUD about one second after the component is enabled, choosing either the
 * hard or the regular set of serialized sprites for the power corner, star bar, disabled stars and
 * moves icon. It also sets a matching colour and outline on the moves text. The hard set is chosen
 * when the current level is in the profile's hard-level list. It is also chosen when a special
 * theme is running outside a special episode and the tournament manager lists the level as hard.
 * Child objects are looked up by name and path, so the hierarchy must keep those names or the
 * lookups fail.
 */
using LannoLin;
using UnityEngine;
using UnityEngine.UI;


public class SetGamePlayUIHardLevel : MonoBehaviour {

    [SerializeField]
    private Image powerCornerBg;

    [SerializeField]
    private Transform starPanel;

    [SerializeField]
    private Image movesIcon;

    [SerializeField]
    private Sprite powerCorner;

    [SerializeField]
    private Sprite powerCornerHard;

    [SerializeField]
    private Sprite starDisabled;

    [SerializeField]
    private Sprite starDisabledHard;

    [SerializeField]
    private Sprite movesImg;

    [SerializeField]
    private Sprite movesImgHard;

    [SerializeField]
    private Sprite starBar;

    [SerializeField]
    private Sprite starBarHard;

	void OnEnable () {
        // Invoke calls SetUI by its string name, so renaming the method stops it from running
        // without any error; the one-second delay means the level and theme state is read at that
        // later moment.
        Invoke("SetUI", 1f);
    }

    private void SetUI()
    {
        bool isSpecialTheme = false;
        // The episode manager null check comes before the EpisodeData access, so a missing episode
        // screen just leaves isSpecialTheme false.
        if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && EpisodeScreenManager.instance != null && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && Singleton<TournamentManager>.Instance.HardLevels.Contains(UserProfile.CurrentLevel))
        {
            isSpecialTheme = true;
        }
        
        if (UserProfile.instance.HardLevelDataFromList.Contains(UserProfile.CurrentLevel) || isSpecialTheme)
        {
            powerCornerBg.GetComponent<Image>().sprite = powerCornerHard;
            starPanel.Find("star-bar/Image").GetComponent<Image>().sprite = starBarHard;
            starPanel.Find("star-1-disable").GetComponent<Image>().sprite = starDisabledHard;
            starPanel.Find("star-2-disable").GetComponent<Image>().sprite = starDisabledHard;
            starPanel.Find("star-3-disable").GetComponent<Image>().sprite = starDisabledHard;
            movesIcon.GetComponent<Image>().sprite = movesImgHard;
            movesIcon.transform.parent.Find("Text-Moves").GetComponent<Text>().color = HexToColor("0a4063");
            movesIcon.transform.parent.Find("Text-Moves").GetComponent<Outline>().enabled = true;
        }
        else
        {
            powerCornerBg.GetComponent<Image>().sprite = powerCorner;
            starPanel.Find("star-bar/Image").GetComponent<Image>().sprite = starBar;
            starPanel.Find("star-1-disable").GetComponent<Image>().sprite = starDisabled;
            starPanel.Find("star-2-disable").GetComponent<Image>().sprite = starDisabled;
            starPanel.Find("star-3-disable").GetComponent<Image>().sprite = starDisabled;
            movesIcon.GetComponent<Image>().sprite = movesImg;
            movesIcon.transform.parent.Find("Text-Moves").GetComponent<Text>().color = HexToColor("383A3A");
            movesIcon.transform.parent.Find("Text-Moves").GetComponent<Outline>().enabled = false;
        }
    }

    /// <summary>
    /// Parses RRGGBB or RRGGBBAA hex, with an optional leading '#', into a Color32, and returns
    /// magenta for strings shorter than six characters; for example "0a4063" gives (10, 64, 99,
    /// 255).
    /// </summary>
    private Color32 HexToColor(string hex)
    {
        if (hex.Length < 6)
            return Color.magenta;

        hex = hex.Replace("#", string.Empty);
        byte a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte c = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        // Alpha stays fully opaque unless an eighth hex digit pair supplies it.
        byte d = 255;
        if (hex.Length == 8)
        {
            d = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }

        return new Color32(a, b, c, d);
    }
}
