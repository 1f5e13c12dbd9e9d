using Xunit;

// The game keeps global state (GlobalEventManager.Events, PersistantData.Data, Level.current, the engine stand-in's scene):
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
