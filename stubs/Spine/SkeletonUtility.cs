// Stand-in for the Spine runtime: SkeletonUtility and SkeletonUtilityBone (Spine.Unity bone hierarchy helpers).
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	/// <summary>Keeps the constraints registered by SkeletonUtilityConstraint.</summary>
	public class SkeletonUtility : MonoBehaviour
	{
		private readonly List<SkeletonUtilityConstraint> constraints = new List<SkeletonUtilityConstraint>();

		public void RegisterConstraint(SkeletonUtilityConstraint constraint)
		{
			constraints.Add(constraint);
		}

		public void UnregisterConstraint(SkeletonUtilityConstraint constraint)
		{
			constraints.Remove(constraint);
		}
	}

	public class SkeletonUtilityBone : MonoBehaviour
	{
	}
}
