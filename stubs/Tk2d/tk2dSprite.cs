// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSpriteCollectionData,
// tk2dSpriteDefinition): the sprite shown is kept by name. The sprite collections' art is not here, so the
// one collection holds every sprite name asked of it, each given the next id the first time it is named.
// A prefab file sets the sprite an object starts with through the field "_spriteName".
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData
{
	static readonly tk2dSpriteCollectionData shared = new tk2dSpriteCollectionData();

	readonly List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();
	readonly Dictionary<string, int> ids = new Dictionary<string, int>();

	internal static tk2dSpriteCollectionData Shared
	{
		get { return shared; }
	}

	internal int IdOf(string name)
	{
		if (name == null)
		{
			name = "";
		}
		int id;
		if (!ids.TryGetValue(name, out id))
		{
			id = definitions.Count;
			definitions.Add(new tk2dSpriteDefinition { name = name });
			ids[name] = id;
		}
		return id;
	}

	internal tk2dSpriteDefinition Definition(int id)
	{
		if (id < 0 || id >= definitions.Count)
		{
			return Definition(IdOf(""));
		}
		return definitions[id];
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] string _spriteName = "";
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] int renderLayer;

	public tk2dSpriteCollectionData Collection
	{
		get { return tk2dSpriteCollectionData.Shared; }
	}

	public int spriteId
	{
		get { return Collection.IdOf(_spriteName); }
		set { _spriteName = Collection.Definition(value).name; }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection.Definition(spriteId); }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public int SortingOrder
	{
		get { return renderLayer; }
		set { renderLayer = value; }
	}

	public int GetSpriteIdByName(string name)
	{
		return Collection.IdOf(name);
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public bool SetSprite(string spriteName)
	{
		_spriteName = spriteName ?? "";
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}
