using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads XML documents from the Resources folder (data shipped with the game) or from the
/// persistent folder (files the game wrote: the profile, level results, downloaded episodes,
/// leaderboard caches), and writes the latter. Files written with encrypt set are stored through
/// DataEncryptor and read back with the same flag.
/// </summary>
public static class XMLParser
{
	public enum FileLocation
	{
		ApplicationResource,
		PersistantResource
	}

	/// <summary>Folder (under the persistent folder) that holds the downloaded episode levels.</summary>
	public const string EpisodeLevelsFolder = "Episodelevels";

	/// <summary>
	/// Loads a document, or returns null when there is none or it cannot be read.
	/// ApplicationResource: fileName is a Resources path without extension. PersistantResource:
	/// fileName is relative to the persistent folder; isEpisodeLevel looks in the downloaded
	/// episode folder, and directoryName (a plain folder name, stored encoded) in that folder,
	/// unless fileName already starts with it.
	/// </summary>
	public static XDocument ParseXML(string fileName, FileLocation location, bool encrypt = false, bool isEpisodeLevel = false, string directoryName = "")
	{
		string text = null;
		if (location == FileLocation.ApplicationResource) {
			TextAsset asset = Resources.Load(fileName) as TextAsset;
			if (asset == null)
				return null;
			text = asset.text;
		}
		else {
			string path = GetPersistentPath(fileName, isEpisodeLevel, directoryName);
			if (!File.Exists(path))
				return null;
			text = File.ReadAllText(path);
		}
		return ParseText(text, encrypt);
	}

	/// <summary>
	/// Writes the document to fileName under the persistent folder (folders are created as
	/// needed). encrypt stores it encoded. With overwrite false an existing file is kept.
	/// </summary>
	public static void SaveXML(XDocument xDoc, string fileName, bool encrypt = true, bool overwrite = true)
	{
		if (xDoc == null || string.IsNullOrEmpty(fileName))
			return;
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (!overwrite && File.Exists(path))
			return;
		WriteText(path, xDoc, encrypt);
	}

	/// <summary>
	/// Writes the document, encoded, as fileName in the folder directoryPath (relative to the
	/// persistent folder), as the downloaded episode levels are kept.
	/// </summary>
	public static void SaveXMLToPath(XDocument xDoc, string fileName, string directoryPath)
	{
		if (xDoc == null || string.IsNullOrEmpty(fileName))
			return;
		string path = Path.Combine(Application.persistentDataPath, directoryPath ?? string.Empty, fileName);
		WriteText(path, xDoc, true);
	}

	public static bool fileExists(string fileName, FileLocation location)
	{
		if (location == FileLocation.ApplicationResource)
			return Resources.Load(fileName) != null;
		return File.Exists(Path.Combine(Application.persistentDataPath, fileName));
	}

	/// <summary>True when fileName is among the downloaded episode levels.</summary>
	public static bool fileExistsInDirectory(string fileName)
	{
		return File.Exists(GetPersistentPath(fileName, true, string.Empty));
	}

	/// <summary>True when the folder (a plain name, stored encoded) exists in the persistent folder.</summary>
	public static bool DirectoryExists(string directoryName)
	{
		return Directory.Exists(Path.Combine(Application.persistentDataPath, DataEncryptor.GetEncryptedString(directoryName)));
	}

	static string GetPersistentPath(string fileName, bool isEpisodeLevel, string directoryName)
	{
		string folder = string.Empty;
		if (isEpisodeLevel)
			folder = DataEncryptor.GetEncryptedString(EpisodeLevelsFolder);
		else if (!string.IsNullOrEmpty(directoryName))
			folder = DataEncryptor.GetEncryptedString(directoryName);
		if (folder != string.Empty && !fileName.StartsWith(folder + "/"))
			return Path.Combine(Application.persistentDataPath, folder, fileName);
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	static XDocument ParseText(string text, bool encrypt)
	{
		if (string.IsNullOrEmpty(text))
			return null;
		// A file the game encoded itself is decoded first; a plain XML file (as shipped or
		// downloaded) is read as it is.
		if (encrypt && !text.TrimStart().StartsWith("<")) {
			string decoded = DataEncryptor.Decrypt(text);
			if (decoded == null)
				return null;
			text = decoded;
		}
		try {
			return XDocument.Parse(text.Trim());
		}
		catch (System.Xml.XmlException e) {
			Debug.LogError("XMLParser: cannot read XML: " + e.Message);
			return null;
		}
	}

	static void WriteText(string path, XDocument xDoc, bool encrypt)
	{
		string directory = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
			Directory.CreateDirectory(directory);
		string text = xDoc.ToString();
		if (encrypt)
			text = DataEncryptor.Encrypt(text);
		// Written to a side file first and then moved, so a crash never leaves half a profile.
		string tempPath = path + ".tmp";
		File.WriteAllText(tempPath, text);
		if (File.Exists(path))
			File.Delete(path);
		File.Move(tempPath, path);
	}
}
