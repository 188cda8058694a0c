// Stand-in for Unity's logging, enums, attributes and small namespaces (plain C#, no engine).
namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string prefix, object message) => System.Console.Error.WriteLine(prefix + (message ?? "Null"));
		public static void Log(object message) => Write("[Log] ", message);
		public static void LogError(object message) => Write("[Error] ", message);
		/// <summary>
		/// Writes only the exception's type name and message to standard error, unlike Unity, which
		/// also logs the stack trace.
		/// </summary>
		public static void LogException(System.Exception e) => Write("[Error] ", e == null ? null : e.GetType().Name + ": " + e.Message);
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum KeyCode { Escape = 27 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute { }
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute { }
}

// These namespaces only need to exist: the game's files name them in a using.
namespace UnityEngine.Serialization { public class FormerlySerializedAsAttribute : System.Attribute { } }
namespace UnityEngine.Assertions { public static class Assert { } }
namespace UnityEngine.SceneManagement { public static class SceneManager { } }
