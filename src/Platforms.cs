/// <summary>The stores the game is published on.</summary>
public enum Platforms
{
	Google,
	Amazon,
	Ios
}
