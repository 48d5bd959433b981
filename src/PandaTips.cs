/*
 * Shows a timed tip for the active table objective, then flies its picture onto that objective's
 * slot. On enable the panel animation starts and the decorative image takes each active slot's
 * img-objective sprite. Three seconds later a coroutine tweens the image to each active slot with
 * iTween, shrinks the text panel and destroys this object; each tween's completion calls
 * decorativeCollect, which reveals that slot's contents.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin;

public class PandaTips : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject instead.
    /// </summary>
    public static PandaTips instance;
   
    public GameObject CakeText;
    public GameObject decorativeImg;
    public Transform TextPanel;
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
    void OnEnable()
    {
        TextPanel.GetComponent<Animator>().SetTrigger("StartAnimation");
        foreach (Transform item in GamePlayUI.instance.TableObjectiveContainer)
        {
            if (item.gameObject.activeSelf)
            {
                // Checks every order number for each active slot: 41 hides CakeText and 33 shows
                // it. Both show the decorative image with the slot's sprite at native size, so if
                // both numbers occur, the later one decides CakeText.
                for (int i = 0; i < GamePlay.instance.orderNo.Count; i++)
                {
                    if (GamePlay.instance.orderNo[i] == 41)
                    {
                        CakeText.SetActive(false);
                        decorativeImg.SetActive(true);
                        decorativeImg.GetComponent<Image>().sprite = item.Find("img-objective").GetComponent<Image>().sprite;
                        decorativeImg.GetComponent<Image>().SetNativeSize();
                        
                    }

                    if (GamePlay.instance.orderNo[i] == 33)
                    {
                        
                        CakeText.SetActive(true);
                        decorativeImg.SetActive(true);
                        
                        decorativeImg.GetComponent<Image>().sprite = item.Find("img-objective").GetComponent<Image>().sprite;
                        decorativeImg.GetComponent<Image>().SetNativeSize();
                    }
                }
            }
        }
        StartCoroutine(OnClose());
    }
    IEnumerator OnClose()
    {
        yield return new WaitForSeconds(3.0f);
        TextPanel.GetComponent<Animator>().enabled = false;
        
        // Before moving, the image is reparented under this object, anchored top-centre with a
        // bottom pivot, and its z lowered by 1 unit.
        decorativeImg.transform.SetParent(transform);
        decorativeImg.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f,1f);
        decorativeImg.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
        decorativeImg.GetComponent<RectTransform>().pivot=new Vector2(0.5f,0);
        decorativeImg.transform.position = new Vector3(decorativeImg.transform.position.x,decorativeImg.transform.position.y,decorativeImg.transform.position.z-1f);
        foreach (Transform item in GamePlayUI.instance.TableObjectiveContainer)
        {
            if (item.gameObject.activeSelf)
            {
               
                Transform Temp = item.Find("img-objective");
               
                // The completion callback receives a collectCandyComplete, and decorativeCollect
                // destroys its candySmall.
                iTween.MoveTo(decorativeImg, iTween.Hash("x", Temp.position.x, "y", Temp.position.y, "easeType", iTween.EaseType.linear, "time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "decorativeCollect", "oncompleteparams", new collectCandyComplete(decorativeImg, Temp, null, 0)));
                
            }
        }
        iTween.ScaleTo(TextPanel.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.5f));
       
        // The 0.4 s wait outlasts the 0.3 s move, so decorativeCollect runs before this object,
        // the callback target, is destroyed.
        yield return new WaitForSeconds(0.4f);
        CakeText.SetActive(false);
        Destroy(gameObject);
    }
   
    void decorativeCollect(collectCandyComplete ccc)
    {
        foreach (Transform item in GamePlayUI.instance.TableObjectiveContainer)
        {
            if (item.gameObject.activeSelf)
            {
                GamePlayUI.instance.Table.transform.Find("Image-shadow").gameObject.SetActive(true);
                item.Find("img-objective").gameObject.SetActive(true);
                item.Find("img-count-bg").gameObject.SetActive(true);
                item.Find("txt-Count").gameObject.SetActive(true);
            }
        }
        Destroy(ccc.candySmall);
    }
    
}
