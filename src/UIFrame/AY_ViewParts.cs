using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
	/// <summary>
	/// Moves its object between two local positions over a time.
	/// </summary>
	public class TweenPosition : MonoBehaviour
	{
		public Vector3 from;
		public Vector3 to;
		public float duration = 0.3f;

		public void PlayForward()
		{
			StopAllCoroutines();
			StartCoroutine(Play(from, to));
		}

		public void PlayReverse()
		{
			StopAllCoroutines();
			StartCoroutine(Play(to, from));
		}

		IEnumerator Play(Vector3 a, Vector3 b)
		{
			float start = Time.time;
			while (Time.time - start < duration)
			{
				transform.localPosition = Vector3.Lerp(a, b, (Time.time - start) / duration);
				yield return null;
			}
			transform.localPosition = b;
		}
	}

	/// <summary>
	/// Plays a named view animation (no renderer: it only takes its time) and then raises onComplete with the name.
	/// </summary>
	public class AY_ViewAnim : MonoBehaviour
	{
		public class AnimEvent : UnityEvent<object> { }

		public float duration = 0.5f;
		[System.NonSerialized] public AnimEvent onComplete = new AnimEvent();

		public void Play(string animName)
		{
			StartCoroutine(DoPlay(animName));
		}

		IEnumerator DoPlay(string animName)
		{
			yield return new WaitForSeconds(duration);
			onComplete.Invoke(animName);
		}
	}

	/// <summary>
	/// A toggle button: a click flips isOn, shows the on or off graphic and raises onClick with its name.
	/// </summary>
	public class AY_Toggle : MonoBehaviour, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<string> { }

		public GameObject onGraphic;
		public GameObject offGraphic;
		[System.NonSerialized] public ToggleEvent onClick = new ToggleEvent();
		private bool _isOn = true;

		public bool isOn
		{
			get { return _isOn; }
			set
			{
				_isOn = value;
				if (onGraphic != null) onGraphic.SetActive(value);
				if (offGraphic != null) offGraphic.SetActive(!value);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!Selectable.GroupsAllow(gameObject, true))
			{
				return;
			}
			isOn = !isOn;
			onClick.Invoke(name);
		}
	}

	/// <summary>
	/// Pages through the items (children) of its content, one centred at a time.
	/// </summary>
	public class P_ScrollCenterOnItem : MonoBehaviour
	{
		public Transform content;
		private int currIndex;

		public int GetCurrIndex()
		{
			return currIndex;
		}

		public int GetItemCount()
		{
			return content.childCount;
		}

		public void DoChange(int index)
		{
			currIndex = Mathf.Clamp(index, 0, Mathf.Max(0, GetItemCount() - 1));
			for (int i = 0; i < content.childCount; i++)
			{
				content.GetChild(i).gameObject.SetActive(i == currIndex);
			}
		}
	}
}
