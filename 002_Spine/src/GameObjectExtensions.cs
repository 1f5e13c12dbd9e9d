/*
 * Moves a game object into the current level's action tray at a given x and height, and resets its
 * scale.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void AddToTray(this GameObject o, float at_x_position, float altitude = 0, float zedd = 0)
    {
        o.transform.parent = Level.current.action_tray;
        o.transform.localPosition = new Vector3(at_x_position, altitude, 0);
        // Passes the z offset to any offset_renderer_z handler, while the local position's z stays
        // 0.
        o.SendMessage("offset_renderer_z", zedd,SendMessageOptions.DontRequireReceiver);
        o.transform.localScale = Vector3.one;        
    }
}
