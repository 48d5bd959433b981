/*
 * When enabled, builds the level-start objective panel by copying what the gameplay HUD shows. For
 * each active entry under GamePlayUI's objective, table, boss and dustbin containers, it clones
 * one of three templates, fills the clone with the entry's sprite and count, and switches which
 * template group and hint message are visible. A later loop can hide a group or replace a message
 * that an earlier loop set. At the end it moves the object named "Board" and tweens it in after a
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LevelObjective : MonoBehaviour
{
    /// <summary>
    /// Singleton reference, held by the first LevelObjective to run Awake.
    /// </summary>
    public static LevelObjective instance;
    /// <summary>
    /// Prototype for standard objective rows; clones go under its parent, and that parent's active
    /// flag decides whether the standard group is visible.
    /// </summary>
    public Transform ObjectiveTemplate;
    /// <summary>
    /// Prototype for table-mode objectives; its parent container is shown only when a table entry
    /// is active.
    /// </summary>
    public Transform ModeObjectivesTemplate;
    /// <summary>
    /// Prototype for boss-mode icons; its parent container is shown by the first active boss entry.
    /// </summary>
    public Transform BossObjectivesTemplate;
    public GameObject moleimg;
    public GameObject yetiimg;
    /// <summary>
    /// Hint label whose text ID and position the loops overwrite.
    /// </summary>
    public GameObject MsgText;


    /// <summary>
    /// Keeps the first instance and destroys the whole GameObject of any later duplicate.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Runs the build each time the object becomes active, not once per lifetime.
    /// </summary>
    void OnEnable()
    {
        ShowLevelObjective();
    }

    void ShowLevelObjective()
    {
        // Numbers the clones and, in the boss loop, indexes ColorToDisplayForBoss at i - 1. It
        // carries over from the first loop: with two active standard objectives, the boss loop
        // starts at i = 3 and reads index 2.
        int i = 1;
        // Without the HUD nothing is cloned, but the board move below still runs.
        if (GamePlayUI.instance != null)
        {
            foreach (Transform item in GamePlayUI.instance.ObjectiveRoot)
            {
                if (item != null && item.gameObject.activeSelf)
                {
                    ObjectiveTemplate.parent.gameObject.SetActive(true);
                    BossObjectivesTemplate.parent.gameObject.SetActive(false);
                    ModeObjectivesTemplate.parent.gameObject.SetActive(false);
                    // When orderNo contains 47, a different hint ID is used and the icon below is
                    // resized and shifted down.
                    if (GamePlay.instance.orderNo.Contains(47))
                    {
                        MsgText.GetComponent<Text>().setTextWithID("txtJellyHint2");
                    }
                    else
                    {
                        MsgText.GetComponent<Text>().setTextWithID("txt_levelObj");
                    }
                    Transform obj = Instantiate(ObjectiveTemplate) as Transform;
                    obj.SetParent(ObjectiveTemplate.parent);
                    obj.name = "Objective_Template" + (i);
                    obj.localScale = Vector3.one;
                    // The clone's first child holds the icon and its second the count; both are
                    // copied from the HUD entry's "img-objective" and "txt-Count" children.
                    obj.GetChild(0).GetComponent<Image>().sprite = item.Find("img-objective").GetComponent<Image>().sprite;
                    if (GamePlay.instance.orderNo.Contains(47))
                    {
                        obj.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(78f, 61);
                        obj.GetChild(0).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -18f, 0);
                    }
                    // The count is copied as the displayed string, not parsed.
                    obj.GetChild(1).GetComponent<Text>().text = item.Find("txt-Count").GetComponent<Text>().text;
                    obj.GetChild(1).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -20f, 0); ;
                    obj.gameObject.SetActive(true);
                    i++;

                }


            }
            // Each active table entry hides the standard and boss groups, moves the message to y =
            // -90 and shows the mode group.
            foreach (Transform item in GamePlayUI.instance.TableObjectiveContainer)
            {
                if (item != null && item.gameObject.activeSelf)
                {
                    ObjectiveTemplate.parent.gameObject.SetActive(false);
                    BossObjectivesTemplate.parent.gameObject.SetActive(false);
                    MsgText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -90f);
                    ModeObjectivesTemplate.parent.gameObject.SetActive(true);
                    Transform obj = Instantiate(ModeObjectivesTemplate) as Transform;
                    obj.SetParent(ModeObjectivesTemplate.parent);
                    obj.localScale = Vector3.one;
                    obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 37);
                    obj.GetChild(1).GetComponent<Image>().sprite = item.Find("img-objective").GetComponent<Image>().sprite;
                    obj.GetChild(1).GetComponent<Image>().SetNativeSize();
                    // The sprite name picks the message. "objParachute" keeps whatever message was
                    // already set, and any name not listed uses txt_levelObj_1.
                    if (obj.GetChild(1).GetComponent<Image>().sprite.name == "special-object")
                    {
                        MsgText.GetComponent<Text>().setTextWithID("txt_levelObj_3");
                    }
                    else if (obj.GetChild(1).GetComponent<Image>().sprite.name == "objRinggg")
                    {
                        MsgText.GetComponent<Text>().setTextWithID("txt_levelObj_2");
                    }
                    else if (obj.GetChild(1).GetComponent<Image>().sprite.name == "pretzelJar")
                    {
                        MsgText.GetComponent<Text>().setTextWithID("txt_levelObj");
                    }
                    else if (obj.GetChild(1).GetComponent<Image>().sprite.name == "objParachute")
                    {

                    }
                    else
                    {
                        MsgText.GetComponent<Text>().setTextWithID("txt_levelObj_1");
                    }
                    obj.gameObject.SetActive(true);


                }


            }

            // Makes the portrait, message and group switch happen only for the first active boss
            // entry.
            bool chkForSpecialMode = true;
            foreach (Transform item in GamePlayUI.instance.BossObjectiveContainer)
            {
                if (item != null && item.gameObject.activeSelf)
                {
                    if (chkForSpecialMode)
                    {
                        // A CharacterName other than Mole or Yeti leaves both portraits and the
                        // message unchanged, but the group switch below still happens.
                        if (GamePlayUI.instance.CharacterName == "Mole")
                        {
                            moleimg.SetActive(true);
                            yetiimg.SetActive(false);
                            MsgText.GetComponent<Text>().setTextWithID("txt_levelObj_4");
                        }
                        else if (GamePlayUI.instance.CharacterName == "Yeti")
                        {
                            moleimg.SetActive(false);
                            yetiimg.SetActive(true);
                            if (GamePlay.instance.isSmallYetiMode)
                            {
                                MsgText.GetComponent<Text>().setTextWithID("txtLittleYetiLvlStart");
                            }
                            else
                            {
                                MsgText.GetComponent<Text>().setTextWithID("txtYetiHint4");
                            }
                        }
                        chkForSpecialMode = false;
                        ObjectiveTemplate.parent.gameObject.SetActive(false);
                        MsgText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -90f);
                        ModeObjectivesTemplate.parent.gameObject.SetActive(false);
                        BossObjectivesTemplate.parent.gameObject.SetActive(true);
                    }
                    Transform obj = Instantiate(BossObjectivesTemplate) as Transform;
                    obj.SetParent(BossObjectivesTemplate.parent);
                    obj.name = "Objective_Template" + (i);
                    obj.localScale = Vector3.one;
                    if (GamePlay.instance.isSmallYetiMode == false)
                    {
                        // The themed "_T" sprite is used only when the running special theme
                        // equals CurrentTheme and this colour equals ThemedCandyNo parsed as an
                        // int. For example, ThemedCandyNo "3" with colour 3 gives "Candy_3_T",
                        // while colour 5 gives "Candy_5".
                        if (UserProfile.instance.GetCurrentRunningSpecialTheme() == UserProfile.CurrentTheme
                            && GamePlay.instance.ColorToDisplayForBoss[i - 1] == int.Parse(GamePlay.instance.ThemedCandyNo))
                        {
                            obj.GetChild(0).GetComponent<Image>().sprite =
                                SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_" + GamePlay.instance.ThemedCandyNo + "_T");
                        }
                        else
                        {
                            obj.GetChild(0).GetComponent<Image>().sprite =
                            SpriteLoader.GetSpriteFromSheet("Game-Objectives", "Candy_" + GamePlay.instance.ColorToDisplayForBoss[i - 1]);
                        }

                        obj.gameObject.SetActive(true);
                    }
                    else if (GamePlay.instance.isSmallYetiMode == true)
                    {
                        // Small-yeti mode shows a single yeti icon with smallYetiCounter as its
                        // count, and the break stops any further clones.
                        obj.GetChild(0).GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "yati-objective-image");
                        obj.GetChild(1).GetComponent<Text>().text = GamePlay.instance.smallYetiCounter.ToString();
                        obj.GetChild(1).gameObject.SetActive(true);
                        obj.gameObject.SetActive(true);
                        break;
                    }


                    i++;

                }
                else if (GamePlay.instance.isSmallYetiMode == true)
                {


                    // In small-yeti mode an inactive entry builds the same single icon, so the
                    // first child of the container yields exactly one icon whether or not it is
                    // active.
                    Transform obj = Instantiate(BossObjectivesTemplate) as Transform;
                    obj.SetParent(BossObjectivesTemplate.parent);
                    obj.name = "Objective_Template" + (i);
                    obj.localScale = Vector3.one;
                    obj.GetChild(0).GetComponent<Image>().sprite = SpriteLoader.GetSpriteFromSheet("Game-Objectives", "yati-objective-image");
                    obj.GetChild(1).GetComponent<Text>().text = GamePlay.instance.smallYetiCounter.ToString();
                    obj.GetChild(1).gameObject.SetActive(true);
                    obj.gameObject.SetActive(true);
                    break;
                }

            }

            foreach (Transform item in GamePlayUI.instance.dustbinContainer)
            {
                if (item != null && item.gameObject.activeSelf)
                {
                    Transform obj = Instantiate(ObjectiveTemplate) as Transform;
                    // The check looks at the second child of the container's first entry, not the
                    // current item, so it admits all dustbin entries or none.
                    if (GamePlayUI.instance.dustbinContainer.GetChild(0).GetChild(1).gameObject.activeInHierarchy)
                    {
                        obj.SetParent(ObjectiveTemplate.parent);
                        obj.localScale = Vector3.one;
                        obj.GetChild(0).GetComponent<Image>().sprite = item.Find("img-objective").GetComponent<Image>().sprite;
                        obj.GetChild(1).GetComponent<Text>().text = item.Find("txt-Count").GetComponent<Text>().text;
                        obj.gameObject.SetActive(true);
                    }

                }


            }

        }
        // The target x is 2.1 in LandscapeLeft and 0 otherwise, and it is always 0 on the intro
        // level. The level is compared as text against Constants.introLevelNo.
        float chkx = 0;
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            if (!UserProfile.CurrentLevel.ToString().Equals(Constants.introLevelNo))
            {
                chkx = 2.1f;
            }
        }
        // Outside the intro level the board is first snapped to y = -1.3, keeping its x. After 3 s
        // it tweens only local x to chkx over 0.3 s, overshooting slightly with easeOutBack.
        GameObject held = GameObject.Find("Board").gameObject;
        if (!UserProfile.CurrentLevel.ToString().Equals(Constants.introLevelNo))
        {
            held.transform.localPosition = new Vector3(held.transform.localPosition.x, -1.3f, 0);
        }
        iTween.MoveTo(held,
           iTween.Hash("local", true,
           "delay", 3f,
           "x", chkx,
           "time", 0.3f,
            "easetype", iTween.EaseType.easeOutBack));

    }
}
