/*
 * Exposes an object's Transform; IDamageable and IPickupResolver both extend this interface.
 */
using UnityEngine;

public interface ITransformable
{
	Transform selfTransform { get; }
}
