/*
 * Keeps a flag sprite in step with the current locale. On enable it subscribes to locale changes
 * and applies the current locale at once; each change sets the sprite named after the locale.
 */
using UnityEngine;
using LannoLin.Controllers;

public class s_country_Flag : MonoBehaviour
{
    public tk2dSprite FlagObject;

    void OnEnable()
    {
        LocaleManager_Balloon.OnLocaleChangedEvent += OnLocaleChanged;
        OnLocaleChanged(LocaleManager_Balloon.instance.currentLocale);
    }

    void OnLocaleChanged(LocaleManager_Balloon.Locales obj)
    {
        // Sprite names must match the locale enum names, and the check skips setting a sprite that
        // is already shown.
        if (FlagObject.CurrentSprite.name != obj.ToString())
        {
            FlagObject.SetSprite(obj.ToString());
        }
    }

    void OnDisable()
    {
        LocaleManager_Balloon.OnLocaleChangedEvent -= OnLocaleChanged;
    }
}
