// Stand-in for Unity's clock, input, application, PlayerPrefs, Resources and plain assets (placeholders: no renderer, no audio).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float realtimeSinceStartup { get { return time; } }
	}

	// Mouse button 0 and keys as the host drives them; Down/Up flags last one frame.
	public static class Input
	{
		static bool held, down, up, nextDown, nextUp;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		static string nextString = string.Empty;
		public static string inputString { get; private set; } = string.Empty;

		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		public static void PressMouse() { nextDown = true; }
		public static void ReleaseMouse() { nextUp = true; }
		public static void PressKey(KeyCode key) { nextKeys.Add(key); }
		public static void Type(string text) { nextString += text; }

		internal static void BeginFrame()
		{
			down = nextDown; up = nextUp;
			if (down) held = true;
			if (up) held = false;
			nextDown = nextUp = false;
			keys.Clear(); keys.UnionWith(nextKeys); nextKeys.Clear();
			inputString = nextString; nextString = string.Empty;
		}
		internal static void EndFrame() { down = up = false; keys.Clear(); inputString = string.Empty; }
		internal static void Clear() { held = nextDown = nextUp = false; nextKeys.Clear(); nextString = string.Empty; EndFrame(); }
	}

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get; private set; }
		public static readonly List<string> OpenedURLs = new List<string>();

		public static void OpenURL(string url) { OpenedURLs.Add(url); }

		internal static void Reset(string path)
		{
			persistentDataPath = path ?? System.Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(System.AppContext.BaseDirectory, "save");
			Directory.CreateDirectory(persistentDataPath);
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			OpenedURLs.Clear();
		}
	}

	// Kept in one JSON file under persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		internal static void Load()
		{
			values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value.ToString(); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		// Reads the size from a PNG header.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public static class Resources
	{
		static string Root { get { return Path.Combine(System.AppContext.BaseDirectory, "Resources"); } }

		static Object FromFile(string file, System.Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			if (type == typeof(Sprite) || type == typeof(Texture2D))
			{
				if (!file.EndsWith(".png")) return null;
				Texture2D tex = new Texture2D(1, 1);
				tex.LoadImage(File.ReadAllBytes(file));
				tex.name = name;
				if (type == typeof(Texture2D)) return tex;
				Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				s.name = name;
				return s;
			}
			if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				if (FromFile(f, typeof(T)) is T t) return t;
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir);
				System.Array.Sort(files, System.StringComparer.Ordinal);
				foreach (string f in files) if (FromFile(f, typeof(T)) is T t) list.Add(t);
			}
			return list.ToArray();
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public void Stop() { }
	}

	// Writes a blank placeholder PNG: there is no renderer.
	public static class ScreenCapture
	{
		public static readonly byte[] BlankPng = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
		public static void CaptureScreenshot(string path) { File.WriteAllBytes(path, BlankPng); }
	}
}
