// Stand-in for the Spine runtime: SkeletonGraphic (Spine.Unity UI skeleton; drawing is plain).
using System;
using UnityEngine;

namespace Spine.Unity
{
	/// <summary>Plays animations by name through its AnimationState, which Update advances by Time.deltaTime.</summary>
	public class SkeletonGraphic : MonoBehaviour
	{
		[NonSerialized] private AnimationState _state;
		[NonSerialized] private SkeletonGraphic _stateOwner;

		public AnimationState AnimationState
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

		public void Update()
		{
			AnimationState.Update(Time.deltaTime);
		}
	}
}
