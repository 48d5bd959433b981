using Xunit;

public class AnalyticsTests
{
	[Fact]
	public void AppsFlyerStartsWithTheGame()
	{
		Host.Boot();
		Host.RunUntil(() => AppsFlyer.IsStarted, 5f);
		Assert.True(AppsFlyerManager.instance.EnableAppsflyer);
	}
}
