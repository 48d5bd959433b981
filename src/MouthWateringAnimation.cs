/*
 * When enabled, shows a random one of eight ice-cream sprites. A tenth of a second later it shows
 * a praise text with its sound: scrumptious or mouthwatering, decided by a roll and by a counter
 * on GamePlayUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MouthWateringAnimation : MonoBehaviour
{
    public Image imgToSet;
    public Text txtSatsfaction;
    [SerializeField] private List<Sprite> iceCreamImages = new List<Sprite>();
    void OnEnable()
    {
        // The int overload of Random.Range excludes its maximum, so RandomImage is 1 to 8 and the
        // list needs at least eight sprites. Sprite 3 is also moved to y = -30.
        int RandomImage = Random.Range(1, 9);
        imgToSet.sprite = iceCreamImages[RandomImage - 1];
        imgToSet.SetNativeSize();
        if(RandomImage == 3){
            imgToSet.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(imgToSet.transform.GetComponent<RectTransform>().anchoredPosition.x ,-30f);
        }
        Invoke("SetSatisfactionText",0.1f);
    }


    private void SetSatisfactionText(){
        // The roll is 1 to 99, so only 81 to 99, 19 of the 99 values, give mouthwatering without
        // the forced roll.
        int random = Random.Range(1, 100);
        // Every fourth call forces a roll of 81..99, so "mouthwatering" is guaranteed, and the
        // counter resets. A counter of 0 does not force it.
        if(GamePlayUI.instance.scrumptiousCount > 0 && GamePlayUI.instance.scrumptiousCount%4 == 0){
            random = Random.Range(81, 100);
            GamePlayUI.instance.scrumptiousCount = 0;
        }
        if(random > 80){
            txtSatsfaction.text = LocaleManager.instance.GetTextFromID("txt_mouthwatering");
            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.mouthwateringSound,0.4f,false));
        }else{
            // Only scrumptious results raise the counter, and an unforced mouthwatering does not
            // reset it. So scrumptious twice, mouthwatering, then scrumptious twice reaches 4 and
            // forces the next call.
            GamePlayUI.instance.scrumptiousCount++;
            txtSatsfaction.text = LocaleManager.instance.GetTextFromID("txt_scrumptious");
            StartCoroutine(GamePlay.instance.PlayClip(GamePlaySounds.instance.scrumptiousSound,0.4f,false));
        }
    }
}
