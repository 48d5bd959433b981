using UnityEngine;

/// <summary>
/// Moves an object and everything under it to one layer (candies lifted over the board,
/// tutorial bubbles brought to the UI layer).
/// </summary>
public static class LayerExtention
{
	public static void SetLayerRecursively(this GameObject obj, int layer)
	{
		if (obj == null)
			return;
		obj.layer = layer;
		foreach (Transform child in obj.transform)
			SetLayerRecursively(child.gameObject, layer);
	}
}
