/// <summary>
/// Booster ids as stored in the player's power counts (UserProfile.GetPowerCount/SetPowerCount)
/// and as GamePlay's PlaceSelectedBoostPowers reads them from PowerDetails.power_id.
/// </summary>
public enum Powers
{
	PlusOne = 1,
	Hammer = 2,
	FillTray = 4,
	PlusPower = 6,
	Rainbow = 7,
	BombPlus = 8,
	Rocket = 9,
	BombStripe = 10,
}
