// Stand-in for the Unity engine (not served by any registry): only what BrivaRo.Crafting, its example and tests call.
namespace UnityEngine
{
	/// <summary>
	/// Base of the engine's objects and assets.
	/// </summary>
	public class Object
	{
		/// <summary>
		/// Copies an object as the engine does: its fields are copied, the assets it references stay shared.
		/// </summary>
		public static T Instantiate<T>(T lOriginal) where T : Object {
			return (T) lOriginal.MemberwiseClone();
		}
	}

	/// <summary>
	/// An asset made by designers.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() {
			return new T();
		}
	}

	/// <summary>
	/// A script that the engine creates and wakes.
	/// </summary>
	public class MonoBehaviour : Object
	{
	}
}
