/*
 * A charging creature that moves along its local x axis and hits enemies it touches. After
 * life_time it turns away, moves faster and stops dealing damage. It is destroyed once it is more
 * than death_distance from the player along x.
 */
using UnityEngine;

public class Stampeder : MonoBehaviour, IDamageInflicter
{
    private float age = 0f;
    private bool going_away = false;
    private float speed = 0f;

    public int inflicted_damage;
    public float move_speed_min = 10f;
    public float move_speed_max = 15f;
    public float speed_reeval_time_min = 8f;
    public float speed_reeval_time_max = 12f;
    public float life_time = 3f;
    public float death_distance = 10f;
    public float collider_reset_time = 1f;

    void Start()
    {
        reeval_speed();
    }

    void reeval_speed()
    {
        speed = Random.Range(move_speed_min, move_speed_max);
        if (going_away)
            speed *= 2f;
        // Re-invokes itself, so the speed is re-rolled every 8 to 12 seconds for as long as the
        // object lives.
        Invoke("reeval_speed", Random.Range(speed_reeval_time_min, speed_reeval_time_max));
    }

    void Update()
    {
        age += Time.deltaTime;
        if (age > life_time && !going_away)
            going_away = true;
        // While turning away, speed is tripled each frame. Re-rolls during that phase double it as
        // well, which gives up to six times the rolled speed.
        float multiplier = going_away ? (speed * 3f) : speed;
        transform.Translate(multiplier * Time.deltaTime, 0f, 0f);

        float dist = Mathf.Abs(PlayerController.Player.transform.localPosition.x - transform.localPosition.x);
        if (dist > death_distance)
            Destroy(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        if (going_away) return;

        Enemy e = other.GetComponent<Enemy>();
        if (e)
        {
            // After a hit, the collider is off for collider_reset_time so that one contact cannot
            // hit the same enemy every frame.
            e.ReceiveDamage(this, 1f);
            GetComponent<Collider>().enabled = false;
            Invoke("enable_collider", collider_reset_time);
        }
    }

    void OnCollisionEnter()
    {
    }

    void enable_collider()
    {
        // Stays disabled once it is turning away.
        if (going_away) return;

        GetComponent<Collider>().enabled = true;
    }

    #region IDamageInflicter Members

    public Vector3 position
    {
        get { return transform.localPosition; }
    }

    public int damage
    {
        get { return inflicted_damage; }
    }

    public DamageModifier[] modifiers
    {
        get
        {
            return new DamageModifier[] { new DamageModifier("Boss", 1) };
        }
    }

    public string effect_id
    {
        get
        {
            return string.Empty;
        }
    }
    #endregion
}
