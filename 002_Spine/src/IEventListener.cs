/// <summary>
/// Called with an EventManager.EType value and an untyped argument.
/// </summary>
public interface IEventListener
{
	void EventTriggered(EventManager.EType eventType, object argument);
}
