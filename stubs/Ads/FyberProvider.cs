// Stand-in for the Fyber ad SDK: FyberProvider, an ad network that never has an ad ready.
public class FyberProvider : NoFillAdProvider
{
	public FyberProvider() : base("fyber")
	{
	}
}
