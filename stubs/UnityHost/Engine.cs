// Stand-in for Unity's player loop: frames on a simulated clock, object life cycle (Awake/OnEnable/Start/Update/OnDisable/OnDestroy),
// coroutines and deferred destroys.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityHost
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;
		public static int frameCount;
		public static readonly List<System.Exception> Errors = new List<System.Exception>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<System.Action> startQueue = new List<System.Action>();
		static List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
		static List<KeyValuePair<int, System.Action>> later = new List<KeyValuePair<int, System.Action>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// Clears the scene and the clock; PlayerPrefs are read again from the given folder.
		public static void Reset(string persistentDataPath)
		{
			List<GameObject> all = new List<GameObject>();
			foreach (MonoBehaviour b in behaviours) if (!all.Contains(b.transform.root.gameObject)) Subtree(b.transform.root.gameObject, all);
			foreach (GameObject go in all) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); later.Clear(); Errors.Clear();
			frameCount = 0;
			Time.time = 0;
			Input.Clear();
			Application.Reset(persistentDataPath);
			PlayerPrefs.Load();
		}

		public static void RunLater(System.Action action, int frames = 1)
		{
			later.Add(new KeyValuePair<int, System.Action>(frameCount + frames, action));
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Step()
		{
			frameCount++;
			Time.time += FrameTime;
			Time.deltaTime = FrameTime;
			Input.BeginFrame();
			foreach (KeyValuePair<int, System.Action> l in later.ToArray())
				if (l.Key <= frameCount) { later.Remove(l); Guard(l.Value); }
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Call(b, "Update");
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Ready && c.owner.go.activeInHierarchy) c.Step();
			coroutines.RemoveAll(c => c.done);
			UnityEngine.UI.LayoutGroup.LayoutAll();
			foreach (KeyValuePair<float, Object> d in destroyQueue.ToArray())
				if (d.Key <= Time.time + 1e-4f) { destroyQueue.Remove(d); DestroyNow(d.Value); }
			Input.EndFrame();
		}

		public static void Guard(System.Action a)
		{
			try { a(); } catch (System.Exception e) { Report(e); }
		}

		public static void Report(System.Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Errors.Add(e);
			Debug.LogException(e);
		}

		internal static void Register(MonoBehaviour b) { behaviours.Add(b); }

		public static MethodInfo FindMethod(System.Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) { found = m; break; }
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		public static void Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(target, args);
				if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb && mb.go.activeInHierarchy) mb.StartCoroutine(e);
			}
			catch (System.Exception e) { Report(e); }
		}

		// Calls a message method of the behaviour (any visibility), as Unity does.
		public static void Call(Behaviour b, string name, object arg = null)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m != null) Invoke(b, m, m.GetParameters().Length == 0 ? null : new object[] { arg });
		}

		// Sends a message to every behaviour of the active scene (OnApplicationPause/Focus).
		public static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.isActiveAndEnabled) Call(b, name, arg);
		}

		internal static void Awaken(Behaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			List<GameObject> all = new List<GameObject>();
			Subtree(go, all);
			foreach (GameObject g in all)
			{
				if (now ? !g.activeInHierarchy : !g.active) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is Behaviour b) || c.destroyed) continue;
					if (now) Awaken(b);
					else
					{
						if (b.awoken && b.enabled) Call(b, "OnDisable");
						if (b is MonoBehaviour mb) mb.StopAllCoroutines();
					}
				}
			}
		}

		internal static void Subtree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform c in go.rectTransform.children.ToArray()) Subtree(c.gameObject, all);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj != null) destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
		}

		public static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				List<GameObject> all = new List<GameObject>();
				Subtree(go, all);
				// Every object of the subtree gets OnDisable/OnDestroy before any is marked destroyed.
				List<GameObject> active = all.FindAll(g => g.activeInHierarchy);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray()) DestroyComponent(c, active.Contains(g));
				foreach (GameObject g in all) g.destroyed = true;
				if (go.rectTransform._parent != null) go.rectTransform._parent.children.Remove(go.rectTransform);
			}
			else if (obj is Component c && !(c is Transform)) DestroyComponent(c, c.go.activeInHierarchy);
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			// OnDestroy reaches every behaviour that has been awake, also on an object deactivated since.
			if (c is Behaviour b && b.awoken)
			{
				if (active && b.enabled) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); behaviours.Remove(mb); }
			c.destroyed = true;
			c.go.components.Remove(c);
		}
	}
}
