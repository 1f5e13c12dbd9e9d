// Stand-in for the Prime31 Google Play billing plugin: GooglePurchase and GoogleSkuInfo.
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string productId;
	public GooglePurchaseState purchaseState;

	public GooglePurchase(string productId, GooglePurchaseState purchaseState)
	{
		this.productId = productId;
		this.purchaseState = purchaseState;
	}

	public override string ToString()
	{
		return "GooglePurchase " + productId + " " + purchaseState;
	}
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;

	public GoogleSkuInfo(string productId, string price)
	{
		this.productId = productId;
		this.price = price;
	}

	public override string ToString()
	{
		return "GoogleSkuInfo " + productId + " " + price;
	}
}
