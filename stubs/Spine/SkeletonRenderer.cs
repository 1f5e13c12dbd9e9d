// Stand-in for the Spine runtime: SkeletonRenderer, SkeletonAnimation and SkeletonAnimator (Spine.Unity components; drawing is plain).
using System;
using UnityEngine;

namespace Spine.Unity
{
	/// <summary>Holds the skeleton; each component (a clone too) gets its own on first use.</summary>
	public class SkeletonRenderer : MonoBehaviour
	{
		[NonSerialized] private Skeleton _skeleton;
		[NonSerialized] private SkeletonRenderer _skeletonOwner;

		public Skeleton skeleton
		{
			get
			{
				if (!ReferenceEquals(_skeletonOwner, this))
				{
					_skeletonOwner = this;
					_skeleton = new Skeleton();
				}
				return _skeleton;
			}
		}
	}

	/// <summary>
	/// Plays animations by name through its AnimationState, which Update advances by
	/// Time.deltaTime times timeScale. Start plays AnimationName on track 0 when it is set.
	/// </summary>
	public class SkeletonAnimation : SkeletonRenderer
	{
		public string AnimationName;
		public bool loop;
		public float timeScale = 1f;

		[NonSerialized] private AnimationState _state;
		[NonSerialized] private SkeletonAnimation _stateOwner;

		public AnimationState state
		{
			get
			{
				if (!ReferenceEquals(_stateOwner, this))
				{
					_stateOwner = this;
					_state = new AnimationState();
				}
				return _state;
			}
		}

		public AnimationState AnimationState
		{
			get { return state; }
		}

		public void Start()
		{
			if (!string.IsNullOrEmpty(AnimationName))
			{
				state.SetAnimation(0, AnimationName, loop);
			}
		}

		public void Update()
		{
			state.Update(Time.deltaTime * timeScale);
		}
	}

	/// <summary>A skeleton posed by a Mecanim Animator; it has no AnimationState.</summary>
	public class SkeletonAnimator : SkeletonRenderer
	{
	}
}
