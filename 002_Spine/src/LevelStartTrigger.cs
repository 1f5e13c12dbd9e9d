/*
 * Starts the level timer the first time a Player-layer collider enters this trigger; disabling the
 * box collider keeps later entries from firing it again.
 */
using UnityEngine;

public class LevelStartTrigger : MonoBehaviour
{
    private BoxCollider boxCollider;
    private int playerLayer = -1;

    void Awake()
    {
        this.boxCollider = GetComponent<BoxCollider>();
        this.playerLayer = LayerMask.NameToLayer("Player");
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == this.playerLayer)
        {
            this.boxCollider.enabled = false;
            this.StartLevelTimer();
        }
    }

    void StartLevelTimer()
    {
        GlobalEventManager.Events.levelTimeStarted();
    }
}
