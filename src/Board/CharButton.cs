/*
 * A board letter cell that switches between normal, pressed and emptied looks and runs the scale
 * and move tweens the board asks for. SetPos records the cell's place in its container. The fly
 * and fall tweens may leave it under an anim layer, and ResetAfterTween uses the recorded place to
 * put it back. Reset restores a cell after CharacterButtonDisable, including its pointer areas.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

/// <summary>
/// One letter cell of the board, with the pointer areas that CoreController listens to.
/// </summary>
public class CharButton : MonoBehaviour
{
	[System.Serializable]
	public class AnimScaleParam
	{
		/// <summary>
		/// Set per instance in the inspector; TweenOnInit uses them for its grow from zero to full
		/// scale.
		/// </summary>
		public float delay;
		public float time = 0.15f;
	}

	public Text Character;
	public Image Background;
	public P_EventArea ClickArea;
	public P_EventArea HoverArea;
	public AnimScaleParam AnimScale = new AnimScaleParam();
	/// <summary>
	/// Captured by SetPos together with siblingIndex, and ResetAfterTween restores both, so SetPos
	/// must run after the cell is laid out and before any tween moves it.
	/// </summary>
	[System.NonSerialized] public Vector3 mPos;
	private int siblingIndex;
	private CoreController.CharStyle style;

	public float preferredWidth
	{
		get { return ((RectTransform)transform).sizeDelta.x; }
	}

	public float preferredHeight
	{
		get { return ((RectTransform)transform).sizeDelta.y; }
	}

	public void Init(int mapSize, string letter, CoreController.CharStyle style, Vector2 size)
	{
		this.style = style;
		((RectTransform)transform).sizeDelta = size;
		Character.fontSize = style.fontSize;
		Reset(letter);
	}

	public void Reset(string letter)
	{
		Character.text = letter;
		Character.enabled = true;
		Background.enabled = true;
		ClickArea.gameObject.SetActive(true);
		HoverArea.gameObject.SetActive(true);
		transform.localScale = Vector3.one;
		// false restores the normal sprite and colour without the cancel bounce.
		OnCancelPress(false);
	}

	public void SetPos()
	{
		mPos = transform.localPosition;
		siblingIndex = transform.GetSiblingIndex();
	}

	public void OnEffectivePress()
	{
		Background.sprite = style.pressedBackground;
		Character.color = style.pressedTextColor;
	}

	public void OnCancelPress(bool useAnim)
	{
		Background.sprite = style.background;
		Character.color = style.textColor;
		if (useAnim)
		{
			TweenOnCancelPress();
		}
	}

	/// <summary>
	/// An emptied cell: hidden and not clickable; its letter is kept.
	/// </summary>
	public void CharacterButtonDisable()
	{
		Character.enabled = false;
		Background.enabled = false;
		ClickArea.gameObject.SetActive(false);
		HoverArea.gameObject.SetActive(false);
	}

	public void TweenOnInit()
	{
		transform.localScale = Vector3.zero;
		AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("delay", AnimScale.delay, "time", AnimScale.time, "x", 1f, "y", 1f, "z", 1f, "easetype", AY_Tween.EaseType.easeOutBack));
	}

	public void TweenOnCancelPress()
	{
		transform.localScale = new Vector3(1.1f, 1.1f, 1f);
		AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", 0.2f, "x", 1f, "y", 1f, "easetype", AY_Tween.EaseType.easeOutSine));
	}

	public void TweenOnToAnswerBox(Vector3 pos, Vector3 scale, float time, Transform animLayer)
	{
		// worldPositionStays keeps the cell on screen where it was; pos is then read in
		// animLayer's local space because the move uses islocal.
		transform.SetParent(animLayer, true);
		AY_Tween.MoveTo(gameObject, AY_Tween.Hash("time", time, "x", pos.x, "y", pos.y, "islocal", true, "easetype", AY_Tween.EaseType.easeInOutSine));
		AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", time, "x", scale.x, "y", scale.y, "easetype", AY_Tween.EaseType.easeInOutSine));
	}

	public void TweenOnFall(Vector3 pos, float time, Transform animLayer)
	{
		AY_Tween.MoveTo(gameObject, AY_Tween.Hash("time", time, "x", pos.x, "y", pos.y, "islocal", true, "easetype", AY_Tween.EaseType.easeInSine));
	}

	/// <summary>
	/// Back into the container at its cell, full scale.
	/// </summary>
	public void ResetAfterTween(Transform container)
	{
		AY_Tween tween = GetComponent<AY_Tween>();
		if (tween != null)
		{
			// Stops the tween's running coroutines so an unfinished move or scale cannot overwrite
			// the position and scale set below.
			tween.StopAllCoroutines();
		}
		transform.SetParent(container, false);
		transform.SetSiblingIndex(siblingIndex);
		transform.localPosition = mPos;
		transform.localScale = Vector3.one;
	}
}
