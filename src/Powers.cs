/// <summary>
/// Booster ids as stored in the player's power counts (UserProfile.GetPowerCount/SetPowerCount)
/// and as GamePlay's PlaceSelectedBoostPowers reads them from PowerDetails.power_id.
/// </summary>
public enum Powers
{
	PlusOne = 1,
	Hammer = 2,
	FillTray = 3,
	PlusPower = 4,
	Rainbow = 7,
	BombPlus = 8,
	Rocket = 9,
	BombStripe = 10,
}
