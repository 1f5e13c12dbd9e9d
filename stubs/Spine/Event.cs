// Stand-in for the Spine runtime: Event and EventData (a keyed animation event and its data).
namespace Spine
{
	public class EventData
	{
		public string name;
		public int Int;

		public EventData(string name)
		{
			this.name = name;
		}
	}

	public class Event
	{
		public EventData data;
		public int intValue;

		public Event(float time, EventData data)
		{
			this.data = data;
			intValue = data.Int;
		}

		public EventData Data
		{
			get { return data; }
		}
	}
}
