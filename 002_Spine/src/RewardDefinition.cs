/*
 * Holds one daily reward's settings. weight sets its chance of being picked, and useInSelection,
 * hidden from the Inspector, is set when the reward list is built.
 */
using UnityEngine;

[System.Serializable]
public class RewardDefinition
{
	public enum RewardType
	{
		GOLD = 0,
		POWERUP,
		AMMO_PISTOLS,
		AMMO_SHOTGUN,
		AMMO_GATLING,
		AMMO_FISH,
		AMMO_BOW
	};
	public string id = string.Empty;
	public int amount;
	public string text = string.Empty;
	public int weight = 1;
	public string sound = string.Empty;

	public RewardType rewardType;

	public Texture image;
	
	[HideInInspector]
	public bool useInSelection = true;
}
