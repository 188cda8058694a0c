/*
 * Builds the play screen and its parts in code. The screen gets a title, solved and hint labels,
 * hint and control buttons, and a PlayAttachment holding the answer background. It also gets a
 * CoreController with an answer column, a board grid, an anim layer, a char button pool and the
 * answer box prefab; each serialized field is written by name through Set. The char button and
 * answer box prefabs are built under holder, and the help dialog is a StackDialog with previous
 * and next buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

public static partial class ViewPrefabs
{
	static GameObject PlayGroundScreen()
	{
		PlayGroundScreen screen = View<PlayGroundScreen>("PlayGroundScreen");
		Transform t = screen.transform;
		Btn(t, "btn_Back", AY_Localization.GetText("Back"));
		Text title = Label(t, "Title", string.Empty);
		Set(screen, "m_TitleText", title);
		// The title gets TitlePopAnim, which scales it from 0.9 back to 1.
		Set(screen, "m_TitleAnim", title.gameObject.AddComponent<TitlePopAnim>());
		GameObject titleImage = Image(t, "TitleImage").gameObject;
		// The title image starts hidden.
		titleImage.SetActive(false);
		Set(screen, "m_TitleImage", titleImage);
		Set(screen, "m_SolvedText", Label(t, "Solved", string.Empty));

		RectTransform answerBg = (RectTransform)Image(t, "AnswerBg").transform;
		PlayAttachment attachment = t.gameObject.AddComponent<PlayAttachment>();
		Set(attachment, "m_AnswerBg", answerBg);

		CoreController core = Node("Core", t).AddComponent<CoreController>();
		Set(screen, "m_CoreController", core);
		GameObject answers = Node("Answers", core.transform);
		answers.AddComponent<VerticalLayoutGroup>();
		Set(core, "m_AnswerContainer", answers);
		GridLayoutGroup board = Node("Board", core.transform).AddComponent<GridLayoutGroup>();
		// Starting at the lower left fills the board from the bottom row up, matching queue, where
		// row 0 is the bottom row; only the fixed-column mode is set here, not the count.
		board.startCorner = GridLayoutGroup.Corner.LowerLeft;
		board.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		Set(core, "m_CharContainer", board);
		Set(core, "m_AnimLayer", Node("AnimLayer", core.transform).transform);
		CharButtonPool pool = Node("Pool", core.transform).AddComponent<CharButtonPool>();
		// The pool's prefab is assigned directly, while the core's fields go through Set.
		pool.m_Prefab = CharButtonPrefab();
		Set(core, "m_CharButtonPool", pool);
		Set(core, "m_AnswerCharPrefab", AnswerBoxPrefab());

		GameObject stuck = Node("StackMentionBar", t);
		// The CanvasGroup lets the bar and its label share one alpha.
		stuck.AddComponent<CanvasGroup>();
		Label(stuck.transform, "Text", AY_Localization.GetText("StuckBar"));
		// The stuck bar starts hidden.
		stuck.SetActive(false);
		Set(screen, "m_StackMentionBar", stuck);

		Set(screen, "m_HintCountText", Label(t, "HintCount", string.Empty));
		Set(screen, "m_HintButton", Btn(t, "btn_Hint", AY_Localization.GetText("Hint")).gameObject);
		Set(screen, "m_HintOverButton", Btn(t, "btn_HintOver", AY_Localization.GetText("HintOver")).gameObject);
		Set(screen, "m_MoreHintButton", Btn(t, "btn_MoreHint", AY_Localization.GetText("MoreHint")).gameObject);
		Btn(t, "btn_AddHint", "+10");
		Btn(t, "btn_Reload", AY_Localization.GetText("Reload"));
		Btn(t, "btn_Help", "?");
		return screen.gameObject;
	}

	static GameObject CharButtonPrefab()
	{
		// Built under holder, so the prefab sits outside every view the way an asset would.
		GameObject go = Node("CharButton", holder.transform);
		CharButton cb = go.AddComponent<CharButton>();
		cb.Background = go.AddComponent<Image>();
		cb.Character = Label(go.transform, "Character", string.Empty);
		// Clicks and hover get separate P_EventArea children.
		cb.ClickArea = Node("ClickArea", go.transform).AddComponent<P_EventArea>();
		cb.HoverArea = Node("HoverArea", go.transform).AddComponent<P_EventArea>();
		return go;
	}

	static GameObject AnswerBoxPrefab()
	{
		GameObject go = Node("AnswerBox", holder.transform);
		AnswerBox box = go.AddComponent<AnswerBox>();
		box.Background = go.AddComponent<Image>();
		box.Character = Label(go.transform, "Character", string.Empty);
		return go;
	}

	static GameObject HelpDialog()
	{
		// The help dialog is a plain StackDialog under the name HelpDialog.
		StackDialog dialog = PlainDialog<StackDialog>("HelpDialog");
		Set(dialog, "m_PrevBtn", Btn(dialog.transform, "btn_Prev", "<"));
		Set(dialog, "m_NextBtn", Btn(dialog.transform, "btn_Next", ">"));
		return dialog.gameObject;
	}
}
