using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: the engine's part of the boot scene, and no more. It sets the persistent data folder
/// (GAME_DATA_PATH, else a folder in the user's local data), starts the game's server stand-in unless
/// GAME_BASE_URL names a server, stores the back end's rows from GAME_TABLES_FOLDER (one file a table,
/// as PhpServer.LoadTables reads them), loads the boot scene, runs the frame loop
/// and takes the host's input from standard input, one command a line:
///   wait &lt;seconds&gt;               run the game for that long
///   tap &lt;object path&gt;            tap the UI button at that path ("MainMenu/MainMenu-Content/btn-play")
///   type &lt;object path&gt; &lt;text&gt;    set the input field at that path to the text, as typing does
///   swipe &lt;x&gt; &lt;y&gt; &lt;dx&gt; &lt;dy&gt;      drag on the screen from (x, y) by (dx, dy) pixels
///   quit                         end
/// It ends on quit or at the end of its input. The game's log goes to standard error.
/// </summary>
public static class Program
{
	/// <summary>How long the boot may take to reach the main menu.</summary>
	const float BootSeconds = 10f;

	public static int Main(string[] args)
	{
		string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		if (string.IsNullOrEmpty(dataPath))
			dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "match3");
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = dataPath;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_BASE_URL")))
			new PhpServer();
		string tablesFolder = Environment.GetEnvironmentVariable("GAME_TABLES_FOLDER");
		if (!string.IsNullOrEmpty(tablesFolder))
			PhpServer.LoadTables(tablesFolder);

		GameObject menu = BootScene.Load();
		// The main menu pushes itself on the screen stack once the game has loaded.
		for (float t = 0f; t < BootSeconds && LannoLin.Controllers.StackManager.instance.PeekScreen() != menu; t += 0.1f)
			Player.Step(0.1f);
		Console.WriteLine("top screen: " + TopScreen());

		string line;
		while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try
			{
				if (!Run(words))
					break;
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + line);
			}
		}
		return 0;
	}

	/// <summary>Runs one host command; false ends the program.</summary>
	static bool Run(string[] words)
	{
		switch (words[0])
		{
			case "wait":
				Player.Step(Number(words[1]));
				break;
			case "tap":
				string path = string.Join(" ", words, 1, words.Length - 1);
				GameObject target = GameObject.Find(path);
				// Only a button the object has: GetComponent would add a placeholder one.
				Button button;
				if (target == null || !target.TryGetComponent<Button>(out button))
				{
					Console.WriteLine("no button at " + path);
					break;
				}
				if (!button.IsActive() || !button.IsInteractable())
				{
					Console.WriteLine("button off at " + path);
					break;
				}
				button.OnPointerClick(new PointerEventData(EventSystem.current));
				Player.Step(0.1f);
				Console.WriteLine("tapped " + target.name + ", top screen: " + TopScreen());
				break;
			case "type":
				GameObject field = GameObject.Find(words[1]);
				InputField input;
				if (field == null || !field.TryGetComponent<InputField>(out input))
				{
					Console.WriteLine("no input field at " + words[1]);
					break;
				}
				input.text = string.Join(" ", words, 2, words.Length - 2);
				Player.Step(0.1f);
				Console.WriteLine("typed " + input.text + " into " + field.name);
				break;
			case "swipe":
				Input.HostSwipe(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
				Player.Step(0.1f);
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("? " + words[0]);
				break;
		}
		return true;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static string TopScreen()
	{
		GameObject top = LannoLin.Controllers.StackManager.instance.PeekScreen();
		return top != null ? top.name : "none";
	}
}
