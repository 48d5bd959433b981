/// <summary>One stored booster: its id and how many the player holds.</summary>
public class PowerData
{
	public int _powerId;
	public int _powerCount;

	public PowerData(int powerId, int powerCount)
	{
		_powerId = powerId;
		_powerCount = powerCount;
	}
}
