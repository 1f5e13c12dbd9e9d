/*
 * At Start, plays one clip picked through GetRandom from all the states on the object's Animation
 * component.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomAnimPicker : MonoBehaviour 
{
	void Start () 
	{
		List<string> names = new List<string>();
		foreach (AnimationState state in GetComponent<Animation>())
		{
			names.Add(state.name);
		}
		
		GetComponent<Animation>().Play(names.GetRandom());
	}
}
