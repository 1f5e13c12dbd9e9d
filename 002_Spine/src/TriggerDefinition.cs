/*
 * Holds the XML-bound settings for a trigger: position_x, a width defaulting to 2, a single_use
 * flag defaulting to true, and ScriptedInvoker lists for on_enter, on_stay and on_exit.
 */
using System.Collections.Generic;

using UnityEngine;

public class TriggerDefinition {
    [XMLBind("where", XMLBindType.single, true)]
    public float position_x;

    [XMLBind("", XMLBindType.single, false)]
    public float width = 2.0f;

    [XMLBind("", XMLBindType.single, false)]
    public bool single_use = true;

    /// <summary>
    /// Unlike the fields around it, this one has no XMLBind attribute.
    /// </summary>
    public bool stayAliveIfYouSeeTheBoss = false;

    [XMLBind("on_enter", XMLBindType.list, false)]
    public List<ScriptedInvoker> on_enter = new List<ScriptedInvoker>();

    [XMLBind("on_stay", XMLBindType.list, false)]
    public List<ScriptedInvoker> on_stay = new List<ScriptedInvoker>();

    [XMLBind("on_exit", XMLBindType.list, false)]
    public List<ScriptedInvoker> on_exit = new List<ScriptedInvoker>();
}
