/*
 * Shows the first numOfSpins spin markers and hides the rest up to five; spins must hold at least
 * five entries.
 */
using UnityEngine;

public class RewardSpins : MonoBehaviour
{
	public GameObject[] spins;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	public void SetNumberOfSpins(int numOfSpins)
	{
		for(int i = 0; i < numOfSpins; i++)
			spins[i].SetActive(true);
		
		for(int i = numOfSpins; i < 5; i++)
			spins[i].SetActive(false);
	}
}
