// Stand-in for the Unity engine (UnityEngine.ScriptableObject): plain, a base class only.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
