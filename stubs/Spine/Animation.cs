// Stand-in for the Spine runtime: Animation, known by its name only (no timelines without skeleton data).
namespace Spine
{
	public class Animation
	{
		public string name;
		public float duration;

		public Animation(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}
	}
}
