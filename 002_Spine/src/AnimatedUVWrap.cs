/*
 * Scrolls the renderer's texture offset by delta_offset per second each frame.
 */
using UnityEngine;

public class AnimatedUVWrap : MonoBehaviour {

    public Vector2 delta_offset;
	void Update () {
        GetComponent<Renderer>().material.mainTextureOffset += delta_offset * Time.deltaTime;
	}
}
