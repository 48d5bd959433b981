/// <summary>The game's soft currency, as analytics names it.</summary>
public enum VirtualCurrency
{
	Coin
}
