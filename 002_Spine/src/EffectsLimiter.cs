/*
 * Caps the number of live blood effects of each kind with static per-kind counters. Each instance
 * counts itself in on Awake, destroys its object when the count goes past its limit, and counts
 * itself out in OnDestroy. Reset zeroes the counts, and CanHasBeedSpots lets other code ask
 * whether another bleed spot fits.
 */
using UnityEngine;

[AddComponentMenu("Effects/Effects Limiter")]
public class EffectsLimiter : MonoBehaviour
{
    public enum Kind
    {
        BLOOD_DROPS, BLOOD_SPATTER, BLEED_SPOT, COUNT
    }
    public Kind kind;
    public int maxAcceptableInstances = 6;
    public static int maxBloodDrops_lowQuality = 4;
    public static int maxBloodDrops_hiQuality = 6;
    public static int bleedSpots = 0;

    /// <summary>
    /// limits holds the current count for each kind, and maxInstances holds the limit most recently
    /// reported by an instance of that kind.
    /// </summary>
    private static int[] limits = new int[(int)Kind.COUNT];
    private static int[] maxInstances = new int[(int)Kind.COUNT];

    public static void Reset()
    {
        for (int i = 0; i < (int)Kind.COUNT; i++)
        {
            limits[i] = 0;
        }
    }

    void Awake()
    {
        limits[(int)kind]++;
        maxInstances[(int)kind] = maxAcceptableInstances;

        if (limits[(int)kind] > maxAcceptableInstances)
        {
            Destroy(gameObject);
        }

        if (kind == Kind.BLEED_SPOT)
        {
            bleedSpots = limits[(int)kind];
        }

        this.enabled = false;
    }

    void OnDestroy()
    {
        limits[(int)kind]--;
        if (kind == Kind.BLEED_SPOT)
        {
            bleedSpots--;
        }
    }

    public static bool CanHasBloodDrops()
    {
        return false;
    }

    public static bool CanHasBeedSpots()
    {
        if (maxInstances[(int)Kind.BLEED_SPOT] == 0)
        {
            return true;
        }
        return (limits[(int)Kind.BLEED_SPOT] < maxInstances[(int)Kind.BLEED_SPOT]);
    }
}
