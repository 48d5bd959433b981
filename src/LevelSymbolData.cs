/// <summary>A symbol shown on an episode's levels: its value from the episode file and its kind.</summary>
public class LevelSymbolData
{
	public string value;
	public LevelSymbol symbol;

	public LevelSymbolData(string value, LevelSymbol symbol)
	{
		this.value = value;
		this.symbol = symbol;
	}
}
