/// <summary>
/// Spine track indices; the Spine enemies move on track 10.
/// </summary>
public enum ANIM_LAYERS
{
	MOVE = 10
}
