// Stand-in for Unity's player, input and screen: reads commands, drives the frames and prints what is on screen.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityHost
{
	public static class TerminalPlayer
	{
		public const float SettleTime = 1f;

		public static void Run(TextReader input, TextWriter output)
		{
			Engine.Run(SettleTime);
			output.Write(Screen());
			string line;
			while ((line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0) continue;
				if (line == "quit") break;
				output.WriteLine("> " + line);
				string error = Execute(line);
				if (error != null) output.WriteLine(error);
				output.Write(Screen());
			}
		}

		// Runs one host command; returns an error text or null.
		public static string Execute(string line)
		{
			string[] parts = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
			string arg = line.Length > parts[0].Length ? line.Substring(parts[0].Length + 1) : string.Empty;
			switch (parts[0])
			{
				case "tap":
					// A last word *N taps N times, one frame apart.
					int star = arg.LastIndexOf(" *"), times;
					if (star < 0 || !int.TryParse(arg.Substring(star + 2), out times)) return Tap(arg);
					return Tap(arg.Substring(0, star), times);
				case "swipe": return Swipe(parts);
				case "type": Input.Type(arg.Replace("\\b", "\b").Replace("\\n", "\n")); break;
				case "back": Input.PressKey(KeyCode.Escape); break;
				case "pause": Engine.Broadcast("OnApplicationPause", true); Engine.Broadcast("OnApplicationFocus", false); break;
				case "resume": RalbeVex.Public.AY_RalbeVex.movedToBack = false; Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); break;
				case "net": Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
				case "wait":
					float s;
					if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s)) return "wait needs seconds";
					Engine.Run(s);
					return null;
				case "screen": return null;
				default: return "unknown command: " + parts[0];
			}
			Engine.Run(SettleTime);
			return null;
		}

		static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (MonoBehaviour b in Engine.behaviours)
			{
				Transform r = b.transform.root;
				if (r.gameObject.activeInHierarchy && !roots.Contains(r.gameObject)) roots.Add(r.gameObject);
			}
			return roots;
		}

		static void DrawOrder(GameObject go, List<GameObject> list)
		{
			if (!go.activeInHierarchy) return;
			list.Add(go);
			foreach (Transform c in go.transform.children.ToArray()) DrawOrder(c.gameObject, list);
		}

		// The top-most active object with that name that takes pointer events of the given kind.
		public static GameObject Find<T>(string name)
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject r in Roots()) DrawOrder(r, all);
			for (int i = all.Count - 1; i >= 0; i--)
				if (all[i].name == name && all[i].GetComponent<T>() != null && Selectable.GroupsAllow(all[i], false)) return all[i];
			return null;
		}

		static void Send<T>(GameObject go, System.Action<T> call)
		{
			foreach (T h in go.GetComponents<T>()) Engine.Guard(() => call(h));
		}

		public static string Tap(string name, int times = 1)
		{
			for (int i = 0; i < times; i++)
			{
				// Targets are found by object name, taking the last match in draw order, not by a
				// raycast at a screen position as Unity's EventSystem does. So in this stub an
				// object hidden under another still gets the tap, as long as nothing later in draw
				// order has the same name and a handler.
				GameObject go = Find<IPointerClickHandler>(name) ?? Find<IPointerDownHandler>(name);
				if (go == null) return "nothing to tap called " + name;
				if (go.GetComponent<Selectable>() is Selectable s && !s.IsInteractable()) return name + " is disabled just now (try wait 1)";
				PointerEventData e = new PointerEventData { pointerPress = go };
				Input.PressMouse();
				Engine.Step();
				Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
				Input.ReleaseMouse();
				Engine.Step();
				Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
				Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
			}
			Engine.Run(SettleTime);
			return null;
		}

		public static string Swipe(string[] names)
		{
			if (names.Length < 2) return "swipe needs letters";
			GameObject first = Find<IPointerDownHandler>(names[1]);
			if (first == null) return "nothing to press called " + names[1];
			PointerEventData e = new PointerEventData { pointerPress = first };
			Input.PressMouse();
			Engine.Step();
			Send<IPointerDownHandler>(first, h => h.OnPointerDown(e));
			GameObject last = first;
			// Enter and exit events go only to the cells named in the command, one frame apart,
			// and names with nothing found are skipped. Unity instead raises them as the pointer
			// moves over whatever its raycast hits.
			for (int i = 2; i < names.Length; i++)
			{
				Engine.Step();
				GameObject go = Find<IPointerEnterHandler>(names[i]);
				if (go == null) continue;
				Send<IPointerExitHandler>(last, h => h.OnPointerExit(e));
				Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(e));
				last = go;
			}
			Engine.Step();
			Input.ReleaseMouse();
			Engine.Step();
			// Pointer up goes to the pressed object, and no click is sent even when the swipe ends
			// on that object. Unity sends a click when the release happens over the object that
			// got the press.
			Send<IPointerUpHandler>(first, h => h.OnPointerUp(e));
			Engine.Run(SettleTime);
			return null;
		}

		static float Alpha(GameObject go)
		{
			float a = 1;
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) if (g.enabled) a *= g.alpha;
			return a;
		}

		static string VisibleText(GameObject go)
		{
			Text t = go.GetComponent<Text>();
			return t != null && t.enabled && t.color.a * Alpha(go) > 0.01f && !string.IsNullOrEmpty(t.text) ? t.text : null;
		}

		// A grid cell with nothing to see (a cleared letter) prints as "."; in an answer line it is a blank spacer.
		static string Cell(GameObject go, bool grid)
		{
			if (!go.activeInHierarchy) return ".";
			string text = null;
			foreach (Text t in go.GetComponentsInChildren<Text>()) if ((text = VisibleText(t.gameObject)) != null) break;
			bool target = go.GetComponentInChildren<IPointerDownHandler>() != null;
			if (text == null) text = go.GetComponent<Image>() is Image i && i.enabled && i.color.a > 0.01f ? "_" : grid ? "." : " ";
			return target ? go.name + ":" + text : text;
		}

		// What a player sees: texts top-down, letter grids and answer lines, and the names of what can be tapped.
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder("---- screen ----\n");
			List<string> taps = new List<string>();
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject r in Roots()) DrawOrder(r, all);
			HashSet<GameObject> done = new HashSet<GameObject>();
			foreach (GameObject go in all)
			{
				if (done.Contains(go)) continue;
				GridLayoutGroup grid = go.GetComponent<GridLayoutGroup>();
				HorizontalLayoutGroup line = go.GetComponent<HorizontalLayoutGroup>();
				if ((grid != null && grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount) || (line != null && go.transform.childCount > 0 && go.GetComponentInChildren<Text>() != null && go.GetComponent<Button>() == null))
				{
					List<Transform> children = go.transform.children.FindAll(c => c.gameObject.activeSelf);
					children.Sort((a, b) => a.localPosition.y != b.localPosition.y ? b.localPosition.y.CompareTo(a.localPosition.y) : a.localPosition.x.CompareTo(b.localPosition.x));
					string row = null;
					for (int i = 0; i < children.Count; i++)
					{
						row = (i > 0 && children[i].localPosition.y == children[i - 1].localPosition.y ? row + " " : (row != null ? row + " ]\n" : string.Empty) + "  [ ") + Cell(children[i].gameObject, grid != null);
						List<GameObject> sub = new List<GameObject>();
						Engine.Subtree(children[i].gameObject, sub);
						done.UnionWith(sub);
					}
					if (row != null) sb.AppendLine(row + " ]");
					continue;
				}
				if (go.transform.parent != null && (go.transform.parent.parent == null || (go.GetComponent<CanvasGroup>() is CanvasGroup own && own.ignoreParentGroups))) sb.AppendLine("[" + go.name.Replace("(Clone)", "") + "]");
				string text = VisibleText(go);
				if (text != null) sb.AppendLine("  " + text.Replace("\n", " / "));
				if ((go.GetComponent<Button>() is Button b && b.IsInteractable()) || (go.GetComponent<InputField>() is InputField f && f.IsInteractable())
					|| (go.GetComponent<IPointerClickHandler>() != null && go.GetComponent<Selectable>() == null))
					if (Selectable.GroupsAllow(go, false) && !taps.Contains(go.name)) taps.Add(go.name);
			}
			if (RalbeVex.Public.AY_RalbeVex.movedToBack) sb.AppendLine("(the app is in the background: resume)");
			sb.AppendLine("  tap: " + string.Join(", ", taps));
			return sb.ToString();
		}
	}
}
