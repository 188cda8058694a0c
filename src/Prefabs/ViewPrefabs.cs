using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// The views' prefabs, built in code: one static method per view name
/// (in the partial files beside this one). They are built once under an inactive holder, like prefab assets.
/// A view with no builder is a plain dialog: its text (the view name as text key) and btn_Close.
/// </summary>
public static partial class ViewPrefabs
{
	private static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	private static GameObject holder;

	public static GameObject Get(string name)
	{
		GameObject prefab;
		if (prefabs.TryGetValue(name, out prefab) && prefab != null)
		{
			return prefab;
		}
		if (holder == null)
		{
			holder = new GameObject("Prefabs");
			holder.SetActive(false);
		}
		MethodInfo builder = typeof(ViewPrefabs).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic);
		prefab = builder != null ? (GameObject)builder.Invoke(null, null) : PlainDialog<AY_DialogView>(name).gameObject;
		prefab.name = name;
		prefab.transform.SetParent(holder.transform, false);
		prefabs[name] = prefab;
		return prefab;
	}

	/// <summary>
	/// The pack screen that home and the level list open (a prefab setting in the scene).
	/// </summary>
	public static void SetPackScreen(string screenName)
	{
		Get("HomeScreen").GetComponent<HomeScreen>().m_PackScreenName = screenName;
		Set(Get("SubLevelScreen").GetComponent<SubLevelScreen>(), "m_PackScreenName", screenName);
	}

	/// <summary>
	/// The root of a view: full-screen, with its view component.
	/// </summary>
	static T View<T>(string name) where T : Component
	{
		GameObject go = Node(name, null);
		go.transform.SetParent(holder.transform, false);
		AY_ViewUtil.TransformFullParent((RectTransform)go.transform);
		go.AddComponent<CanvasGroup>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A dialog with its text (from the text key of the same name) and a close button.
	/// </summary>
	static T PlainDialog<T>(string name) where T : AY_DialogView
	{
		T dialog = View<T>(name);
		Image(dialog.transform, "Background");
		Label(dialog.transform, "Text", AY_Localization.GetText(name));
		Btn(dialog.transform, "btn_Close", AY_Localization.GetText("Close"));
		return dialog;
	}

	static GameObject Node(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	static Text Label(Transform parent, string name, string text)
	{
		Text label = Node(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Image Image(Transform parent, string name)
	{
		return Node(name, parent).AddComponent<Image>();
	}

	static Button Btn(Transform parent, string name, string text)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		if (!string.IsNullOrEmpty(text))
		{
			Label(go.transform, "Text", text);
		}
		return button;
	}

	static void Set(object target, string field, object value)
	{
		UnityHost.Cloner.Set(target, field, value);
	}

	static GameObject HomeScreen()
	{
		HomeScreen home = View<HomeScreen>("HomeScreen");
		Transform t = home.transform;
		Label(t, "Title", AY_Localization.GetText("GameTitle"));
		GameObject hints = Btn(t, "btn_Shop", AY_Localization.GetText("Shop")).gameObject;
		home.HintCount = Label(hints.transform, "HintCount", "0");
		Btn(t, "btn_MainLevel", AY_Localization.GetText("Play"));
		home.btnDaily = Btn(t, "btn_DailyLevel", AY_Localization.GetText("DailyExercise")).gameObject;
		home.logoDaily = Label(home.btnDaily.transform, "logoDaily", AY_Localization.GetText("DailyNew")).gameObject;
		Btn(t, "btn_CreatePuzzle", AY_Localization.GetText("CreatePuzzle"));
		Btn(t, "btn_FetchPuzzle", AY_Localization.GetText("FindPuzzle"));
		Btn(t, "btn_LeaderBoard", AY_Localization.GetText("LeaderBoard"));
		Btn(t, "btn_Setting", AY_Localization.GetText("Setting"));
		return home.gameObject;
	}

	static GameObject LoadingHud()
	{
		LoadingHud hud = View<LoadingHud>("LoadingHud");
		Label(hud.transform, "Text", AY_Localization.GetText("Loading"));
		Btn(hud.transform, "btn_StopLoading", AY_Localization.GetText("StopLoading"));
		return hud.gameObject;
	}

	static GameObject HintMessage()
	{
		HintMessage message = View<HintMessage>("HintMessage");
		message.MessageBar = Image(message.transform, "MessageBar").gameObject;
		message.Message = Label(message.MessageBar.transform, "Message", string.Empty);
		message.mEffect = message.MessageBar.AddComponent<TweenPosition>();
		message.mEffect.from = new Vector3(0, 1100, 0);
		message.mEffect.to = new Vector3(0, 860, 0);
		message.MessageBar.transform.localPosition = message.mEffect.from;
		return message.gameObject;
	}
}
