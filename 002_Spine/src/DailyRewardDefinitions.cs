/*
 * Picks one daily reward by weighted random choice. BuildRewardList first decides which rewards
 * may be picked, using persisted weapon-unlock values, and sums the weights of those rewards.
 * SelectWinner then draws a number within that total and walks the list to store the pick in
 * winner. BuildRewardList must run before SelectWinner, because the total and the flags both come
 * from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyRewardDefinitions : MonoBehaviour 
{
	public List<RewardDefinition> rewards;
	public RewardDefinition winner;
	
	/// <summary>
	/// Sum of the weights counted by BuildRewardList; SelectWinner draws within this range.
	/// </summary>
	private int rewardsTotalWeight;
	
	public void BuildRewardList()
	{
		rewardsTotalWeight = 0;
		
		foreach(RewardDefinition o in rewards)
		{
			if(o.rewardType == RewardDefinition.RewardType.POWERUP)
			{
				// Adds no weight, so it is left out of the selection too.
				o.useInSelection = false;
			}
			else if(o.rewardType == RewardDefinition.RewardType.AMMO_BOW)
			{
				// An ammo reward counts only when its weapon's persisted unlock value is non-zero;
				// otherwise it adds no weight and is skipped.
				if(Persistence.vars["WEAPON:bone_bow:unlocked"] != 0)
				{
					rewardsTotalWeight += o.weight;
					o.useInSelection = true;
				}
				else
				{
					o.useInSelection = false;
				}
			}
			else if(o.rewardType == RewardDefinition.RewardType.AMMO_FISH)
			{
				if(Persistence.vars["WEAPON:launcher:unlocked"] != 0)
				{
					rewardsTotalWeight += o.weight;
					o.useInSelection = true;
				}
				else
				{
					o.useInSelection = false;
				}
			}
			else if(o.rewardType == RewardDefinition.RewardType.AMMO_GATLING)
			{
				if(Persistence.vars["WEAPON:gatling:unlocked"] != 0)
				{
					rewardsTotalWeight += o.weight;
					o.useInSelection = true;
				}
				else
				{
					o.useInSelection = false;
				}
			}
			else if(o.rewardType == RewardDefinition.RewardType.AMMO_SHOTGUN)
			{
				if(Persistence.vars["WEAPON:shotgun:unlocked"] != 0)
				{
					rewardsTotalWeight += o.weight;
					o.useInSelection = true;
				}
				else
				{
					o.useInSelection = false;
				}
			}
			else
			{
				// Gold and pistol ammo always add their weight, and their useInSelection flag is
				// left as it is.
				rewardsTotalWeight += o.weight;
			}
		}
		
		// Sorts heaviest first. Order does not change the odds, only which reward a given draw
		// lands on.
		rewards.Sort(
			(RewardDefinition x, RewardDefinition y) => { 
				if(x.weight > y.weight)
				{
					return -1;
				}
				else if(x.weight < y.weight)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		);
	}
	
	public void SelectWinner()
	{
		int cur = 0;
		// The int overload excludes the max, so this draws from 1 to the total. Example: weights 5
		// and 3 give a total of 8; a draw of 1 to 5 picks the first reward, and 6 to 8 picks the
		// second.
		int val = Random.Range(1, rewardsTotalWeight + 1);
		
		foreach(RewardDefinition o in rewards)
		{
			if(o.useInSelection == false)
				continue;

			cur += o.weight;
			
			if(cur >= val)
			{
				winner = o;
				break;
			}
		}
	}
}
