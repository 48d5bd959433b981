/*
 * Holds the product SKU and consumable flag for a buy button.
 */
using UnityEngine;

public class StoreSKU : MonoBehaviour {
	public string sku;
    public bool isConsumable;
}
