/*
 * Moves a short-lived debris piece in the XY plane and removes it when its time runs out. init or
 * the receive_ calls give it random velocity, random spin and a lifespan. Update moves, rotates
 * and ages it, while FixedUpdate applies gravity and a bounce at y = 0. When life drops below zero
 * it spawns the optional vaporize effect and destroys itself. A static counter, raised in init and
 * lowered in OnDestroy, backs CanHaveMoreChunks.
 */
using System;

using UnityEngine;

[AddComponentMenu("Effects/Chunk")]
public class Chunk : MonoBehaviour {
    private bool inited = false;
    protected float life_left = 0.0f;
    protected Vector3 velocity = Vector3.zero;
    protected Vector3 spin = Vector3.zero;
    protected int bounce_count = 0;
    protected const float GRAVITY = 6f;
    const float BOUNCE_SPEED_TRESHOLD = 22.0f;
    const float BOUNCE_SPIN = 200f;
    
    protected bool ground_contact = false;
    protected float _scale = 1.0f;
    protected string vaporize_effect = string.Empty;

    protected static int numChunks = 0;

    public void receive_velocity(float velocity) {
        // Each call adds a new random offset in [-velocity, velocity] on x and y, so repeated
        // calls accumulate.
        this.velocity += new Vector3(UnityEngine.Random.Range(-velocity, velocity), UnityEngine.Random.Range(-velocity, velocity), 0);
    }
    public void receive_spin(float spin) {
        this.spin += new Vector3(0, 0, UnityEngine.Random.Range(-spin, spin));
    }
    public void receive_lifespan(float life) {
        this.life_left = life;
    }
    public void receive_scale(float scale) {
        this._scale = scale;
    }
    public void add_delta(Vector2 delta) {
        this.velocity.x += delta.x;
        this.velocity.y += delta.y;
    }
    public void init(float velocity, float spin, float life) {
        Chunk.numChunks++;
        inited = true;
        receive_velocity(velocity);
        receive_spin(spin);
        receive_lifespan(life);
    }
    public void set_vaporize_effect(string effect_id) {
        vaporize_effect = effect_id;
    }
    /// <summary>
    /// Moves the mesh so it is centred on its vertex average and shifts the transform by that
    /// average, so the chunk spins about its own centre. Example: vertices averaging (1,0,0) move
    /// by -1 on x, and localPosition gains +1. Without a MeshFilter nothing happens, including the
    /// scaling.
    /// </summary>
    protected virtual void reprocess_pivot() {
        Vector3 sum = Vector3.zero;
        MeshFilter mf = GetComponent<MeshFilter>();
        if (!mf) { return; }
        Mesh mesh = mf.mesh;
        foreach (Vector3 vert in mesh.vertices) {
            sum += vert;
        }
        sum /= mesh.vertices.Length;
        Vector3[] modified_vertices = new Vector3[mesh.vertices.Length];
        for (int i = 0; i < mesh.vertices.Length; i++) {
            modified_vertices[i] = mesh.vertices[i] - sum;
        }
        mesh.vertices = modified_vertices;
        transform.localPosition += sum;
        transform.localScale = Vector3.one * _scale;
    }
    // Use this for initialization
    protected virtual void Start() {
        reprocess_pivot();
    }

    // Update is called once per frame
    protected virtual void Update() {
        transform.Translate(velocity * Time.deltaTime, Space.World);
        transform.Rotate(spin * Time.deltaTime);
        life_left -= Time.deltaTime;
        if (life_left < 0.0f) {
            kill_me();
        }
    }
    protected void kill_me() {
        if (this.vaporize_effect != string.Empty) {
            Utility.create_new_effect(vaporize_effect, transform.position, false);
        }
        Destroy(gameObject);
    }
    protected void do_physics() {
        // Once grounded the chunk stays put, and its spin is cleared on every physics step.
        if (ground_contact) { spin = Vector3.zero; return; }
        if (transform.position.y < 0) {
            bounce();
        }
        else {
            // Gravity is taken off once per physics step and is not scaled by deltaTime.
            velocity.y -= GRAVITY;
        }
    }
    protected virtual void bounce() {
        bounce_count++;
        // Chunks that are not projectiles have a 45% chance per bounce of expiring on the next
        // Update.
        if (!(this is ProjectileChunk) && UnityEngine.Random.Range(0, 100) < 45) {
            life_left = -1.0f;
        }
        Vector3 temp = transform.position;
        // Mirrors a position below y = 0 back above it.
        temp.y = -temp.y;
        transform.position = temp;
        if (GetComponent<Collider>()) {
            GetComponent<Collider>().enabled = true;
        }
        // An impact with |vy| under 22 stops the chunk. A faster one rebounds at a fifth of its
        // vertical speed, so vy -40 becomes 8, with halved and jittered horizontal speed and new
        // spin.
        if (Mathf.Abs(velocity.y) < BOUNCE_SPEED_TRESHOLD) {
            velocity.x = 0;
            velocity.y = 0;
            ground_contact = true;
            spin = Vector3.zero;
        }
        else {
            velocity.y *= -0.2f;
            velocity.x *= 0.5f;
            velocity.x += (UnityEngine.Random.Range(-1.0f, 1.0f) * Mathf.Abs(velocity.x));
            velocity.x += UnityEngine.Random.Range(-5, 5);
            spin.z = UnityEngine.Random.Range(-400.0f, 400.0f);
        }
    }
    protected virtual void FixedUpdate() {
        do_physics();
    }
    void OnDestroy() {
        Chunk.numChunks--;
    }
    public static bool CanHaveMoreChunks() {
        // Allows new chunks while at most five are counted.
        if (Chunk.numChunks > 5) { return false; }
        return true;
    }
}
