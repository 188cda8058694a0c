/*
 * Builds the puzzle maker screen, its letter grid and cell prefab, and the fetch and finish
 * dialogs in code. The maker screen gets three procedure nodes: typing, creating and created. The
 * input, error labels and buttons go under typing, the creating text under creating, and the code
 * label and four share buttons under created. A screenshot canvas under holder gets its own grid
 * and code label for CreatePuzzleScreenshot.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

public static partial class ViewPrefabs
{
	static GameObject CreatePuzzleScreen()
	{
		CreatePuzzleScreen screen = View<CreatePuzzleScreen>("CreatePuzzleScreen");
		Transform t = screen.transform;
		Btn(t, "btn_Back", AY_Localization.GetText("Back"));
		Label(t, "Title", AY_Localization.GetText("CreatePuzzle"));
		screen.CreatePuzzlePrefab = PuzzleCell();
		// Eight empty sprite slots.
		screen.CPImage = new Sprite[8];
		// Eight entries like CPImage; the sizes fall as the index rises, and the first two are
		// zero.
		screen.CPFontSize = new int[] { 0, 0, 120, 100, 84, 70, 60, 52 };
		screen.Procedures = new GameObject[] { Node("Typing", t), Node("Creating", t), Node("Created", t) };

		Transform typing = screen.Procedures[0].transform;
		screen.CreateInputField = Node("Input", typing).AddComponent<SimpleInput>();
		screen.CreateInputField.m_Text = Label(screen.CreateInputField.transform, "Text", string.Empty);
		screen.NoGridText = Label(typing, "NoGridText", AY_Localization.GetText("CreatePuzzle1")).gameObject;
		screen.WordLengthError = Label(typing, "WordLengthError", AY_Localization.GetText("CreatePuzzle2")).gameObject;
		screen.InputLengthError = Label(typing, "InputLengthError", AY_Localization.GetText("CreatePuzzle3")).gameObject;
		// The grid hangs from the screen itself, not from the typing node.
		screen.PuzzleGird = PuzzleGrid(t);
		screen.Btns = Node("Btns", typing);
		Btn(screen.Btns.transform, "btn_Recreate", AY_Localization.GetText("CreatePuzzle4"));
		Btn(screen.Btns.transform, "btn_CreatePuzzleSend", AY_Localization.GetText("CreatePuzzle5"));

		screen.CreatingText = Label(screen.Procedures[1].transform, "CreatingText", string.Empty);
		Transform created = screen.Procedures[2].transform;
		screen.PuzzleIDText = Label(created, "PuzzleIDText", string.Empty);
		// This gives btn_Facebook, btn_Twitter, btn_Email and btn_SMS, in the same order as
		// CreatePuzzleScreenshot.Share's platforms 1 to 4.
		foreach (string share in new string[] { "Facebook", "Twitter", "Email", "SMS" })
		{
			Btn(created, "btn_" + share, share);
		}

		screen.CreateFailedBar = Image(t, "CreateFailedBar").gameObject;
		screen.CreateFailedBar.AddComponent<CanvasGroup>();
		Label(screen.CreateFailedBar.transform, "Text", string.Empty);

		// The screenshot canvas is built under holder, outside the screen.
		CreatePuzzleScreenshot shot = Node("ScreenshotCanvas", holder.transform).AddComponent<CreatePuzzleScreenshot>();
		shot.m_Grid = PuzzleGrid(shot.transform);
		shot.m_CodeText = Label(shot.transform, "CodeText", string.Empty);
		screen.ScreenshotCanvas = shot.gameObject;
		return screen.gameObject;
	}

	/// <summary>
	/// The letter grid: cells are placed by Grid2D; the switched-off grid layout only tells the host to print it as rows.
	/// </summary>
	static Grid2D PuzzleGrid(Transform parent)
	{
		GameObject go = Node("Grid", parent);
		((RectTransform)go.transform).sizeDelta = new Vector2(700, 700);
		GridLayoutGroup rows = go.AddComponent<GridLayoutGroup>();
		rows.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		rows.enabled = false;
		// Grid2D counts one column and one row until SetGrid2D is called.
		return go.AddComponent<Grid2D>();
	}

	static GameObject PuzzleCell()
	{
		GameObject go = Node("Cell", holder.transform);
		U_CreatePuzzle cell = go.AddComponent<U_CreatePuzzle>();
		cell.m_Background = go.AddComponent<Image>();
		cell.m_Letter = Label(go.transform, "Letter", string.Empty);
		return go;
	}

	static GameObject FetchPuzzleDialog()
	{
		FetchPuzzleDialog dialog = PlainDialog<FetchPuzzleDialog>("FetchPuzzleDialog");
		// The input sits on an image; FetchPuzzleDialog reads it, trimmed and upper-cased.
		dialog.m_CodeInput = Image(dialog.transform, "CodeInput").gameObject.AddComponent<SimpleInput>();
		dialog.m_CodeInput.m_Text = Label(dialog.m_CodeInput.transform, "Text", string.Empty);
		// The name btn_Fetch matches the key that FetchPuzzleDialog adds to BtnActions.
		Btn(dialog.transform, "btn_Fetch", AY_Localization.GetText("Play"));
		return dialog.gameObject;
	}

	static GameObject FinishCreatePuzzleDialog()
	{
		FinishCreatePuzzleDialog dialog = PlainDialog<FinishCreatePuzzleDialog>("FinishCreatePuzzleDialog");
		// btn_Create is the button FinishCreatePuzzleDialog closes with detail 1.
		Btn(dialog.transform, "btn_Create", AY_Localization.GetText("CreatePuzzle"));
		return dialog.gameObject;
	}
}
