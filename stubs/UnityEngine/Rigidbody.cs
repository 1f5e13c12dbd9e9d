// Stand-in for the Unity engine: Rigidbody (moved by Physics.Simulate; no collision response).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		// Fields, so a prefab description can set them. A kinematic body does not move by itself.
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		public float drag;
	}
}
