/// <summary>
/// Carries a purchased product id to OnPurchaseSucceeded subscribers.
/// </summary>
class PurchaseReceipt
{
	public string ItemId;
}
