/*
 * Base classes for UI views and the lifecycle they share with AY_ViewManager. The manager calls
 * OnInit right after cloning, then OnLoad. Each sets a flag that the view's next Update turns into
 * onInitUpdated or onLoadUpdated, so listeners run a frame later. OnLoad, OnEnterEnd and
 * OnExitBegin are forwarded by SendMessage to every IAY_ViewAttachment under the view, inactive
 * ones included. Sub views opened with AddView are tracked, so the manager's cover logic knows
 * their owner is covered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SYVORIX.UIFrame
{
	public enum AY_ViewType { Screen, Dialog, Hud, Message }

	public enum AY_EffectType { None, Fade }

	/// <summary>
	/// Marks a component of a view that gets the view's OnViewLoad(args), OnViewEnterEnd and OnViewExitBegin messages.
	/// </summary>
	public interface IAY_ViewAttachment { }

	public class AY_ViewBase : MonoBehaviour
	{
		public const int SCREEN_FORWARD = 1;
		public const int SCREEN_BACK = 2;
		public const int DIALOG_OPEN = 3;
		public const int SUB_VIEW_OPEN = 4;
		public const int SUB_VIEW_CLOSE = 5;

		public class ViewEvent : UnityEvent<AY_ViewBase> { }

		[System.NonSerialized] public string viewName;
		[System.NonSerialized] public AY_ViewType viewType;
		[System.NonSerialized] public AY_ViewManager viewManager;
		[System.NonSerialized] public AY_ViewBase ownerView;
		[SerializeField] protected int mADBannerMode;

		/// <summary>
		/// Keyed by button GameObject name and looked up at click time, so entries added after
		/// OnInit still take effect.
		/// </summary>
		protected Dictionary<string, UnityAction> BtnActions = new Dictionary<string, UnityAction>();
		[System.NonSerialized] public ViewEvent onInitUpdated = new ViewEvent();
		[System.NonSerialized] public ViewEvent onLoadUpdated = new ViewEvent();
		protected bool onInitInvoked;
		protected bool onLoadInvoked;
		private List<AY_ViewBase> subViews = new List<AY_ViewBase>();

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public CanvasGroup canvasGroup
		{
			get
			{
				CanvasGroup group = GetComponent<CanvasGroup>();
				// Adds a CanvasGroup on first use, so even reading interactable can create one.
				return group != null ? group : gameObject.AddComponent<CanvasGroup>();
			}
		}

		public bool interactable
		{
			get { return canvasGroup.interactable; }
			set { canvasGroup.interactable = value; }
		}

		public virtual void OnInit()
		{
			InitButton();
			onInitInvoked = true;
		}

		public virtual void OnLoad(object args)
		{
			onLoadInvoked = true;
			SendToAttachments("OnViewLoad", args);
		}

		public virtual void OnEnterBegin() { }

		public virtual void OnEnterEnd()
		{
			SendToAttachments("OnViewEnterEnd", null);
		}

		public virtual void OnExitBegin()
		{
			SendToAttachments("OnViewExitBegin", null);
		}

		public virtual void OnUnload() { }

		public virtual void OnUninit() { }

		/// <summary>
		/// Init is raised before load, and only while the view is active and enabled. A view whose
		/// Update never runs is never entered by AY_ViewManager.OpenView.
		/// </summary>
		protected virtual void Update()
		{
			if (onInitInvoked)
			{
				onInitUpdated.Invoke(this);
				onInitInvoked = false;
			}
			if (onLoadInvoked)
			{
				onLoadUpdated.Invoke(this);
				onLoadInvoked = false;
			}
		}

		void SendToAttachments(string message, object args)
		{
			foreach (IAY_ViewAttachment attachment in GetComponentsInChildren<IAY_ViewAttachment>(true))
			{
				((Component)attachment).SendMessage(message, args, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>
		/// Hooks every button of the view; the action is looked up by the button's name when it is clicked.
		/// </summary>
		protected virtual void InitButton()
		{
			foreach (Button button in GetComponentsInChildren<Button>(true))
			{
				// GetComponentInParent finds the nearest view, so buttons inside a nested view are
				// left to that view.
				if (button.GetComponentInParent<AY_ViewBase>() == this)
				{
					button.onClick.AddListener(() => OnButtonClick(button.name));
				}
			}
		}

		protected virtual void OnButtonClick(string btnName)
		{
			UnityAction action;
			if (BtnActions.TryGetValue(btnName, out action))
			{
				action();
			}
		}

		/// <summary>
		/// Runs the view's Android back action; false when it has none.
		/// </summary>
		public bool HandleAndroidBack()
		{
			UnityAction action;
			if (!BtnActions.TryGetValue("btn_AndroidBack", out action))
			{
				return false;
			}
			action();
			return true;
		}

		public void SetDisable(float seconds = 0)
		{
			// Goes through the manager, so a timed disable is undone only if the group was not
			// disabled again meanwhile.
			AY_ViewManager.main.DisableGroup(canvasGroup, seconds);
		}

		public void SetEnable()
		{
			interactable = true;
		}

		public void SetIgnoreParentInteractable(bool ignore)
		{
			canvasGroup.ignoreParentGroups = ignore;
		}

		protected Hashtable GetEffectParam(string inView, string outView, int effect)
		{
			return GetEffectParam(inView, outView, AY_ViewManager.TransitionTime, effect);
		}

		protected Hashtable GetEffectParam(string inView, string outView, float time, int effect)
		{
			Hashtable param = new Hashtable();
			param["in"] = inView;
			param["out"] = outView;
			// The time is capped at TransitionTime, so asking for 0.5 gives 0.3.
			param["time"] = Mathf.Min(time, AY_ViewManager.TransitionTime);
			param["effect"] = effect;
			return param;
		}

		/// <summary>
		/// Opens a view of this view's own (a sub dialog) on top of it.
		/// </summary>
		protected AY_ViewBase AddView(AY_ViewType type, string name, Hashtable effect, object args)
		{
			AY_ViewBase view = viewManager.CreateView(name, type, transform);
			view.ownerView = this;
			// Ignores the owner's CanvasGroup, so the sub view keeps input while its owner is
			// covered or disabled.
			view.SetIgnoreParentInteractable(true);
			subViews.Add(view);
			viewManager.UpdateCover();
			viewManager.OpenView(view, effect, args);
			return view;
		}

		protected void CloseView(AY_ViewBase view, bool showParent, Hashtable effect)
		{
			// Removing first lets UpdateCover inside the manager's CloseView uncover an owning
			// screen once its last sub view goes.
			subViews.Remove(view);
			viewManager.CloseView(view, effect);
		}

		internal bool HasSubViews { get { return subViews.Count > 0; } }
	}

	public class AY_ScreenView : AY_ViewBase { }

	public class AY_HudView : AY_ViewBase { }

	public class AY_MessageView : AY_ViewBase
	{
		public class MessageEvent : UnityEvent<string> { }

		[System.NonSerialized] public MessageEvent onAnimComplete = new MessageEvent();

		public virtual void Show(string msg, string title = null, object args = null) { }
	}

	public class AY_DialogView : AY_ViewBase
	{
		public class DialogEvent : UnityEvent<int> { }

		[System.NonSerialized] public DialogEvent onBeginClose = new DialogEvent();
		[System.NonSerialized] public DialogEvent onClose = new DialogEvent();
		[System.NonSerialized] public bool closing;
		protected bool _closing;
		protected int closeDetail;

		protected override void InitButton()
		{
			// Defaults fill only names a subclass has not set, so a btn_Close or btn_AndroidBack
			// action added before this runs is kept.
			if (!BtnActions.ContainsKey("btn_Close"))
			{
				BtnActions.Add("btn_Close", NormalClose);
			}
			if (!BtnActions.ContainsKey("btn_AndroidBack"))
			{
				BtnActions.Add("btn_AndroidBack", NormalClose);
			}
			base.InitButton();
		}

		/// <summary>
		/// A popped-up dialog closes itself; a sub view only tells its owner, which closes it.
		/// </summary>
		protected virtual void NormalClose()
		{
			// Repeated requests, such as a double click, raise onBeginClose only once.
			if (_closing)
			{
				return;
			}
			_closing = true;
			onBeginClose.Invoke(closeDetail);
			if (ownerView == null)
			{
				viewManager.CloseView(this, null);
			}
		}

		internal void RaiseClose()
		{
			// Called by AY_ViewManager.CloseView after Destroy, which Unity defers to the end of
			// the frame, so listeners still see the dialog object.
			onClose.Invoke(closeDetail);
		}

		/// <summary>
		/// Closes with the given detail, which onBeginClose and onClose report.
		/// </summary>
		protected void CloseWithDetail(int detail)
		{
			// CloseWithDetail(2) raises onBeginClose(2) and then, when the manager closes the
			// dialog, onClose(2). A plain NormalClose reports the last detail set, 0 by default.
			closeDetail = detail;
			NormalClose();
		}
	}
}
