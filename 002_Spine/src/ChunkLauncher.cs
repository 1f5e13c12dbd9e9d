/*
 * On start, spawns a random number of debris chunks from random prefabs above its own position. It
 * sets each chunk's launch force, lifespan, extra velocity, scale and vaporize effect, then
 * destroys itself.
 */
using UnityEngine;


public class ChunkLauncher : MonoBehaviour {

    public GameObject[] chunk_prefabs;
    public float ferocity;

    public int num_chunks_min;
    public int num_chunks_max;

    public float altitude;
    public float scale;
    public Vector2 delta;
    public string vaporize_effect_id;

    void Start()
    {
        // Int Random.Range excludes its upper bound, so the +1 lets num_chunks_max be chosen.
        int num_chunks = Random.Range(num_chunks_min, num_chunks_max + 1);
        for (int i = 0; i < num_chunks; i++)
        {
            launch();
        }
        Destroy(gameObject);
    }
	
	void launch()
    {
        GameObject prefab = chunk_prefabs.GetRandom();
        GameObject ch = Instantiate(prefab);
        ch.transform.parent = null;
        ch.transform.position = new Vector3(transform.position.x, transform.position.y + altitude, 0f);
        Chunk c = ch.GetComponent<Chunk>();
        // Adds a Chunk when the prefab lacks one, so the setup below always has a target.
        if (c == null)
        {
            c = ch.AddComponent<Chunk>();
        }
        c.init(ferocity, 360f, 1f);
        c.receive_lifespan(Random.Range(2f, 3f));
        c.add_delta(delta);
        c.receive_scale(scale);
        c.set_vaporize_effect(vaporize_effect_id);
    }
}
