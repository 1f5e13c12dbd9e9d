/*
 * Level trigger volume that runs the action named by its descriptor when any collider enters, then
 * deactivates itself unless told to stay while a boss is on deck.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
	public const int LAYER_ID = 17;
	/// <summary>
	/// Bit 17 set, i.e. 131072, for use as a physics layer mask.
	/// </summary>
	public const int LAYER_MASK = 1 << LAYER_ID;
	public const int ALTITUDE = 6;
		
	public TriggerDescriptor triggerDescriptor;
	
	public TriggerDefinition definition {get;private set;}

	void OnTriggerEnter(Collider other)
	{
		PerformAction();
	}
	
	void PerformAction()
	{
		if (triggerDescriptor.type == TriggerDescriptor.Type.DISPLAY_TEXT)
			LevelLogic.instance.display_text(triggerDescriptor.param1, triggerDescriptor.param2);
		else if (triggerDescriptor.type == TriggerDescriptor.Type.FINALIZE_LEVEL)
			LevelLogic.instance.finalize_level();
		else if (triggerDescriptor.type == TriggerDescriptor.Type.START_VICTORY)
			LevelLogic.instance.start_victory();
		// The trigger stays active only when both stayAliveNearBoss and bossOnDeck are true.
		if (!triggerDescriptor.stayAliveNearBoss || !Level.current.bossOnDeck)
			gameObject.SetActive(false);
	}
	
	public static GameObject CreateTriggerObject()
	{
		AssetDescriptor dscr = ResourceMapper.GetAsset(ResourceMapper.trigger);
		return dscr.CreateInstance();
	}
}
