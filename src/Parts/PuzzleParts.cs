using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RalbeVex.Public;

/// <summary>
/// Divides its rect into columns and rows and gives the anchored position of a cell's centre (row 0 at the bottom, as on the board).
/// </summary>
public class Grid2D : MonoBehaviour
{
	private int columns = 1;
	private int rows = 1;

	public void SetGrid2D(int columns, int rows)
	{
		this.columns = columns;
		this.rows = rows;
	}

	public Vector2 GetCellPositon(int col, int row)
	{
		Rect rect = ((RectTransform)transform).rect;
		return new Vector2(rect.xMin + (col + 0.5f) * rect.width / columns, rect.yMin + (row + 0.5f) * rect.height / rows);
	}
}

/// <summary>
/// A text field: setting text raises onValueChanged; while active (or after a tap on it) it takes the typed characters ('\b' deletes).
/// </summary>
public class SimpleInput : MonoBehaviour, IPointerClickHandler
{
	public Text m_Text;
	[System.NonSerialized] public System.Action<string> onValueChanged;
	private string _text = string.Empty;
	private bool active;

	public string text
	{
		get { return _text; }
		set
		{
			_text = value ?? string.Empty;
			if (m_Text != null)
			{
				m_Text.text = _text;
			}
			if (onValueChanged != null)
			{
				onValueChanged(_text);
			}
		}
	}

	public void ActivateInputField()
	{
		active = true;
	}

	public void DeactivateInputField()
	{
		active = false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		ActivateInputField();
	}

	void Update()
	{
		if (!active || Input.inputString.Length == 0)
		{
			return;
		}
		string value = _text;
		foreach (char c in Input.inputString)
		{
			value = c == '\b' ? (value.Length > 0 ? value.Substring(0, value.Length - 1) : value) : value + c;
		}
		text = value;
	}
}

/// <summary>
/// One cell of the puzzle maker's grid preview.
/// </summary>
public class U_CreatePuzzle : MonoBehaviour
{
	public Text m_Letter;
	public Image m_Background;
	[System.NonSerialized] public CharVector2 position;

	public void Set(int mapSize, string letter, Sprite background, int fontSize)
	{
		gameObject.SetActive(true);
		m_Letter.text = letter == "-" ? string.Empty : letter;
		m_Letter.fontSize = fontSize;
		m_Background.sprite = background;
		((RectTransform)transform).sizeDelta = Vector2.one * (((RectTransform)transform.parent).rect.width / mapSize);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}

/// <summary>
/// The picture of a made puzzle with its code, taken with ScreenCapture and shared through AY_Social.
/// </summary>
public class CreatePuzzleScreenshot : MonoBehaviour
{
	public Grid2D m_Grid;
	public Text m_CodeText;
	private string puzzleID;
	private string picturePath;

	public void Init(GameObject cellPrefab, LevelInfo level, int fontSize, string puzzleID)
	{
		this.puzzleID = puzzleID;
		m_CodeText.text = AY_Localization.GetText("CreatePuzzle7", new string[] { puzzleID });
		m_Grid.SetGrid2D(level.mapSize, level.mapSize);
		for (int row = 0; row < level.mapSize; row++)
		{
			for (int col = 0; col < level.mapSize; col++)
			{
				U_CreatePuzzle cell = Instantiate(cellPrefab, m_Grid.transform).GetComponent<U_CreatePuzzle>();
				cell.Set(level.mapSize, level.queue[row * level.mapSize + col].ToString(), null, fontSize);
				cell.GetComponent<RectTransform>().anchoredPosition = m_Grid.GetCellPositon(col, row);
			}
		}
	}

	public void TakeScreenshot()
	{
		picturePath = Path.Combine(Application.persistentDataPath, "puzzle_" + puzzleID + ".png");
		ScreenCapture.CaptureScreenshot(picturePath);
	}

	/// <summary>
	/// 1 Facebook, 2 Twitter, 3 email, 4 SMS.
	/// </summary>
	public void Share(int type)
	{
		string[] platforms = { string.Empty, "Facebook", "Twitter", "Email", "SMS" };
		AY_Social.Share(platforms[type], AY_Localization.GetText("CreatePuzzleShare", new string[] { puzzleID }), picturePath, (bool ok) => { });
	}

	public void DestoryThis()
	{
		Destroy(gameObject);
	}
}
