/*
 * Marks a spot where one Enemy can attach to the nearest IAttachTarget on this object or its
 * ancestors. At Start it registers itself with that target, and it tracks which enemy is attached.
 */
using UnityEngine;

public class SwarmAttachPoint : MonoBehaviour 
{
	private IAttachTarget _my_object;
	
	public IAttachTarget my_object
	{
		get
		{
			if (_my_object == null)
			{
				find_my_object();
			}
			
			return _my_object;
		}
	}
	
	private void find_my_object()
	{
        Transform t = transform;
        // Caches the first IAttachTarget found from this transform upward; while none is found,
        // each access searches again.
        while (t != null)
		{
			IAttachTarget query = t.gameObject.GetComponent<IAttachTarget>();
			if (query != null)
			{
				_my_object = query;
				return;
			}

            t = t.parent;
        }

        Debug.LogError(name + " attach point did not find object!");
	}
	
	public bool occupied
	{
		get
		{
			return attached_enemy != null;
		}
	}
	
	void Start () 
	{
		my_object.RegisterAttachPoint(this);
	}
	
	public Enemy attached_enemy {get; private set;}
	
	public string identity = "normal";
	
	public void on_attach(Enemy who)
	{
		if (occupied)
		{
			Debug.LogError("this should not happen");
		}
		
		attached_enemy = who;
	}
	
	public void on_unattach()
	{
		if (!occupied)
		{
			Debug.LogError("this should not happen");
		}
		attached_enemy = null;
	}
}
