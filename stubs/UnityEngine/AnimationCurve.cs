// Stand-in for the Unity engine: AnimationCurve and Keyframe.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
	}

	// Keys sorted by time; between two keys a cubic Hermite spline from their tangents,
	// outside the keys the end value (clamped).
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public AnimationCurve()
		{
		}

		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
				return 0f;
			Keyframe[] k = keys;
			if (time <= k[0].time)
				return k[0].value;
			if (time >= k[k.Length - 1].time)
				return k[k.Length - 1].value;
			int i = 0;
			while (i < k.Length - 2 && time >= k[i + 1].time)
				i++;
			Keyframe a = k[i];
			Keyframe b = k[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f)
				return b.value;
			float m0 = a.outTangent * dt;
			float m1 = b.inTangent * dt;
			if (float.IsInfinity(m0) || float.IsInfinity(m1))
				return a.value;
			float s = (time - a.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * m1;
		}
	}
}
