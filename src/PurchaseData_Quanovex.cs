/*
 * Holds one purchase record as plain strings (Google purchase JSON and signature, transaction ID,
 * price, SKU), with no parsing or checks.
 */
using UnityEngine;

public class PurchaseData_Quanovex
{
	public PurchaseData_Quanovex()
	{

	}
	/// <summary>
	/// Sets only the JSON, signature and transaction ID; ProductPrice and ProductSKU stay null
	/// until assigned.
	/// </summary>
	public PurchaseData_Quanovex(string _GooglePurchaseJson,string _GooglePurhcaseSignature,string _TransactionID)
	{
		GooglePurchaseJson=_GooglePurchaseJson;
		GooglePurhcaseSignature=_GooglePurhcaseSignature;
		TransactionID=_TransactionID;
	}

	public string GooglePurchaseJson{ get; set;}

	public string GooglePurhcaseSignature{ get; set;}

	public string ProductPrice{ get; set; }

	public string ProductSKU{ get; set;}

	public string TransactionID{ get; set; }
}
