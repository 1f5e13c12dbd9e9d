/*
 * Sets a label's text and drives its lifecycle animation, and shortly after Start asks the parent
 * object to disable its child renderers.
 */
using UnityEngine;

[RequireComponent(typeof(InterfaceText))]
public class StreakAdvertLabel : MonoBehaviour 
{
	public Animation animator_object;
	public string anim_lifecycle;
	
	private TextMesh label;
	
	void jolt(string str)
	{
		if (label == null)
		{
			label = GetComponent<TextMesh>();
		}
		
		label.text = str;
		
		if (animator_object.IsPlaying(anim_lifecycle))
		{
			// A repeated call while the clip is playing rewinds it to this normalized time instead
			// of restarting it.
			animator_object[anim_lifecycle].normalizedTime = RETRIGGER_TIME_HACK;
		}
		else
		{
			animator_object.Play(anim_lifecycle);
		}
	}
	
	void Start () 
	{
		Invoke ("disable_self", 0.05f);
	}
	
	private void disable_self()
	{
		transform.parent.gameObject.SendMessage("disable_child_renderers");
	}
	
	private const float RETRIGGER_TIME_HACK = 0.066f;
}
