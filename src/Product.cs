/// <summary>
/// A store product as UnityPurchaseManager reports it: its id (the SKU), the store's price text and
/// currency, and after a purchase the order's receipt (the purchase data) with its signature.
/// </summary>
public class Product
{
	public string id;
	public string price;
	public string currencyCode;
	/// <summary>The purchase data of the order (JSON), empty until bought.</summary>
	public string receipt = string.Empty;
	/// <summary>The store's signature of the receipt.</summary>
	public string receiptCipheredPayload = string.Empty;

	public Product(string id)
	{
		this.id = id;
	}
}
