/// <summary>
/// Tutorial steps as bit flags, so the profile keeps every step done in one int; no step is 0.
/// </summary>
[System.Flags]
public enum TutorialStep
{
	FirstRun = 1 << 0,
	Shake = 1 << 1,
	Switch = 1 << 2,
	UsePower = 1 << 3,
	Mission = 1 << 4,
	UpgradeWeapon = 1 << 5,
	UpgradePower = 1 << 6,
	UpgradeCostume = 1 << 7,
	Mexico = 1 << 8,
	Paris = 1 << 9
}
