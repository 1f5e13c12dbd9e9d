/// <summary>
/// Currencies of prices; Real shop items with a storeID are bought through the app store.
/// </summary>
public enum CurrencyType
{
	Soft,
	Hard,
	Real
}
