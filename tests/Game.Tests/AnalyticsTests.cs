/*
 * Checks that the AppsFlyer SDK reports an id after boot, and that a paid coin purchase by an
 * install whose conversion data is non-organic writes one row to the local
 * icp_appsflyer_nonorganic_data table. That row holds the player's unique id, the media source,
 * the campaign id and name, and an in-app total of 1.
 */
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Xunit;

public class AnalyticsTests
{
	[Fact]
	public void AppsFlyerStartsWithTheGame()
	{
		Host.Boot();
		Host.RunUntil(() => AppsFlyer.getAppsFlyerId() != string.Empty, 5f);
	}

	[Fact]
	public void APaidPurchaseOfANonOrganicInstallWritesItsCampaignToThePayingUsers()
	{
		using (PhpServer server = new PhpServer())
		{
			// The conversion data is passed as Boot's second argument, so the game starts with it
			// already set.
			Host.Boot(null, () => AppsFlyer.SetConversionData(new Dictionary<string, string> {
				{ "af_status", "Non-organic" }, { "media_source", "adnet_int" }, { "campaign_id", "c7" }, { "campaign", "Spring" } }));
			ShopTests.OpenShopFromMap();
			Billing.BillingService.PurchasesPaid = true;

			Host.Tap("ShopScreen/ShopContent/Coin-2/btn-buy");
			Host.RunRealTime(() => LocalTables.Items("icp_appsflyer_nonorganic_data").Count > 0, 10f);
			Dictionary<string, AttributeValue> row = LocalTables.Items("icp_appsflyer_nonorganic_data")[0];
			Assert.Equal(UserProfile.uniqueId, row["Unique_Id"].S);
			// TotalInApp is read as a DynamoDB number attribute (N), while the other fields are
			// string attributes (S).
			Assert.Equal(new[] { "adnet_int", "c7", "Spring", "1" }, new[] { row["MediaSource"].S, row["CampaignId"].S, row["CampaignName"].S, row["TotalInApp"].N });
		}
	}
}
