/*
 * Runs when its entity dies, after a 0.05 s delay, or on morph when executes_on_morph is set. It
 * randomly detaches visible parts as flying chunks thrown away from the last hit, hides the
 * originals, then removes itself. With no children assigned, it uses the direct child transforms.
 * The died flag stops repeated death messages from scheduling it twice.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Takes care of _raspad()ing. I mean making enemies take their many pieces off
/// </summary>
[AddComponentMenu("Effects/Raspadator")]
public class Raspadator : MonoBehaviour
{
    public GameObject[] children;
    public int detach_chance = 40;
    public int ferocity = 20;

    private bool died = false;
    private Vector3 hitloc;

    public bool executes_on_morph;
    void on_entity_death(Vector3 last_hit_location)
    {
        // Instances set to run on morph ignore death messages, and on_morph runs them instead.
        if (executes_on_morph)
        {
            return;
        }

        if (died)
        {
            return;
        }
        died = true;
        hitloc = last_hit_location;
        Invoke("_raspad", 0.05f);
    }

    void on_morph()
    {
        if (executes_on_morph)
        {
            _raspad();
        }
    }

    void _raspad()
    {
        if ((children == null) || (children.Length == 0))
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform t in transform)
            {
                list.Add(t.gameObject);
            }
            children = list.ToArray();
            
        }

        // The throw points away from the hit, is lifted by 8 before normalizing, scaled to 25,
        // then lifted 5 more; a hit straight below gives (0, 30, 0).
        Vector3 dir = transform.position - hitloc;
        dir.y += 8f;
        dir.Normalize();
        dir *= 25f;
        dir.y += 5f;

        foreach (GameObject child in children)
        {
            if (child.GetComponent<Renderer>().enabled)
            {
                // On low quality, once the global chunk budget is used up, the remaining parts are
                // hidden instead of detached.
                if (Platform.quality == Platform.Quality.LOW && !Chunk.CanHaveMoreChunks())
                {
                    child.GetComponent<Renderer>().enabled = false;
                    continue;
                }
                // Random.Range(1, 100) gives 1 to 99, so a detach_chance of 40 detaches on 39 of
                // the 99 values.
                if (Random.Range(1, 100) < detach_chance)
                {
                    PersistantData.Data.bodypartsAmputated++;

                    if (child == null)
                    {
                        Debug.Log("child is null???");
                    }

                    GameObject ch = Instantiate(child);
                    ch.transform.parent = null;
                    ch.transform.position = new Vector3(child.transform.position.x, child.transform.position.y, 0f);
                    ch.transform.rotation = child.transform.rotation;
                    // lossyScale carries the world scale onto the copy, which has no parent.
                    ch.transform.localScale = child.transform.lossyScale;

                    // Only a ProjectileChunk copy announces a dropped head and gets the longer 4
                    // to 6 s lifespan; other copies get a new Chunk.
                    Chunk c = ch.GetComponent<ProjectileChunk>();
                    if (c == null)
                    {
                        c = ch.AddComponent<Chunk>();
                    }
                    else
                    {
                        EventManager.PostEvent(EventManager.EType.HEAD_DROPPED, c.gameObject);
                    }
                    c.init(ferocity, 360f, Random.Range(1.4f, 2f));
                    if (c is ProjectileChunk)
                    {
                        c.receive_lifespan(Random.Range(4f, 6f));
                    }
                    c.add_delta(new Vector2(dir.x, dir.y));
                    c.set_vaporize_effect("drops");
                    ch.SendMessage("on_chunkified", SendMessageOptions.DontRequireReceiver);

                    child.GetComponent<Renderer>().enabled = false;
                    Destroy(ch.GetComponent<NamedChild>());
                    
                }

            }
        }
        Destroy(this);
    }

    void Start()
    {

    }
}
