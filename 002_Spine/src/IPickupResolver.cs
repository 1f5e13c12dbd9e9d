/// <summary>
/// Whoever collects pickups; OnPickup returns whether the pickup was taken.
/// </summary>
public interface IPickupResolver : ITransformable
{
	bool OnPickup(Pickup what);
}
