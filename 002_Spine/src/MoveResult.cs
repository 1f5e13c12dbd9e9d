/// <summary>
/// Four values: none (0), moved (1), blocked (2) and trampled (3); none is the default.
/// </summary>
public enum MoveResult
{
	none,
	moved,
	blocked,
	trampled
}
