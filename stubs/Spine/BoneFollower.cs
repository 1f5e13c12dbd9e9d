// Stand-in for the Spine runtime: BoneFollower (Spine.Unity; without skeleton data its bone has no pose to follow).
using UnityEngine;

namespace Spine.Unity
{
	public class BoneFollower : MonoBehaviour
	{
		public SkeletonRenderer SkeletonRenderer;
		public Bone bone;
		public string boneName;
	}
}
