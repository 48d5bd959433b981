/// <summary>
/// Kinds of reward. The powers carry their power number (PlusOne is power 1 ... BombStripe power
/// 10); InfiniteLife is 20, its value counted in hours. Reward strings name a kind by its name or
/// its number ("InfiniteLife_2", "20_2"), and reward icons are found by the kind's name.
/// </summary>
public enum GameRewardType
{
	PlusOne = 1,
	hammer = 2,
	Stripe = 3,
	FillTray = 4,
	Bomb = 5,
	PlusPower = 6,
	Rainbow = 7,
	BombPlus = 8,
	Rocket = 9,
	BombStripe = 10,
	Coin = 11,
	SingleLife = 12,
	OneMove = 13,
	ThreeMove = 14,
	FiveMove = 15,
	InfiniteLife = 20
}
