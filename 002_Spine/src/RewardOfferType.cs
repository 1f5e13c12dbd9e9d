/// <summary>
/// Mode of a requestRewardOffer; GenerateLevelReward offers level rewards with AllowDouble.
/// </summary>
public enum RewardOfferType
{
	OnlyDisplay,
	AllowDouble,
	Claim
}
