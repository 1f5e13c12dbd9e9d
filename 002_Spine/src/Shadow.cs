using UnityEngine;

/// <summary>
/// The blob shadow under a character. Its owner looks it up and switches its Renderer off when it
/// dies.
/// </summary>
public class Shadow : MonoBehaviour
{
}
