/// <summary>
/// Two values only: positive is 0 and negative is 1.
/// </summary>
public enum ModBenefitType
{
	positive,
	negative
}
