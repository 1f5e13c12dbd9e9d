/// <summary>
/// What swarm attach points belong to: swarmers latched on it bite it and change its status.
/// </summary>
public interface IAttachTarget : IDamageable, IModifiable
{
	void RegisterAttachPoint(SwarmAttachPoint point);
}
