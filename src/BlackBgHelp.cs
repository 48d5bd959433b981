using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;

/// <summary>
/// The dim layer of a tutorial step (prefab Prefabs/GamePlay/BlackBgHelp). The step tells it which
/// cells stay lit and where its dialog and the dialog's tag sit in each orientation; on a turn of
/// the screen the layer moves them there.
/// </summary>
public class BlackBgHelp : MonoBehaviour
{
	public static BlackBgHelp instance;

	public Vector2 PortraitPosition;
	public Vector2 LandScapePosition;
	public Vector2 PortraitTagPosition;
	public Vector2 LandScapeTagPosition;
	public Vector3 introPortraitPosition;
	public Vector3 introLandScapePosition;
	/// <summary>Levels whose dialog tag is turned over in landscape, to point the other way.</summary>
	public List<int> TagRotationChangeLevels = new List<int>();

	/// <summary>How far a lit cell's background is brought forward, in front of the dim layer.</summary>
	public float litCellZ = -2f;

	private readonly List<BlockManager> litBlocks = new List<BlockManager>();
	private readonly Dictionary<GameObject, Vector3> highlightScales = new Dictionary<GameObject, Vector3>();

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
	}

	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
	}

	/// <summary>
	/// Keeps the given cells lit: their background boxes come forward in front of the dim layer.
	/// The step lifts the cells and their candies itself.
	/// </summary>
	public void BlackBgBlock(List<BlockManager> blocks)
	{
		Transform dim = Child(transform, "BlackBg");
		if (dim != null)
		{
			SpriteRenderer sr = dim.GetComponent<SpriteRenderer>();
			if (sr != null)
				sr.enabled = true;
		}
		foreach (BlockManager block in blocks)
		{
			if (block == null || block._Block == null || litBlocks.Contains(block))
				continue;
			litBlocks.Add(block);
			Transform box = Child(block._Block, "BgBox(Clone)");
			if (box != null)
				box.localPosition = new Vector3(box.localPosition.x, box.localPosition.y, litCellZ);
		}
	}

	/// <summary>
	/// Puts the lit cells' backgrounds back on the board plane.
	/// </summary>
	public void BlackBgBlockDisable()
	{
		foreach (BlockManager block in litBlocks)
		{
			if (block == null || block._Block == null)
				continue;
			Transform box = Child(block._Block, "BgBox(Clone)");
			if (box != null)
				box.localPosition = new Vector3(box.localPosition.x, box.localPosition.y, 0f);
		}
		litBlocks.Clear();
	}

	/// <summary>
	/// Pulses the two candies to show the swap the player should make, until stopCandyHighlight
	/// gets the same two.
	/// </summary>
	public IEnumerator candyHighlight(GameObject first, GameObject second)
	{
		GameObject[] candies = { first, second };
		foreach (GameObject c in candies)
		{
			if (c != null && !highlightScales.ContainsKey(c))
				highlightScales.Add(c, c.transform.localScale);
		}
		float t = 0f;
		while (IsHighlighted(first) || IsHighlighted(second))
		{
			t += Time.deltaTime;
			// 10% larger at the top of each 0.8 s pulse.
			float k = 1f + 0.1f * Mathf.Abs(Mathf.Sin(t * Mathf.PI / 0.8f));
			foreach (GameObject c in candies)
			{
				if (IsHighlighted(c))
					c.transform.localScale = highlightScales[c] * k;
			}
			yield return null;
		}
	}

	public void stopCandyHighlight(GameObject first, GameObject second)
	{
		foreach (GameObject c in new GameObject[] { first, second })
		{
			if (c == null || !highlightScales.ContainsKey(c))
				continue;
			c.transform.localScale = highlightScales[c];
			highlightScales.Remove(c);
		}
	}

	bool IsHighlighted(GameObject c)
	{
		return c != null && highlightScales.ContainsKey(c);
	}

	/// <summary>
	/// Moves the step's dialogs (the siblings with a "tag" child) and any intro box to the
	/// positions stored for the new orientation.
	/// </summary>
	void OnOrientationChanged(ScreenOrientation orientation)
	{
		if (transform.parent == null)
			return;
		bool landscape = orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight;
		foreach (Transform sibling in transform.parent)
		{
			if (sibling == transform || !sibling.gameObject.activeSelf)
				continue;
			RectTransform rect = sibling.GetComponent<RectTransform>();
			if (rect == null)
				continue;
			if (sibling.name.ToLower().Contains("intro"))
			{
				rect.anchoredPosition3D = landscape ? introLandScapePosition : introPortraitPosition;
				continue;
			}
			Transform tag = Child(sibling, "tag");
			if (tag == null)
				continue;
			rect.anchoredPosition = landscape ? LandScapePosition : PortraitPosition;
			RectTransform tagRect = tag.GetComponent<RectTransform>();
			if (tagRect != null)
			{
				tagRect.anchoredPosition = landscape ? LandScapeTagPosition : PortraitTagPosition;
				if (TagRotationChangeLevels.Contains(UserProfile.CurrentLevel))
					tagRect.localEulerAngles = new Vector3(0f, 0f, landscape ? 180f : 0f);
			}
		}
	}

	/// <summary>
	/// The direct child of that name, or null; unlike Find, never stands in a missing one.
	/// </summary>
	static Transform Child(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
				return child;
		}
		return null;
	}
}
