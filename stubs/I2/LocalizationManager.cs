// Stand-in for I2 Localization's LocalizationManager (I2.Loc): no translation tables are here, so a term
// translates to itself.
namespace I2.Loc
{
	public static class LocalizationManager
	{
	}
}
