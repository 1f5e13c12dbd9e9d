/// <summary>
/// Holds one Facebook request: its kind and its share texts.
/// </summary>
public class FBAction 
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
