/*
 * Helpers that set a single world-position axis of a transform, and a name search through its
 * descendants.
 */
using UnityEngine;
using UnityEngine.UI;



public static class TransformExtensions
{
    public static void SetPositionX(this Transform transform, float val)
    {
        Vector3 p = transform.position;
        p.x = val;
        transform.position = p;
    }

    public static void SetPositionY(this Transform transform, float val)
    {
        Vector3 p = transform.position;
        p.y = val;
        transform.position = p;
    }

    public static void SetPositionZ(this Transform transform, float val)
    {
        Vector3 p = transform.position;
        p.z = val;
        transform.position = p;
    }

    /// <summary>
    /// Depth-first search: it tests each child's name, then that child's subtree, before moving to
    /// the next sibling. It returns the first match or null, and never tests xform itself.
    /// </summary>
    public static Transform FindChildRecursively(this Transform xform, string name)
    {
        Transform retval = null;
        foreach (Transform child in xform)
        {
            if (child.name == name)
            {
                retval = child;
                break;
            }
            retval = FindChildRecursively(child, name);
            if (retval != null)
                break;
        }
        return retval;
    }
}
