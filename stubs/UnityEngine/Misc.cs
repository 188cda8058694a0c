// Stand-in for Unity's logging, enums, attributes and small namespaces (plain C#, no engine).
namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string prefix, object message) => System.Console.Error.WriteLine(prefix + (message ?? "Null"));
		public static void Log(object message) => Write("[Log] ", message);
		public static void LogWarning(object message) => Write("[Warning] ", message);
		public static void LogError(object message) => Write("[Error] ", message);
		public static void LogFormat(string format, params object[] args) => Write("[Log] ", string.Format(format, args));
		public static void LogErrorFormat(string format, params object[] args) => Write("[Error] ", string.Format(format, args));
		public static void LogException(System.Exception e) => Write("[Error] ", e == null ? null : e.GetType().Name + ": " + e.Message);
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute { }
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute { }
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : System.Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class TooltipAttribute : System.Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Class | System.AttributeTargets.Struct, AllowMultiple = true)]
	public class SpaceAttribute : System.Attribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class RangeAttribute : System.Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class TextAreaAttribute : System.Attribute { }
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class MultilineAttribute : System.Attribute { }
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute { public System.Type m_Type0; public RequireComponent(System.Type requiredComponent) { m_Type0 = requiredComponent; } }
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : System.Attribute { }
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : System.Attribute { }
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class AddComponentMenu : System.Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.Serialization
{
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : System.Attribute
	{
		public string oldName { get; }
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null) { if (!condition) throw new System.Exception("Assertion failed: " + (message ?? "value is false")); }
		public static void IsNotNull(object value, string message = null) { if (value == null) throw new System.Exception("Assertion failed: " + (message ?? "value is null")); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
