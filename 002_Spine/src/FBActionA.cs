/// <summary>
/// Same shape as FBAction; the Android bridge queues this type.
/// </summary>
public class FBActionA 
{
	public ActionType action;
	
	public string message, caption, description, name, imgLink;
	
	public enum ActionType
	{
		SHARE,
		LOGIN,
		NONE
	}
}
