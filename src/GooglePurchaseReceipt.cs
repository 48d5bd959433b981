/// <summary>The fields of a Google Play order's purchase data.</summary>
public class GooglePurchaseReceipt
{
	public string orderId = string.Empty;
	public string packageName = string.Empty;
	public string productId = string.Empty;
	public long purchaseTime;
	public int purchaseState;
	public string purchaseToken = string.Empty;
}
