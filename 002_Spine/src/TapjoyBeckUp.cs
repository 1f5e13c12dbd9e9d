/*
 * Declares TapjoyBeckUp, a plain class with no members.
 */
using UnityEngine;

public class TapjoyBeckUp {
}
