using Xunit;

public class AnalyticsTests
{
	[Fact]
	public void AppsFlyerStartsWithTheGame()
	{
		Host.Boot();
		Host.RunUntil(() => AppsFlyer.getAppsFlyerId() != string.Empty, 5f);
	}
}
