// Stands in for Unity's AssetBundle: a bundle is a folder on disk (or a missing one, which loads as null); text assets are read from its files, other assets are blank ones of that name.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		string m_Folder;

		/// <summary>The bundle at that path when a folder of that name exists, else null (with an error
		/// logged, as Unity does for a bundle it cannot read).</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			AssetBundle b = new AssetBundle();
			b.m_Folder = path;
			b.name = Path.GetFileName(path.TrimEnd('/', '\\'));
			s_Loaded.Add(b);
			return b;
		}

		public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
		public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) { return LoadFromFile(path); }

		/// <summary>The file for an asset name: the exact name, or the name with any extension.</summary>
		string FileFor(string assetName)
		{
			if (m_Folder == null || string.IsNullOrEmpty(assetName)) return null;
			string exact = Path.Combine(m_Folder, assetName);
			if (File.Exists(exact)) return exact;
			string dir = Path.GetDirectoryName(exact);
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(assetName);
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == stem || Path.GetFileNameWithoutExtension(f) == Path.GetFileNameWithoutExtension(stem)) return f;
			return null;
		}

		public bool Contains(string name) { return FileFor(name) != null; }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

		/// <summary>Null when the bundle has no such file; a TextAsset with the file's content for
		/// text; for other types a blank asset of that name (a prefab through Resources' reader when
		/// the file is one).</summary>
		public Object LoadAsset(string name, Type type)
		{
			string file = FileFor(name);
			if (file == null) return null;
			if (type == typeof(TextAsset) || (type == typeof(Object) && !file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)))
				return TextAsset.FromFile(file);
			Object blank = Resources.BlankAsset(type == typeof(Object) ? typeof(GameObject) : type, Path.GetFileNameWithoutExtension(file));
			return blank;
		}
	}
}
