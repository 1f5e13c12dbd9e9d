/*
 * A serializable bundle of the Spine animation names a character plays with one weapon: blend and
 * full shooting variants, plus death, idle, kick, shake, walk and wound. It also holds the
 * weapon's muzzle transforms. The SpineAnimation attributes let the inspector pick names from the
 * skeleton's animations.
 */
using UnityEngine;
using Spine.Unity;

[System.Serializable]
public class WeaponAnimationSet
{
    public WeaponDefinition weapon;

    [SpineAnimation]
    public string[] blendShoot;

    [SpineAnimation]
    public string[] fullShoot;

    [SpineAnimation]
    public string fullDeath;

    [SpineAnimation]
    public string fullIdle;

    [SpineAnimation]
    public string fullKick;

    [SpineAnimation]
    public string fullShake;

    [SpineAnimation]
    public string fullWalk;

    [SpineAnimation]
    public string fullWound;

    public Transform[] muzzlePoints;
}
