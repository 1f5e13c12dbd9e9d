/*
 * Starts the ambient sound family named in ambient_family, delay seconds after Start, by invoking
 * _play.
 */
using UnityEngine;

public class Ambience : MonoBehaviour {
    public string ambient_family = string.Empty;
    public float delay = 0.1f;

    // Use this for initialization
    void Start() {
        Invoke("_play", delay);
    }

    void _play() {
        Audio.play_ambient(ambient_family);
    }
}
