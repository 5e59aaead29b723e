// Stand-in for the Android plug-in's in-app billing (a payment service that can't be had here):
// the store holds the products a test puts in it; a purchase fails unpaid unless a test has put
// its SKU in `paying`; what is bought is kept as owned until consumed.
using System.Collections.Generic;
using UnionAssets.FLE;

public class GoogleProductTemplate
{
	public string SKU;
	public string price;
	public string priceAmountMicros;
}

public class BillingResult
{
	public bool isSuccess;
	public string SKU;
	public BillingResult(bool success, string sku) { isSuccess = success; SKU = sku; }
}

public class AndroidInAppPurchaseManager : EventDispatcher<AndroidInAppPurchaseManager>
{
	public const string ON_BILLING_SETUP_FINISHED = "billing_setup_finished";
	public const string ON_RETRIEVE_PRODUC_FINISHED = "retrieve_products_finished";
	public const string ON_PRODUCT_PURCHASED = "product_purchased";
	public const string ON_PRODUCT_CONSUMED = "product_consumed";

	// The store's products, as its console lists them; set by a test.
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	// The SKUs that a test has set to be paid for; any other purchase fails.
	public HashSet<string> paying = new HashSet<string>();
	public List<string> owned = new List<string>();
	// False when a test makes the billing service unreachable.
	public bool billing_available = true;
	public bool connected;
	public string public_key;

	public void loadStore(string key)
	{
		public_key = key;
		connected = billing_available;
		dispatchEvent(ON_BILLING_SETUP_FINISHED, new BillingResult(connected, null));
	}
	public void retrieveProducDetails() { dispatchEvent(ON_RETRIEVE_PRODUC_FINISHED, new BillingResult(connected, null)); }
	public bool IsProductPurchased(string sku) { return owned.Contains(sku); }
	public void purchase(string sku)
	{
		bool ok = connected && paying.Contains(sku) && products.Exists(p => p.SKU == sku);
		if (ok) owned.Add(sku);
		dispatchEvent(ON_PRODUCT_PURCHASED, new BillingResult(ok, sku));
	}
	public void consume(string sku) { dispatchEvent(ON_PRODUCT_CONSUMED, new BillingResult(owned.Remove(sku), sku)); }
}
