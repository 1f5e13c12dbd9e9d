/*
 * Abstract Enemy subclass that adds no members; all behavior comes from Enemy.
 */
using UnityEngine;


public abstract class Ally: Enemy
{
}
