using Xunit;

public class J35_Analytics
{
	[Fact]
	public void J35_SessionDataRecordsALevel()
	{
		var session = new SessionData { level = "level_1", status = SessionData.STATUS_SUCCESS, goldStart = 10, goldEnd = 25 };
		session.ammoData[0] = new SessionData.AmmoData { id = "pistol", startAmmoCount = 30, endAmmoCount = 12 };
		session.rewardsCollected[1] = new SessionData.RewardCollectedData { type = "GOLD", amount = 50 };

		var values = session.ToDictionary();

		Assert.Equal("level_1", values["levelName"]);
		Assert.Equal("STATUS_SUCCESS", values["status"]);
		Assert.Equal(25, values["goldEnd"]);
		Assert.Equal("pistol", values["ammo_1_id"]);
		Assert.Equal(12, values["ammo_1_endAmmoCount"]);
		Assert.Equal(50, values["reward_2_amount"]);
		Assert.False(values.ContainsKey("reward_1_type"));
		Assert.False(values.ContainsKey("ammo_2_id"));
	}
}
