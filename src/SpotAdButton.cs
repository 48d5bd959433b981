/*
 * Shows a cross-promotion icon on a button and opens the other-games screen when it is tapped. On
 * enable it reloads the banner sprites if the loaded image count differs from the expected count.
 * Unless isCallMainScreen leaves setup to CallinMainScreen, it then takes an index from
 * SpotAdsManager, subscribes to its update event and swaps the image through ChangeSpotAds. The
 * game name label is shown only for the "EN" locale, and OnDisable drops both event subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;
using System.Linq;

public class SpotAdButton : MonoBehaviour
{
	int NavigateURLIndex;
	public bool isCallMainScreen = true;
	public Sprite Spritegummy, Spriteballoonparaise, Spritefruit, Spritecc;
	bool animationCalledFromEnable = false;

	[SerializeField]
	Transform GameName;
	[SerializeField]
	GameObject ButtonShine;

	private void OnEnable()
	{
		// Sums images over all loaded entries; e.g. 6 loaded against 8 expected reloads from
		// "Banners".
		if (DataBaseManager.instance != null && CrossPromotionBannerManager.Instance != null && CrossPromotionBannerManager.Instance.spotAdSpriteList.Sum(f => f.ImageList.Count) != DataBaseManager.instance.numberOfImagesToDownload)
		{
			CrossPromotionBannerManager.Instance.LoadSpotAdSprites("Banners");
		}
		if (isCallMainScreen == false)
		{
			SpotAdsManager.Instance.DisplayIndexinScreen(false);
			SpotAdsManager.OnSpotAdsUpdate += SpotAdsManager_OnSpotAdsUpdate;
			// DisplayIndexinScreen(false) raises no OnSpotAdsUpdate, so the image is refreshed
			// directly.
			ChangeSpotAds();
		}
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		GameName.gameObject.SetActive(false);
		if (LocaleManager.instance.currentLocale.languageLocale == "EN")
		{
			GameName.gameObject.SetActive(true);
		}
		animationCalledFromEnable = true;
	}

	/// <summary>
	/// Waits 2 seconds after an enable, otherwise 4, then plays "circle_out" on the button and 0.3
	/// seconds later on the name.
	/// </summary>
	IEnumerator AnimateButton()
	{
		if (animationCalledFromEnable)
		{

			yield return new WaitForSeconds(2f);

		}

		else
		{
			yield return new WaitForSeconds(4f);
		}
		transform.GetComponent<Animator>().Play("circle_out");

		yield return new WaitForSeconds(0.3f);
		GameName.GetComponent<Animator>().Play("circle_out");

	}

	/// <summary>
	/// A 9-second cycle that restarts itself by name, so StopCoroutine with the same string ends
	/// it.
	/// </summary>
	IEnumerator HightlightSpotAdButton()
	{
		yield return new WaitForSeconds(1f);
		ButtonShine.SetActive(true);
		GameName.GetComponent<Animator>().Play("circle_popup");
		yield return new WaitForSeconds(2f);
		ButtonShine.SetActive(false);
		yield return new WaitForSeconds(2f);
		GameName.GetComponent<Animator>().Play("Default");
		yield return new WaitForSeconds(4f);
		StartCoroutine("HightlightSpotAdButton");
	}

	public void CallinMainScreen()
	{
		SpotAdsManager.Instance.DisplayIndexinScreen(false);
		SpotAdsManager.OnSpotAdsUpdate += SpotAdsManager_OnSpotAdsUpdate;
		ChangeSpotAds();
	}

	private void SpotAdsManager_OnSpotAdsUpdate()
	{
		ChangeSpotAds();
	}

	private void OnDisable()
	{
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
		SpotAdsManager.OnSpotAdsUpdate -= SpotAdsManager_OnSpotAdsUpdate;
	}

	void OnLocaleChanged(Locale locale)
	{
		GameName.gameObject.SetActive(false);
		if (locale.languageLocale == "EN")
		{
			GameName.gameObject.SetActive(true);
		}
	}

	void ChangeSpotAds()
	{
		if (GameEditor.withCreator == false)
		{
			if (SpotAdsManager.Instance != null && SpotAdsManager.Instance.IsBannerDownloaded)
			{
				NavigateURLIndex = SpotAdsManager.Instance.DisplaySpotAdIndex;
				// An index of -1 hides the button, which also runs OnDisable and unsubscribes.
				if (NavigateURLIndex > -1)
				{
					List<SpotAdIconAndBanner> temp = CrossPromotionBannerManager.Instance.spotAdSpriteList.FindAll(f => f.ImageType == "Icon");

					if (temp != null && temp.Count > NavigateURLIndex)
					{
						// An index past the display list falls back to 0, e.g. index 3 with 5
						// icons but 3 entries.
						if (NavigateURLIndex < 0 || NavigateURLIndex > (SpotAdsManager.Instance.lstSpotAdsDisplay.Count - 1))
						{
							NavigateURLIndex = 0;
						}
						// Icons are matched by name, not position; with no match the current image
						// is kept.
						SpotAdIconAndBanner icon = temp.Find(f => f.GameName == SpotAdsManager.Instance.lstSpotAdsDisplay[NavigateURLIndex].ApplicationName);
						Sprite sprite = icon != null ? icon.ImageList[0] : null;
						if (sprite != null)
						{
							GetComponent<Image>().sprite = sprite;
						}
					}
				}
				else {
					gameObject.SetActive(false);
				}
			}
		}
	}

	public void OnDownloadPressed(Button btn)
	{
		
		if (InputController.canInput)
		{
			InputController.instance.DisableInputForDelay(1f);
			GameUIController.instance.OnButtonTap(btn);
			// The 1-second input block covers this 0.5-second delay.
			Invoke("NavigateToURL", 0.5f);
		}
	}
	void NavigateToURL()
	{
		StackManager.instance.SpawnUIScreen("TryOtherGameScreen", false);
	}
}
