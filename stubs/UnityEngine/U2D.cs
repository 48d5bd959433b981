// Stands in for UnityEngine.U2D: SpriteAtlas, a named set of sprites.
using System;
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		readonly List<Sprite> m_Sprites = new List<Sprite>();

		public string tag { get { return name; } }

		public int GetSprites(Sprite[] sprites)
		{
			int n = Math.Min(sprites.Length, m_Sprites.Count);
			for (int i = 0; i < n; i++) sprites[i] = m_Sprites[i];
			return n;
		}

		public int GetSprites(Sprite[] sprites, string name)
		{
			int n = 0;
			foreach (Sprite s in m_Sprites)
				if (s.name == name && n < sprites.Length) sprites[n++] = s;
			return n;
		}

		/// <summary>Stand-in only: puts a sprite into the atlas.</summary>
		public void Add(Sprite sprite) { if (sprite != null && !m_Sprites.Contains(sprite)) m_Sprites.Add(sprite); }
	}
}
