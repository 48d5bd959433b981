// Stand-in for UnityEngine.PlayerPrefs: a key/value store (int, float, string) kept in the file
// "PlayerPrefs.json" under Application.persistentDataPath. Changes are written at the end of each frame,
// on Save, and when the process ends; the store is read again when persistentDataPath changes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static readonly object s_lock = new object();
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		static string s_loadedFrom;
		static bool s_dirty;
		static bool s_hooked;

		static string FilePath(string folder)
		{
			return Path.Combine(folder, FileName);
		}

		/// <summary>Makes sure the store in memory is the one of the current persistent folder.</summary>
		static void Sync()
		{
			string folder = Application.persistentDataPath;
			if (folder == s_loadedFrom)
				return;
			if (s_dirty && s_loadedFrom != null)
				Write(s_loadedFrom);
			s_values.Clear();
			s_dirty = false;
			s_loadedFrom = folder;
			if (!s_hooked)
			{
				s_hooked = true;
				AppDomain.CurrentDomain.ProcessExit += (s, e) => FlushIfDirty();
			}
			string path = FilePath(folder);
			if (!File.Exists(path))
				return;
			try
			{
				JObject o = JObject.Parse(File.ReadAllText(path));
				foreach (JProperty p in o.Properties())
				{
					JToken v = p.Value;
					if (v.Type == JTokenType.Integer)
						s_values[p.Name] = (int)v;
					else if (v.Type == JTokenType.Float)
						s_values[p.Name] = (float)v;
					else
						s_values[p.Name] = (string)v;
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
			}
		}

		static void Write(string folder)
		{
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> kv in s_values)
			{
				if (kv.Value is int)
					o[kv.Key] = (int)kv.Value;
				else if (kv.Value is float)
					o[kv.Key] = new JValue((double)(float)kv.Value);
				else
					o[kv.Key] = (string)kv.Value;
			}
			try
			{
				Directory.CreateDirectory(folder);
				string path = FilePath(folder);
				string tmp = path + ".tmp";
				File.WriteAllText(tmp, o.ToString(Formatting.Indented));
				File.Move(tmp, path, true);
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: could not write to " + folder + ": " + e.Message);
			}
		}

		internal static void FlushIfDirty()
		{
			lock (s_lock)
			{
				if (s_dirty && s_loadedFrom != null)
				{
					Write(s_loadedFrom);
					s_dirty = false;
				}
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (s_lock)
			{
				Sync();
				object v;
				if (key != null && s_values.TryGetValue(key, out v) && v is T)
					return (T)v;
				return defaultValue;
			}
		}

		static void Set(string key, object value)
		{
			if (key == null)
				return;
			lock (s_lock)
			{
				Sync();
				s_values[key] = value;
				s_dirty = true;
			}
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static bool HasKey(string key)
		{
			lock (s_lock)
			{
				Sync();
				return key != null && s_values.ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (s_lock)
			{
				Sync();
				if (key != null && s_values.Remove(key))
					s_dirty = true;
			}
		}

		public static void Save()
		{
			lock (s_lock)
			{
				Sync();
				Write(s_loadedFrom);
				s_dirty = false;
			}
		}
	}
}
