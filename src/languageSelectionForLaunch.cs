/*
 * Drives a launch-time language prompt that offers a default and a suggested locale, each given as
 * a language code matched against LocaleManager.instance.locales. Start labels the two buttons
 * from the matching locales, and when the suggested code has no match it pops the screen and
 * destroys itself. Each button handler blocks input for half a second and plays a tap effect. The
 * language buttons switch the locale and move the selected marker, while the other handlers act
 * after a 0.5 second Invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class languageSelectionForLaunch : MonoBehaviour {

    public string DefaultLanguageCode;
    public string SuggestedLanguageCode;

    public Image FlagImage;

    void Start(){

        // The button lookups depend on this child path; if it is absent the labels are skipped,
        // but the missing-suggestion check below still runs.
        Transform mainLanguageHolder = transform.Find ("MainContent/bottom-content");

        int pos = LocaleManager.instance.locales.FindIndex (delegate (Locale item) {
            return item.languageLocale == DefaultLanguageCode;
        });

        int pos2 = LocaleManager.instance.locales.FindIndex (delegate (Locale item) {
            return item.languageLocale == SuggestedLanguageCode;
        });

        if (mainLanguageHolder != null)
        {

            if (pos != -1)
            {
                // The default button shows languageName while the suggested one shows
                // languageTitle.
                mainLanguageHolder.Find ("btn-default/Text").GetComponent<Text>().text = LocaleManager.instance.locales[pos].languageName;
            }

            if (pos2 != -1)
            {
                mainLanguageHolder.Find ("btn-suggested/Text").GetComponent<Text>().text = LocaleManager.instance.locales[pos2].languageTitle;
            }
        }

        // A missing suggested locale ends the prompt: the screen is popped from StackManager and
        // this object is destroyed.
        if (pos2 == -1)
        {
            StackManager.instance.PopScreeen();
            Destroy (this.gameObject);
        }
    }

    public void OnSelectDefaultlanguage(Button clickedButton){

        InputController.instance.DisableInputForDelay (0.5f);  
        GameUIController.instance.OnButtonTap (clickedButton,GameUIController.ButtonTypes.blue_button_type_1,true);  

        int pos = LocaleManager.instance.locales.FindIndex (delegate (Locale item) {
            return item.languageLocale == DefaultLanguageCode;
        });
        if (pos != -1)
        {
            LocaleManager.instance.ChangeLocale (LocaleManager.instance.locales [pos], false);
            // The marker is turned on for this button and off on its sibling, found through the
            // shared parent, so only one shows at a time.
            clickedButton.transform.Find("img-selected").gameObject.SetActive (true);
            clickedButton.transform.parent.Find("btn-suggested/img-selected").gameObject.SetActive(false);

        }

    }

    public void OnSelectSuggestedLangage(Button clickedButton){

        InputController.instance.DisableInputForDelay (0.5f);  
        GameUIController.instance.OnButtonTap (clickedButton,GameUIController.ButtonTypes.blue_button_type_1,true);  

        int pos = LocaleManager.instance.locales.FindIndex (delegate (Locale item) {
            return item.languageLocale == SuggestedLanguageCode;
        });


        if (pos != -1)
        {
            LocaleManager.instance.ChangeLocale (LocaleManager.instance.locales [pos], false);
            clickedButton.transform.Find("img-selected").gameObject.SetActive (true);
            clickedButton.transform.parent.Find("btn-default/img-selected").gameObject.SetActive(false);
        }
    }

    public void OnSelectOtherLanguages(Button clickedButton){

        InputController.instance.DisableInputForDelay (0.5f);  
        GameUIController.instance.OnButtonTap (clickedButton,GameUIController.ButtonTypes.None,true);  
        // The spawn is delayed 0.5 seconds, the same span for which input stays disabled.
        Invoke ("CallSelectLanguage",0.5f);  
    }

    // Main screen called action
    public void OnClosePressed(Button clickedButton){
        InputController.instance.DisableInputForDelay (0.5f);  
        GameUIController.instance.OnButtonTap (clickedButton,GameUIController.ButtonTypes.close_button,true);  
        Invoke ("OnClose",0.5f);  
    }

    void OnClose(){
        StackManager.instance.OnBackButtonPressed (true);  
    }

    void CallSelectLanguage(){
        StackManager.instance.SpawnUIScreen ("SelectLanguage", false, 0.7f);   
    }
}
