// Stand-in for the Vungle ad SDK: VungleAdProvider, an ad network that never has an ad ready.
public class VungleAdProvider : NoFillAdProvider
{
	public VungleAdProvider() : base("vungle")
	{
	}
}
