/// <summary>
/// Ordered by priority: a higher value wins. (int)emotion indexes Emotions.state_stickers.
/// </summary>
public enum Emotion
{
	normal,
	angry,
	hurt
}
