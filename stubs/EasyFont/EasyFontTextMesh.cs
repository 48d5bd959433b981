// Stand-in for EasyFont's EasyFontTextMesh: a text mesh component keeping its text and colours (no mesh is
// built here, so refreshing the mesh has nothing to do).
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	[SerializeField] string _privateText = "";
	[SerializeField] Color _privateFontColorTop = Color.white;
	[SerializeField] Color _privateFontColorBottom = Color.white;
	[SerializeField] Color _privateOutlineColor = Color.black;

	public string text
	{
		get { return _privateText; }
		set { _privateText = value ?? ""; }
	}

	public Color FontColorTop
	{
		get { return _privateFontColorTop; }
		set { _privateFontColorTop = value; }
	}

	public Color OutlineColor
	{
		get { return _privateOutlineColor; }
		set { _privateOutlineColor = value; }
	}

	/// <summary>Sets the top and bottom font colours together.</summary>
	public void SetColor(Color color)
	{
		_privateFontColorTop = color;
		_privateFontColorBottom = color;
	}

	public void RefreshMeshEditor()
	{
	}
}
