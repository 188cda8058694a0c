/*
 * Keeps the style given to Init and switches the box between hidden, hinted and revealed looks by
 * changing text colour and background sprite. The letter text is set once in Init, and only its
 * visibility changes after that.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

/// <summary>
/// One letter box of an answer word: no letter shows until it is hinted or opened.
/// </summary>
public class AnswerBox : MonoBehaviour
{
	public Text Character;
	public Image Background;
	/// <summary>
	/// Starts at -1 until assigned; NonSerialized keeps Unity from saving or restoring these
	/// values.
	/// </summary>
	[System.NonSerialized] public int WordIndex = -1;
	[System.NonSerialized] public int CharacterInWordIndex = -1;
	/// <summary>
	/// ToHinted and ToOpen read this, so Init must run before either of them.
	/// </summary>
	private CoreController.AnswerCharStyle style;

	public float preferredWidth
	{
		get { return ((RectTransform)transform).sizeDelta.x; }
	}

	public float preferredHeight
	{
		get { return ((RectTransform)transform).sizeDelta.y; }
	}

	public void Init(string letter, int mapSize, CoreController.AnswerCharStyle style, Vector2 size)
	{
		this.style = style;
		((RectTransform)transform).sizeDelta = size;
		Character.text = letter;
		Character.fontSize = style.fontSize;
		Character.enabled = false;
		Background.sprite = style.background;
	}

	public void ToHinted()
	{
		Character.enabled = true;
		Character.color = style.hintedTextColor;
		Background.sprite = style.hintedBackground;
	}

	public void ToOpen(bool useAnim)
	{
		Character.enabled = true;
		Character.color = style.revealedTextColor;
		Background.sprite = style.revealedBackground;
		if (useAnim)
		{
			// Starts from 1.2 scale and tweens back to 1 over 0.2 s; without useAnim the scale is
			// left untouched.
			transform.localScale = new Vector3(1.2f, 1.2f, 1f);
			AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", 0.2f, "x", 1f, "y", 1f, "easetype", AY_Tween.EaseType.easeOutBack));
		}
	}

	/// <summary>
	/// The invisible spacer between two words.
	/// </summary>
	public void ToDisable()
	{
		Character.enabled = false;
		// Only the components are turned off, so the object stays active and its rect keeps its
		// place.
		Background.enabled = false;
	}
}
