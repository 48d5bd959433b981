/*
 * Switches an Image between a theme sprite and the sprite it had at Awake. It follows
 * EpisodeScreenManager.OnThemeChanged while enabled and applies the current episode's special flag
 * on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Theme_ImageChanges : MonoBehaviour 
{
   public Sprite ThemeImage;
   public Image ImageObject;
   private Sprite RegularImage; 
   public bool ChangeImage =true;
	
   void Awake()
	{
	    // Awake runs before OnEnable, so the original sprite is saved before any theme change
	    // replaces it.
	    RegularImage = ImageObject.sprite;
	}

	void OnEnable()
	{
	    EpisodeScreenManager.OnThemeChanged += OnThemeChanged;
		
		if (EpisodeScreenManager.instance != null)
		{
		    this.OnThemeChanged(EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode);
		}
	}
   private void OnThemeChanged(bool obj)
   {
	   // Only true selects ThemeImage; false restores the sprite captured in Awake.
	   if (ImageObject !=null)
	  	 {
		     if (obj)
				{
			       ImageObject.sprite = ThemeImage;
				}
		     else
				{
		           ImageObject.sprite = RegularImage;
				}
	  	 }
   }
	void OnDisable()
	{
		EpisodeScreenManager.OnThemeChanged -= OnThemeChanged;
	}
}
