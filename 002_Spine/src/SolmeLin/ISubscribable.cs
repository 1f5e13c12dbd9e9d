namespace SolmeLin
{
	/// <summary>
	/// An object that attaches its handlers to global events in Subscribe and detaches them in
	/// Unsubscribe. Both return false when there was nothing to do.
	/// </summary>
	public interface ISubscribable
	{
		bool Subscribe();
		bool Unsubscribe();
		bool isSubscribed { get; }
	}
}
