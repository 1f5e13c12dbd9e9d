// Stand-in for the Unity engine: the UnityEngine.Purchasing namespace (only imported by the game, which has its own store types).
namespace UnityEngine.Purchasing
{
}
