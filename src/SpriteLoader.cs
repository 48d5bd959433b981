using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites of the shared sprite sheets ("CommonIcons", "Game-Objectives"), loaded from
/// Resources/Sprites/&lt;sheet&gt;/&lt;sprite&gt; once and then kept.
/// </summary>
public static class SpriteLoader
{
	static readonly Dictionary<string, Sprite> loaded = new Dictionary<string, Sprite>();

	public static Sprite GetSpriteFromSheet(string sheetName, string spriteName)
	{
		string key = sheetName + "/" + spriteName;
		Sprite sprite;
		if (loaded.TryGetValue(key, out sprite) && sprite != null)
			return sprite;
		sprite = Resources.Load<Sprite>("Sprites/" + key);
		if (sprite == null)
			Debug.LogWarning("SpriteLoader: no sprite " + key);
		else
			loaded[key] = sprite;
		return sprite;
	}
}
