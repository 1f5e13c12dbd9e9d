/*
 * Base class for special powers: each one runs trigger once when Unity calls Start.
 */
using UnityEngine;

public abstract class SpecialPower : MonoBehaviour
{
    protected abstract void trigger();

    void Start()
    {
        trigger();
    }
}
