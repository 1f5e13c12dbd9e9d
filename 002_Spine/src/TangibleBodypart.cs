/*
 * A shootable body part of an enemy. On Start it walks up the hierarchy to find the owning Enemy,
 * looks up its BodypartDefinition by id, takes its hit points and registers with the enemy. It
 * removes itself if either lookup fails. detach copies the object as a flying chunk and hides the
 * original's renderer.
 */
using UnityEngine;

public class TangibleBodypart : MonoBehaviour, IPickable
{
    public string id;
    internal Enemy parent = null;

    internal BodypartDefinition definition = null;
    internal bool shot_off = false;
    internal int hit_points;

    void Start()
    {
        Transform t = transform;
        // Climbs from this transform toward the root until it finds an Enemy; a parent set before
        // Start skips the search.
        for (; ; )
        {
            if (parent == null)
            {
                parent = t.gameObject.GetComponent<Enemy>();
                if (parent != null)
                {
                    break;
                }

                if (t.parent == null)
                {
                    Debug.Log("Bodypart " + name + " could not find a parent enemy, aborting now");
                    Destroy(this);
                    return;
                }
                t = t.parent;
                continue;
            }

            break;
        }

        foreach (BodypartDefinition d in parent.definition.bodyparts)
        {
            if (d.id == id)
            {
                definition = d;
                break;
            }
        }

        if (definition == null)
        {
            Destroy(this);
            return;
        }

        hit_points = definition.hit_points;

        parent.register_bodypart(this);
    }

    public void detach()
    {
        PersistantData.Data.bodypartsAmputated++;
        GameObject ch = Instantiate(gameObject);
        TangibleBodypart tb = ch.GetComponent<TangibleBodypart>();
        // The copy loses its TangibleBodypart, so it no longer acts as a live body part.
        Destroy(tb);
        ch.transform.parent = null;
        ch.transform.position = transform.position;
        ch.transform.rotation = transform.rotation;
        ch.transform.localScale = transform.lossyScale;
        Chunk c = ch.GetComponent<Chunk>();
        if (c == null)
        {
            c = ch.AddComponent<Chunk>();
        }
        else
        {
            // An existing but disabled Chunk on the copy is turned on so that it updates.
            if (!c.enabled)
            {
                c.enabled = true;
            }
        }
        c.init(32f, 360f, 5f);
        ch.SendMessage("on_chunkified", SendMessageOptions.DontRequireReceiver);
        GetComponent<Renderer>().enabled = false;
        Destroy(this);
    }

    public int weighted_probability
    {
        get
        {
            return definition.prominence;
        }
    }
}
