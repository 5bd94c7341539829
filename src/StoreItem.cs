/// <summary>
/// InAppPurchasesManager fills price by parsing formattedPrice.
/// </summary>
class StoreItem
{
	public string itemId;
	
	public float price;			// As a number
	public string formattedPrice;	// As a text (can contain currency symbol)
	
	public string currencyCode;
	public string currencySymbol;
}
