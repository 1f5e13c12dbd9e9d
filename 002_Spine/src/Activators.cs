/*
 * Keeps a set of components switched off from startup and switches them on again later.
 * ActivateOnMorph disables its listed behaviours in Awake and enables them in on_morph.
 * ActivatorResponder does the same in Start and in its execute override.
 */
using UnityEngine;

public class ActivateOnMorph : MonoBehaviour {
    public MonoBehaviour[] to_activate;

    private void on_morph() {
        foreach (MonoBehaviour mb in to_activate) {
            mb.enabled = true;
        }
    }

    void Awake() {
        foreach (MonoBehaviour mb in to_activate) {
            mb.enabled = false;
        }
    }
}

public class ActivatorResponder : Responder {
    public UnityEngine.Component[] to_activate;

    void Start() {
        foreach (Component comp in to_activate) {
            // Only MonoBehaviour and MeshRenderer entries are toggled; any other component type in
            // the array is left as it is.
            if (comp is MonoBehaviour) {
                (comp as MonoBehaviour).enabled = false;
            } else if (comp is MeshRenderer) {
                (comp as MeshRenderer).enabled = false;
            }
        }
    }

    protected override void execute() {
        foreach (Component comp in to_activate) {
            if (comp is MonoBehaviour) {
                (comp as MonoBehaviour).enabled = true;
            } else if (comp is MeshRenderer) {
                (comp as MeshRenderer).enabled = true;
            }
        }
    }
}
