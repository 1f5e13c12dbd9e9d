/*
 * Spawns option.amount random entries from select_drops_from at its own position through the level
 * tray, skipping null picks, then destroys its own object.
 */
using UnityEngine;

public class Dispenser : MonoBehaviour
{
	public GameObject[] select_drops_from;
	
	int count;
	
	void spawn_as_drop(DropOption option)
	{
		count = option.amount;
		dispense();
	}

	void dispense()
	{
		for(int i = 0; i< count; i++)
		{
			GameObject pwup = select_drops_from.GetRandom();
			if (pwup)
			{
				Level.current.instantiate_to_tray(pwup, transform.position.x, this.transform.position.y);
			}
		}
		GameObject.Destroy(gameObject);
	}
}
