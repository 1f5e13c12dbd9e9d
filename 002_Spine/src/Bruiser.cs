/*
 * Concrete Enemy subclass with no members; all behavior comes from Enemy.
 */
using UnityEngine;


public class Bruiser : Enemy
{
}
