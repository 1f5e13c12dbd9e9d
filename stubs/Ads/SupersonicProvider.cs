// Stand-in for the Supersonic ad SDK: SupersonicProvider, an ad network that never has an ad ready.
public class SupersonicProvider : NoFillAdProvider
{
	public SupersonicProvider() : base("supersonic")
	{
	}
}
