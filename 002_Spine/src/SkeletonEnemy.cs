/*
 * Declares an Enemy subclass that adds nothing to the inherited behaviour.
 */
using UnityEngine;

public class SkeletonEnemy : Enemy {

}
