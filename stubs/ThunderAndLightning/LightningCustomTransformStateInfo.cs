// Stand-in for ThunderAndLightning's LightningCustomTransformStateInfo: the state handed to a custom
// transform handler. The game only names it as the argument of LightningCustomTransformDelegate.
namespace DigitalRuby.ThunderAndLightning
{
	public class LightningCustomTransformStateInfo
	{
	}
}
