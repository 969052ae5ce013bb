// A plain stand-in for the Unity engine (not Unity's code): see the README.
// The game imports this namespace but uses nothing in it; a namespace only exists with a type inside.
namespace UnityEditor
{
	internal static class NamespaceMarker { }
}
