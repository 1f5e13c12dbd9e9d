/// <summary>
/// One form field of a WebRequest post.
/// </summary>
public class PostItem
{
	public string Key;
	public object Value;
}
