// Stand-in for the Spine runtime: SkeletonUtility and SkeletonUtilityBone (Spine.Unity bone hierarchy helpers).
using UnityEngine;

namespace Spine.Unity
{
	/// <summary>Takes the registrations of SkeletonUtilityConstraint; nothing reads them.</summary>
	public class SkeletonUtility : MonoBehaviour
	{
		public void RegisterConstraint(SkeletonUtilityConstraint constraint)
		{
		}

		public void UnregisterConstraint(SkeletonUtilityConstraint constraint)
		{
		}
	}

	public class SkeletonUtilityBone : MonoBehaviour
	{
	}
}
