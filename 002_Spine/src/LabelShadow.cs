/*
 * Copies the text of an InterfaceText's mesh onto this object's TextMesh every frame, starting
 * only once initialize has supplied the source.
 */
using UnityEngine;

public class LabelShadow : MonoBehaviour 
{
	private InterfaceText am_shadowing = null;
	private TextMesh _my_mesh;
	
	private bool _activated;
	
	public void initialize(InterfaceText source)
	{
		am_shadowing = source;
		_activated = true;
	}
	
	void Update () 
	{
		if (!_activated)
		{
			return;
		}
		
		if (!_my_mesh)
		{
			_my_mesh = GetComponent<TextMesh>();
		}
		
		_my_mesh.text = am_shadowing.text_mesh.text;
	}
}
