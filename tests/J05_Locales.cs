using Xunit;

public class J05_Locales : GameTest
{
	[Fact]
	public void J05_LocalesGiveTheTextForAKey()
	{
		Boot();

		Assert.Equal("Ads removed! Here are #X gold.", Locales.get("STORE_ADS_REMOVED"));
		Assert.Equal("Coming soon!", Locales.get("COMING_SOON"));
		// The key ends at the first '='; the comment line is no entry; a missing key shows as itself.
		Assert.Equal("I got the achievement \"Arsenal\"!", Locales.get("ach_weapons_all_unlock_fbtext"));
		Assert.Equal("# English text table: KEY", Locales.get("# English text table: KEY"));
		Assert.Equal("NO_SUCH_KEY", Locales.get("NO_SUCH_KEY"));
		Assert.Null(Locales.get(null));
	}
}
