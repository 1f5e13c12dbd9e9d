/*
 * Turns on the first numOfDays day objects; the rest keep their current active state.
 */
using UnityEngine;

public class RewardDays : MonoBehaviour
{

	public GameObject[] days;

	void Update ()
	{
	
	}
	
	public void SetNumberOfDays(int numOfDays)
	{
		for(int i = 0; i < numOfDays; i++)
			days[i].SetActive(true);
	}
}
