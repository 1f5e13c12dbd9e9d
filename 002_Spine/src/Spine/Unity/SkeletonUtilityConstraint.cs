/*
 * Base for constraints tied to a SkeletonUtilityBone: enabling registers the component with the
 * nearest SkeletonUtility up the hierarchy, disabling unregisters it, and subclasses implement
 * DoUpdate.
 */
using UnityEngine;

namespace Spine.Unity {
	/// <summary>Base class for Skeleton Utility hierarchy-based constraints.</summary>
	[RequireComponent(typeof(SkeletonUtilityBone))]
	[ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {

		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		public abstract void DoUpdate();

		protected virtual void OnEnable() {
			utilBone = GetComponent<SkeletonUtilityBone>();
			// GetComponentInParent also checks this object itself.
			skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable() {
			skeletonUtility.UnregisterConstraint(this);
		}
	}
}
