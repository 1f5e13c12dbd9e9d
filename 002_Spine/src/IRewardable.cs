/// <summary>
/// Something that gives rewards: a daily reward, a mission, a pack.
/// </summary>
public interface IRewardable
{
	LevelReward[] GetReward();
}
