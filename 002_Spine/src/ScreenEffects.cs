/*
 * Screen-wide feedback reached through one static instance. It drives a blood overlay whose
 * intensity decays over time, a fade to black that eases toward a target, and a rattle that shakes
 * a chosen object. Each Update advances all three and sends receive_intensity or receive_blackness
 * to the overlay only when that value changed.
 */
using UnityEngine;

[AddComponentMenu("Effects/Screen Effects")]
public class ScreenEffects : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so code that runs before this object starts finds it null.
    /// </summary>
    public static ScreenEffects instance { get; private set; }
    
    public GameObject screen_overlay;
    public GameObject rattled_object;

    public float rattle_magnitude = 0f;
    public float rattle_decay = 0f;

    private float rattle = 0f;
    private Vector3 rattle_offset = Vector3.zero;

    // blackness == fade
    private float _blackness = 0f;
    private float _target_blackness = 0f;

        // blood fx
    public float max_blood_opacity = 0.5f;
    public float blood_decay = 0.6f;
    private float bloodied = 1f;
    public float fade_time = 5f;

    public void add_rattle(float amount)
    {
        if (rattle < 0f)
        {
            rattle = 0f;
        }
        rattle += amount;
    }

    public void set_bloodied(float amount)
    {
        bloodied += amount;
    }

    void Start()
    {
        instance = this;
        bloodied = 1f;
    }

    void Update()
    {
        float prev_bloodied = bloodied;
        // bloodied starts at 1 and loses blood_decay per second; at 0.6 it reaches 0 after about
        // 1.7 s, and the overlay intensity is bloodied times max_blood_opacity.
        bloodied -= Time.deltaTime * blood_decay;
        bloodied = Mathf.Clamp(bloodied, 0f, 1f);
        if (Mathf.Approximately(bloodied, prev_bloodied))
        {
            // nothing to update
        }
        else if (screen_overlay)
        {
            screen_overlay.SendMessage("receive_intensity", bloodied * max_blood_opacity);
        }

        float prev_blackness = _blackness;
        // Blackness moves at fade_time units per second, so with 5 a full fade takes 0.2 s.
        _blackness = Mathf.MoveTowards(_blackness, _target_blackness, fade_time * Time.deltaTime);
        if (!Mathf.Approximately(_blackness, prev_blackness))
        {
            if (screen_overlay)
            {
                screen_overlay.SendMessage("receive_blackness", _blackness);
            }
        }

        rattle -= Time.deltaTime * rattle_decay;
        rattle = Mathf.Clamp(rattle, 0f, 1f);
        if (rattle > 0f || rattle_offset != Vector3.zero)
        {
            // Each frame's offset replaces the last one's, so the object shakes around its rest
            // position and is back there when the shake ends.
            Vector3 offset = rattle > 0f ? new Vector3(Random.Range(-1f, 1f) * rattle_magnitude * rattle, Random.Range(-1f, 1f) * rattle_magnitude * rattle, 0f) : Vector3.zero;
            rattled_object.transform.Translate(offset - rattle_offset);
            rattle_offset = offset;
        }
    }

    public float blackness
    {
        get
        {
            // Reading returns the target value, not the current faded one.
            return _target_blackness;
        }
        set
        {
            _target_blackness = Mathf.Clamp01(value);
        }
    }
}
