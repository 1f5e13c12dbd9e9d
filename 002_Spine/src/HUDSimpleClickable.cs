/*
 * Element that executes on tap start. It delays its setup by 0.01 seconds and can append a counter
 * to its name so each instance gets its own entry in the manager's name dictionary.
 */
using UnityEngine;

public class HUDSimpleClickable : HUDElement
{
    static int unique_counter = 0;
    public bool renameObject = true;

    protected override void Start()
    {
        // base.Start is not called here. Registration and the first visibility pass happen in
        // __init instead.
        this.Invoke("__init", 0.01f);
    }

    void __init()
    {
        // The counter is static and increases even when renaming is off. For example, the third
        // instance to initialise becomes "Name[3]".
        unique_counter++;
        if (renameObject)
        {
            name = name + "[" + unique_counter + "]";
        }

        base.Start();
    }

    public override void receive_event_over_me(InputEvent evt)
    {
        switch (evt.event_id)
        {
            case InputEventID.tap_start:
                _execute(null);
                break;
        }
    }

    protected override void Update()
    {
        base.Update();
    }
}
