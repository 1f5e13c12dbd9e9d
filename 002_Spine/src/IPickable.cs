/// <summary>
/// An option for a weighted random pick.
/// </summary>
public interface IPickable
{
	int weighted_probability { get; }
}
