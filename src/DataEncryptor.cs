using System;
using System.Text;

/// <summary>
/// Encodes the names and contents of the files the game writes for itself (profile, level
/// results, downloaded episodes, leaderboard caches), and the values it posts. The encoding is
/// reversible: Decrypt turns back what Encrypt produced.
/// </summary>
public static class DataEncryptor
{
	// Each byte is mixed with this pattern before Base64, so the saved files are not plain text.
	static readonly byte[] pattern = Encoding.UTF8.GetBytes("LannoLinMatch3");

	/// <summary>
	/// Encodes text for the game's own files. The result is Base64 and may hold '/', so callers
	/// that use it as a file name replace '/' with '#'.
	/// </summary>
	public static string Encrypt(string plainText)
	{
		if (plainText == null)
			return string.Empty;
		byte[] bytes = Encoding.UTF8.GetBytes(plainText);
		Mix(bytes);
		return Convert.ToBase64String(bytes);
	}

	/// <summary>
	/// Turns back a string made by Encrypt (also one whose '/' were replaced with '#'). Returns
	/// null when the text is not in that form.
	/// </summary>
	public static string Decrypt(string encodedText)
	{
		if (string.IsNullOrEmpty(encodedText))
			return string.Empty;
		try {
			byte[] bytes = Convert.FromBase64String(encodedText.Trim().Replace('#', '/'));
			Mix(bytes);
			return Encoding.UTF8.GetString(bytes);
		}
		catch (FormatException) {
			return null;
		}
	}

	/// <summary>Plain Base64 of the UTF-8 text, for values posted to the web services.</summary>
	public static string EncryptBase64(string plainText)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText ?? string.Empty));
	}

	/// <summary>
	/// The encoded form of a name, safe to use as a file or folder name ('/' becomes '#').
	/// </summary>
	public static string GetEncryptedString(string name)
	{
		return Encrypt(name).Replace('/', '#');
	}

	static void Mix(byte[] bytes)
	{
		for (int i = 0; i < bytes.Length; i++)
			bytes[i] = (byte)(bytes[i] ^ pattern[i % pattern.Length]);
	}
}
