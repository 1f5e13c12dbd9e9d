/*
 * Adds no overrides, so iOS builds get the base class's do-nothing behaviour.
 */
using UnityEngine;

public class Facebook_iOS: FacebookNative {
}
