using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
	/// <summary>
	/// Owns the canvas: one screen, the popped-up dialogs stacked above it, then the hud and messages.
	/// Views are made from their prefabs by name (ViewPrefabs) and destroyed when they go.
	/// </summary>
	public class AY_ViewManager : MonoBehaviour
	{
		public const float TransitionTime = 0.3f;

		public static AY_ViewManager main;

		private AY_ScreenView currScreen;
		private List<AY_ViewBase> dialogs = new List<AY_ViewBase>();
		private AY_HudView loadingHud;
		private Dictionary<CanvasGroup, int> disableCounts = new Dictionary<CanvasGroup, int>(ReferenceEqualityComparer.Instance);

		private CanvasGroup canvasGroup
		{
			get
			{
				CanvasGroup group = GetComponent<CanvasGroup>();
				return group != null ? group : gameObject.AddComponent<CanvasGroup>();
			}
		}

		void Awake()
		{
			main = this;
			AY_ViewUtil.TransformFullParent(transform as RectTransform);
		}

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OnAndroidBack();
			}
		}

		void OnAndroidBack()
		{
			if (loadingHud != null)
			{
				loadingHud.HandleAndroidBack();
				return;
			}
			AY_ViewBase top = dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : currScreen;
			if (top != null && canvasGroup.interactable && top.interactable)
			{
				top.HandleAndroidBack();
			}
		}

		public AY_ScreenView GetCurrScreen()
		{
			return currScreen;
		}

		public AY_ViewBase CreateView(string name, AY_ViewType type, Transform parent)
		{
			GameObject go = Instantiate(ViewPrefabs.Get(name), parent);
			go.name = name;
			AY_ViewBase view = go.GetComponent<AY_ViewBase>();
			view.viewName = name;
			view.viewType = type;
			view.viewManager = this;
			view.OnInit();
			return view;
		}

		/// <summary>
		/// Loads the view; it enters once its Update raises onLoadUpdated, and input is off during its transition.
		/// </summary>
		public void OpenView(AY_ViewBase view, Hashtable effect, object args)
		{
			UnityAction<AY_ViewBase> onLoaded = null;
			onLoaded = (AY_ViewBase v) =>
			{
				v.onLoadUpdated.RemoveListener(onLoaded);
				v.OnEnterBegin();
				SetDisable(TransitionTime);
				StartCoroutine(EnterEnd(v));
			};
			view.onLoadUpdated.AddListener(onLoaded);
			view.OnLoad(args);
		}

		IEnumerator EnterEnd(AY_ViewBase view)
		{
			yield return new WaitForSeconds(TransitionTime);
			if (view != null)
			{
				view.OnEnterEnd();
			}
		}

		public void CloseView(AY_ViewBase view, Hashtable effect)
		{
			if (view == null)
			{
				return;
			}
			dialogs.Remove(view);
			UpdateCover();
			view.OnExitBegin();
			view.OnUnload();
			view.OnUninit();
			view.gameObject.SetActive(false);
			Destroy(view.gameObject);
			AY_DialogView dialog = view as AY_DialogView;
			if (dialog != null)
			{
				dialog.RaiseClose();
			}
		}

		public void GotoScreen(string name, Hashtable effect = null, object args = null)
		{
			while (dialogs.Count > 0)
			{
				CloseView(dialogs[dialogs.Count - 1], null);
			}
			if (currScreen != null)
			{
				AY_ScreenView old = currScreen;
				currScreen = null;
				CloseView(old, effect);
			}
			currScreen = (AY_ScreenView)CreateView(name, AY_ViewType.Screen, transform);
			currScreen.transform.SetAsFirstSibling();
			UpdateCover();
			OpenView(currScreen, effect, args);
		}

		public void GotoScreenForward(string name, Hashtable effect = null, object args = null)
		{
			GotoScreen(name, effect, args);
		}

		public void GotoScreenBack(string name, Hashtable effect = null, object args = null)
		{
			GotoScreen(name, effect, args);
		}

		public AY_DialogView PopupDialogByDef(string name, Hashtable effect = null, object args = null)
		{
			AY_DialogView dialog = (AY_DialogView)CreateView(name, AY_ViewType.Dialog, transform);
			dialogs.Add(dialog);
			if (loadingHud != null)
			{
				loadingHud.transform.SetAsLastSibling();
			}
			UpdateCover();
			OpenView(dialog, effect, args);
			return dialog;
		}

		public void CloseCurrDialog(AY_EffectType effect = AY_EffectType.None)
		{
			if (dialogs.Count > 0)
			{
				CloseView(dialogs[dialogs.Count - 1], null);
			}
		}

		/// <summary>
		/// Only the top view takes pointer input; the views under a dialog, a screen's sub view or the loading hud are covered.
		/// </summary>
		internal void UpdateCover()
		{
			AY_ViewBase top = loadingHud != null ? loadingHud : dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : currScreen;
			if (currScreen != null)
			{
				currScreen.canvasGroup.blocksRaycasts = currScreen == top && !currScreen.HasSubViews;
			}
			foreach (AY_ViewBase dialog in dialogs)
			{
				dialog.canvasGroup.blocksRaycasts = dialog == top;
			}
		}

		/// <summary>
		/// Turns off input to the whole UI; with a time it comes back by itself.
		/// </summary>
		public void SetDisable(float seconds = 0)
		{
			DisableGroup(canvasGroup, seconds);
		}

		/// <summary>
		/// Turns off a group's input; with a time it comes back by itself, unless the group was disabled again since.
		/// </summary>
		internal void DisableGroup(CanvasGroup group, float seconds)
		{
			int count;
			disableCounts.TryGetValue(group, out count);
			disableCounts[group] = ++count;
			group.interactable = false;
			if (seconds > 0)
			{
				StartCoroutine(AutoEnable(group, seconds, count));
			}
		}

		public void SetEnable()
		{
			canvasGroup.interactable = true;
		}

		IEnumerator AutoEnable(CanvasGroup group, float seconds, int count)
		{
			yield return new WaitForSeconds(seconds);
			if (group != null && disableCounts[group] == count)
			{
				group.interactable = true;
			}
		}

		public void AddListener(string eventName, UnityAction action)
		{
			AY_EventDispatcher.Instance.AddListener(eventName, action);
		}

		public void RemoveListener(string eventName, UnityAction action)
		{
			AY_EventDispatcher.Instance.RemoveListener(eventName, action);
		}

		/// <summary>
		/// Shows or hides the loading hud above everything; it can be stopped after cancelTime (0: never by hand).
		/// </summary>
		public static void SetLoadingHud(bool show, float cancelTime = 8f, bool allowBack = true)
		{
			if (main.loadingHud != null)
			{
				main.CloseView(main.loadingHud, null);
				main.loadingHud = null;
			}
			if (show)
			{
				Dictionary<string, object> args = new Dictionary<string, object>();
				args["cancel_time"] = cancelTime;
				args["allow_android_back_directly"] = allowBack;
				main.loadingHud = (AY_HudView)main.CreateView("LoadingHud", AY_ViewType.Hud, main.transform);
				main.loadingHud.SetIgnoreParentInteractable(true);
				main.loadingHud.OnLoad(args);
			}
			main.UpdateCover();
		}

		/// <summary>
		/// Shows a message bar above everything; it goes when its animation reports completion.
		/// </summary>
		public static void ShowMessage(string type, string text)
		{
			AY_MessageView message = (AY_MessageView)main.CreateView("HintMessage", AY_ViewType.Message, main.transform);
			message.SetIgnoreParentInteractable(true);
			message.canvasGroup.blocksRaycasts = false;
			message.onAnimComplete.AddListener((string n) => main.CloseView(message, null));
			message.OnLoad(null);
			message.Show(text, type);
		}
	}

	public static class AY_ViewUtil
	{
		public static void TransformFullParent(RectTransform rect)
		{
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;
		}

		public static void TransformSetBottomOffset(RectTransform rect, float bottom)
		{
			rect.offsetMin = new Vector2(rect.offsetMin.x, bottom);
		}
	}
}
