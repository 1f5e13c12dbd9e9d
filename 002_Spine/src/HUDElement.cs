/*
 * Base for HUD elements. Each one registers with the active HUDManager, keeps a visibility flag
 * whose changes call on_visible_changed, and executes clicks by SendMessage to the method named in
 * execute_on_click.
 */
using UnityEngine;

public abstract class HUDElement : MonoBehaviour
{
    private bool _visible;

    protected HUDManager manager { get; private set; }
    public string execute_on_click = "HUD_execute";

    public abstract void receive_event_over_me(InputEvent evt);

    protected virtual void Awake()
    {
        // Taken in Awake, and taken again in Start if the manager's Awake had not yet set
        // active_instance.
        manager = HUDManager.active_instance;
    }

    protected virtual void Start()
    {
        if (manager == null)
            manager = HUDManager.active_instance;
        manager.register_element(this);
		// Forcing false and then true makes the visible setter call on_visible_changed once at
		// start.
		_visible = false;
		this.visible = true;
    }

    private void localize()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void _execute(Object obj)
    {
        // DontRequireReceiver keeps SendMessage from logging an error when no component on the
        // object has the method.
        SendMessage(execute_on_click, obj, SendMessageOptions.DontRequireReceiver);
    }

    public bool visible 
    { 
        get { return _visible; } 
        set 
        {
            if (value == _visible)
                return;

            _visible = value;
            on_visible_changed();
        } 
    }

    /// <summary>
    /// These are every other element registered with the manager, not only objects sharing a
    /// transform parent.
    /// </summary>
    protected HUDElement[] get_all_siblings { get { return manager.element_requests_siblings(this); } }
    protected virtual void on_visible_changed() { }
}
