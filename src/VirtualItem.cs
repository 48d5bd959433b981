/// <summary>What coins are spent on, as analytics names it: the powers, a rescue and a spin.</summary>
public enum VirtualItem
{
	SugarSurge,
	Scoop,
	GlacierMaker,
	PowerPopsicle,
	RainbowIceCream,
	FreezeBlast,
	RocketPop,
	StripedSlushy,
	Rescue,
	Spin
}
