/*
 * Awake publishes this instance through the static Resources field and builds a pool of 25 bullets
 * from the prefab.
 */
using UnityEngine;
using SolmeLin.Pool;

public class LevelResources : MonoBehaviour
{
    [Header("Bullet Pool")]
    public ImmediateBullet immediateBulletPrefab;
    public Pool<Bullet> immediateBullets;

    public static LevelResources Resources;

    void Awake()
    {
        Resources = this;
        this.immediateBullets = new Pool<Bullet>(this.immediateBulletPrefab, 25, true);
    }

    void Start ()
    {
    }
	
	void Update ()
    {
	}
}
