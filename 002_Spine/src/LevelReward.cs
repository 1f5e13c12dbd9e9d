using System;

/// <summary>
/// A reward of gold, gems, costume scraps (rewardItemId = costume id) or ammo (rewardItemId =
/// weapon id). The claimed amount is amount times multiplier; doubling sets multiplier to 2.
/// </summary>
[Serializable]
public class LevelReward
{
	public enum Type
	{
		GOLD,
		COSTUME_SCRAPS,
		GEMS,
		AMMO
	}

	public Type rewardType;
	public string rewardItemId = string.Empty;
	public int amount;
	public int multiplier = 1;

	public LevelReward Clone()
	{
		return new LevelReward() { rewardType = rewardType, rewardItemId = rewardItemId, amount = amount, multiplier = multiplier };
	}
}
