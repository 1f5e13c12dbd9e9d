// Stand-in for the Spine runtime: Skeleton, Bone and BoneData (no skeleton data, so no bones unless added).
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		public bool flipX;
		public List<Bone> Bones = new List<Bone>();

		public bool FlipX
		{
			get { return flipX; }
			set { flipX = value; }
		}
	}

	public class Bone
	{
		public BoneData data;

		public BoneData Data
		{
			get { return data; }
		}
	}

	public class BoneData
	{
		public string name;
	}
}
