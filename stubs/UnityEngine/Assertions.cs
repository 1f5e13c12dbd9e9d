// Stand-in for the Unity engine: the UnityEngine.Assertions namespace (only imported by the game).
namespace UnityEngine.Assertions
{
}
