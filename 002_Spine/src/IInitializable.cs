/// <summary>
/// Initialize reports success as a bool; isInitialized exposes the state afterwards.
/// </summary>
public interface IInitializable
{
	bool Initialize();
	bool isInitialized { get; }
}
