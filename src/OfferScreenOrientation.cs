/*
 * Rearranges an offer panel between two layouts when the device orientation changes. On enable it
 * subscribes to OrientationDetector and runs ChangelayoutGroup for the current orientation. Each
 * later change stops that coroutine by name and restarts it, so only one relayout runs at a time.
 * The coroutine swaps CenterContent between a vertical and a horizontal layout group, resizes the
 * panel and its children, and moves size fitters between children.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OfferScreenOrientation : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// BundleContent and CoinContent each need a LayoutElement, a child named Text and their
	/// weekly_sale_animation child, or the layout steps throw.
	/// </summary>
	public GameObject BundleContent;
	public GameObject CoinContent;
	public GameObject MainContent;
	/// <summary>
	/// Holds the layout group that gets swapped. Its children are resized and its parent is
	/// repositioned.
	/// </summary>
	public GameObject CenterContent;

    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += new System.Action<UnityEngine.ScreenOrientation>(OrientationDetector_OnScreenOrientationChange);
		// Starting by name lets the string form of StopCoroutine in the orientation handler cancel
		// this run.
		StartCoroutine("ChangelayoutGroup", OrientationDetector.instance.currentOrientation);
    }

    private void OnDisable()
    {
		OrientationDetector.OnOrientationChanged -= new System.Action<UnityEngine.ScreenOrientation>(OrientationDetector_OnScreenOrientationChange);
	}

	private void OrientationDetector_OnScreenOrientationChange(ScreenOrientation obj)
	{
		// Stopping first keeps two runs from interleaving their waits and component swaps when the
		// orientation changes quickly.
		StopCoroutine("ChangelayoutGroup");
		StartCoroutine("ChangelayoutGroup", obj);
	}

    private IEnumerator ChangelayoutGroup(ScreenOrientation obj)
	{
		// Only LandscapeLeft counts as landscape, and LandscapeRight, Portrait and every other
		// value take the portrait branch.
		if (obj == ScreenOrientation.LandscapeLeft)
		{
			#region landscape

			transform.localScale = Vector3.one;
			// Pivot and anchors at the right middle, with x at -40, dock a 250 by 750 panel 40
			// units in from the right edge.
			transform.GetComponent<RectTransform>().pivot = new Vector2(1, 0.5f);
			transform.GetComponent<RectTransform>().anchorMin = new Vector2(1, 0.5f);
			transform.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f);
			transform.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 750);
			transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(-40, 0, 0);

			// Destroy only takes effect after the current frame, so the wait lets the horizontal
			// group go before the vertical one is added.
			Destroy(CenterContent.transform.GetComponent<HorizontalLayoutGroup>());
			yield return new WaitForSeconds(0.1f);
			CenterContent.AddComponent<VerticalLayoutGroup>();
			// AddComponent returns at once, so this second wait only delays the settings below.
			yield return new WaitForSeconds(0.1f);
			CenterContent.transform.GetComponent<VerticalLayoutGroup>().spacing = 5;
			CenterContent.transform.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
			CenterContent.transform.GetComponent<VerticalLayoutGroup>().padding.bottom = 20;

			CenterContent.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 750);
			CenterContent.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -10, 0);

			CenterContent.transform.Find("Sale-Container").GetComponent<LayoutElement>().preferredWidth = 175;
			CenterContent.transform.Find("Sale-Container").GetComponent<LayoutElement>().preferredHeight = 220;

			CoinContent.GetComponent<LayoutElement>().preferredWidth = 225;
			CoinContent.GetComponent<LayoutElement>().preferredHeight = 265;

			BundleContent.GetComponent<LayoutElement>().preferredWidth = 225;
			BundleContent.GetComponent<LayoutElement>().preferredHeight = 265;

			CenterContent.transform.Find("btn-buy").GetComponent<LayoutElement>().preferredWidth = 225;
			CenterContent.transform.Find("btn-buy").GetComponent<LayoutElement>().preferredHeight = 85;
			// This fitter is removed so the loop can give btn-buy a fresh one with both axes set
			// to preferred size.
			Destroy(CenterContent.transform.Find("btn-buy").GetComponent<ContentSizeFitter>());

			// Each child gets a fitter sized to its preferred width and height, after a 0.01 s
			// wait per child. The first wait also lets the btn-buy fitter destroyed above
			// disappear before its replacement is added.
			for (int i = 0; i < CenterContent.transform.childCount; i++)
			{
				yield return new WaitForSeconds(0.01f);
				CenterContent.transform.GetChild(i).gameObject.AddComponent<ContentSizeFitter>();
				CenterContent.transform.GetChild(i).gameObject.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
				CenterContent.transform.GetChild(i).gameObject.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			}

			// anchoredPosition is a Vector2, so only the x and y of each Vector3 here take effect.
			CoinContent.transform.Find("weekly_sale_animation(gems)").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -52.5f, -50);
			CoinContent.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 60);
			CoinContent.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 15, -60);

			BundleContent.transform.Find("weekly_sale_animation").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -60, -50);
			BundleContent.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(207, 85);
			// In landscape the bundle text sits 115 to the right and is centred, while portrait
			// moves it to 205 and right-aligns it.
			BundleContent.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector3(115, 15, -60);
			BundleContent.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;

			#endregion
		}
		else
		{
			#region portrait

			// Pivot and anchors at the bottom centre place a 710 by 396 panel with its bottom 33
			// units below the parent's bottom edge. Unlike landscape, scale is left untouched.
			transform.GetComponent<RectTransform>().pivot = new Vector2(0.5f,0);
			transform.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0);
			transform.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0);
			transform.GetComponent<RectTransform>().sizeDelta = new Vector2(710, 396);
			transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -33, 0);

			// This mirrors the landscape swap: the vertical group is destroyed and, after the
			// frame ends, a horizontal one is added.
			Destroy(CenterContent.transform.GetComponent<VerticalLayoutGroup>());
			yield return new WaitForSeconds(0.1f);
			CenterContent.AddComponent<HorizontalLayoutGroup>();
			yield return new WaitForSeconds(0.1f);
			CenterContent.transform.GetComponent<HorizontalLayoutGroup>().spacing = 5;
			CenterContent.transform.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
			CenterContent.transform.GetComponent<HorizontalLayoutGroup>().padding.right = 20;

			CenterContent.GetComponent<RectTransform>().sizeDelta = new Vector2(634, 223);
			CenterContent.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -50, 0);

			// Every child here needs a LayoutElement. Each is set to 230 by 85 and loses the
			// fitter the landscape branch gave it.
			for (int i = 0; i < CenterContent.transform.childCount; i++)
			{
				CenterContent.transform.GetChild(i).GetComponent<LayoutElement>().preferredWidth = 230;
				CenterContent.transform.GetChild(i).GetComponent<LayoutElement>().preferredHeight = 85;
				Destroy(CenterContent.transform.GetChild(i).GetComponent<ContentSizeFitter>());
			}
			// The wait lets the destroyed fitters go before btn-buy alone gets a new
			// preferred-size fitter.
			yield return new WaitForSeconds(0.1f);
			CenterContent.transform.Find("btn-buy").gameObject.AddComponent<ContentSizeFitter>();
			CenterContent.transform.Find("btn-buy").gameObject.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			CenterContent.transform.Find("btn-buy").gameObject.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
			CoinContent.transform.Find("weekly_sale_animation(gems)").GetComponent<RectTransform>().anchoredPosition = new Vector3(-40, -52.5f, -50);
			CoinContent.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(300, 60);
			CoinContent.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, -60);

			BundleContent.transform.Find("weekly_sale_animation").GetComponent<RectTransform>().anchoredPosition = new Vector3(-30, -60, -50);
			BundleContent.transform.Find("Text").GetComponent<RectTransform>().sizeDelta = new Vector2(372, 60);
			BundleContent.transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector3(205, 0, -60);
			BundleContent.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.MiddleRight;

			#endregion
		}

		yield return new WaitForSeconds(0);
	}
}
