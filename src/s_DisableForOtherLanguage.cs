/*
 * Shows the renderers of the listed transforms only when the locale is English and hides them
 * otherwise. It applies the current locale on every enable and follows locale changes until
 * disabled.
 */
using UnityEngine;

public class s_DisableForOtherLanguage : MonoBehaviour
{

    public Transform[] ObjectToDisable;

    void OnEnable()
    {
        LocaleManager_Balloon.OnLocaleChangedEvent += OnLocaleChange;
        OnLocaleChange(LocaleManager_Balloon.instance.currentLocale);

    }

    void OnDisable()
    {
        LocaleManager_Balloon.OnLocaleChangedEvent -= OnLocaleChange;
    }

    void OnLocaleChange(LocaleManager_Balloon.Locales obj)
    {
        if (obj == LocaleManager_Balloon.Locales.ENGLISH)
        {
            foreach (Transform obj1 in ObjectToDisable)
            {
                // Null entries are skipped; every non-null entry needs a Renderer component.
                if (obj1 != null)
                {
                    obj1.GetComponent<Renderer>().enabled = true;
                }
            }
        }
        else
        {
            foreach (Transform obj1 in ObjectToDisable)
            {
                if (obj1 != null)
                {
                    obj1.GetComponent<Renderer>().enabled = false;
                }
            }
        }
    }
}
