/*
 * Shows a star with a localized caption. Awake hides both parts, SetupData picks the achieved or
 * not-achieved texture, and start_anim_in reveals them after a delay and plays the "winstar" clip.
 */
using UnityEngine;

public class StarScript : MonoBehaviour
{
    public GameObject text;
    public GameObject star_object;

    public Texture2D active_star;
    public Texture2D inactive_star;
    
    public void Awake()
    {
        text.SetActive(false);
        star_object.SetActive(false);
    }

    public void SetupData(string caption, bool achieved)
    {
        text.GetComponent<TextMesh>().text = Locales.get(caption);

        if (achieved)
        {
            star_object.GetComponent<Renderer>().material.mainTexture = active_star;
        }
        else
        {
            star_object.GetComponent<Renderer>().material.mainTexture = inactive_star;
        }
    }

    public void start_anim_in(float delay)
    {
        // Invoke calls _anim by name after delay seconds.
        Invoke("_anim", delay);
    }

    void _anim()
    {
        text.SetActive(true);
        star_object.SetActive(true);
        GetComponentInChildren<Animation>().Play("winstar");
    }
}
