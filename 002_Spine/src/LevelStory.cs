using System;

/// <summary>
/// A story a level plays at its start or, with showAtEnd, before its end screen.
/// </summary>
[Serializable]
public class LevelStory
{
	public string storyID = string.Empty;
	public bool showAtEnd;
}
