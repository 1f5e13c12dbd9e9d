/*
 * Routes touch input to HUD elements. Each frame it casts a ray from the HUD camera for every
 * pending TapProcessor event, checks it against the HUD layer, and sends the event to the
 * HUDElement on the hit collider. It keeps a registry of elements, both as a list and by name. It
 * caches one unlit transparent material per texture, and exposes the instance set in Awake as
 * active_instance. Elements register in their Start and read responsive and pause_mode to decide
 * whether to react.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("HUD/Manager")]
public class HUDManager : MonoBehaviour
{
    public Camera hud_cam;
    public bool responsive = true;
    private bool _cursor_captured = false;

    private List<HUDElement> _all_elements = new List<HUDElement>();
    private Dictionary<string, HUDElement> _element_dict = new Dictionary<string, HUDElement>();

    public bool pause_mode = false;

    private Dictionary<Texture2D, Material> _material_bank = new Dictionary<Texture2D, Material>();

    public const int HUD_LAYER = 10;

    private Shader default_shader;

    public static HUDManager active_instance { get; private set; }
    public bool cursor_captured
    {
        get { return _cursor_captured; }
        set { _cursor_captured = value; }
    }

    void Update()
    {
        // The Escape key check runs before the responsive test, so it works even when the HUD
        // ignores input. It calls a static GameExit method on an Android Java class and logs the
        // result.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var jClass = new AndroidJavaClass("norvinor.JaneActivity");
            bool exited = jClass.CallStatic<bool>("GameExit");
            Debug.Log("Izasao je iz igre : " + exited);
        }

        if (!responsive)
            return;

        // Cleared each frame and set again when any event hits the HUD layer. Held buttons also
        // set it during their own Update.
        this._cursor_captured = false;

        var pending = TapProcessor.all_events;
        foreach (var evt in pending)
        {
            Ray screen_point = hud_cam.ScreenPointToRay(new Vector3(evt.related_data.position.x, evt.related_data.position.y, 0));
            RaycastHit hit_info;
            // The mask 1 << 10 equals 1024, so only colliders on layer 10 can be hit.
            bool did_hit = Physics.Raycast(screen_point, out hit_info, float.PositiveInfinity, 1 << HUD_LAYER);
            if (did_hit)
            {
                var hit_element = hit_info.collider.gameObject.GetComponent<HUDElement>();
                // A hit on a HUD-layer collider with no HUDElement still marks the cursor as
                // captured.
                if (hit_element)
                    hit_element.receive_event_over_me(evt);
                this._cursor_captured = true;
            }
        }
    }

    void Awake()
    {
        active_instance = this;
    }

    void Start()
    {
        // request_material builds new materials with this shader, which is looked up here in
        // Start.
        default_shader = Shader.Find("Unlit/Transparent");
    }

    public Material request_material(Texture2D texture)
    {
        if (texture == null)
            return null;

        Material mat;
        // TryGetValue leaves mat null when the texture has no cached material.
        _material_bank.TryGetValue(texture, out mat);

        // One material is shared by every user of the same texture, so changing it affects all of
        // them.
        if (mat == null) // new one?
        {
            mat = new Material(default_shader);
            mat.mainTexture = texture;
            _material_bank.Add(texture, mat);
        }

        return mat;
    }

    public void register_element(HUDElement element)
    {
        // Registering twice is ignored, which keeps the list free of duplicates.
        if (_all_elements.Contains(element))
            return;

        _all_elements.Add(element);
        // The first element with a given name keeps the name slot. Later elements with the same
        // name are only in the list.
        if (!_element_dict.ContainsKey(element.name))
            _element_dict.Add(element.name, element);
    }

    public void unregister_element(HUDElement element)
    {
        _all_elements.Remove(element);
        // The name entry is dropped only when it belongs to this element, not to another element
        // of the same name.
        if (this.element(element.name) == element)
            _element_dict.Remove(element.name);
    }

    public HUDElement element(string by_name)
    {
        HUDElement found;
        _element_dict.TryGetValue(by_name, out found);
        return found;
    }

    public HUDElement this[string index]
    {
        get { return element(index); }
    }

    internal HUDElement[] element_requests_siblings(HUDElement e)
    {
        var siblings = new List<HUDElement>();
        // The copy protects the registry from the caller. Remove takes out the one entry that
        // register_element allows.
        siblings.AddRange(_all_elements);
        siblings.Remove(e);

        return siblings.ToArray();
    }

    #region misc
    public void attach_child_to_container(HUDContainer container, HUDContainable child)
    {
        // The container receives the child first, and then the child records the container as its
        // parent.
        container.receive_item(child);
        child.attached_to(container);
    }
    #endregion
}
