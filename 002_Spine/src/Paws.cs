/*
 * Places two paw transforms symmetrically for 3:2 and 4:3 screens. The object destroys itself once
 * its racoon reference becomes null, or half a second after dieEvent fires. The event listener is
 * registered in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class Paws : MonoBehaviour, IEventListener
{
	public Transform leftPaw;
	public Transform rightPaw;
	public float xOffset4x3;
	public float xOffset3x2;

	[HideInInspector]
	public GameObject racoon;

	public EventManager.EType dieEvent = EventManager.EType.KICK_USED;

	void Awake ()
	{
		if( Platform.GetScreenRatio () == Platform.ScreenRatio.RATIO_3X2 )
		{
			// The left paw sits at +offset and the right at -offset. Other screen ratios keep the
			// prefab positions.
			leftPaw.transform.localPosition = new Vector3(xOffset3x2,0,0);
			rightPaw.transform.localPosition = new Vector3(-xOffset3x2,0,0);
		}
		else if( Platform.GetScreenRatio () == Platform.ScreenRatio.RATIO_4X3 )
		{
			leftPaw.transform.localPosition = new Vector3(xOffset4x3,0,0);
			rightPaw.transform.localPosition = new Vector3(-xOffset4x3,0,0);
		}
		// NONE means no event can end the paws, so no listener is registered.
		if(dieEvent != EventManager.EType.NONE)
			EventManager.RegisterListener(this,dieEvent);
	}

	// Update is called once per frame
	void Update ()
	{
		// racoon is hidden in the inspector and must be assigned from code before the first
		// Update, or the paws are destroyed at once. Unity's null check is also true once racoon
		// is destroyed.
		if(racoon == null)
			Die();
	}
	
	public void EventTriggered (EventManager.EType eventType, object argument)
	{
		// Each matching event queues its own delayed Die call.
		if(eventType == dieEvent)
			Invoke("Die",0.5f);
	}

	void OnDestroy()
	{
		if(dieEvent != EventManager.EType.NONE)
			EventManager.UnRegisterListener(this,dieEvent);
	}

	void Die()
	{
		Destroy(this.gameObject);
	}
}
