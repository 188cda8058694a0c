/*
 * Runs a letter-grid word game board. Buttons named by their two-digit "xy" cell take pointer-down
 * and hover events, building a path of adjacent cells while a swipe is open; Update ends the swipe
 * on mouse-up and checks the spelled string against the unrevealed words. A right word flies its
 * letters into answer boxes, compacts each column of the map and then fires level-up or stuck
 * events; a wrong one cancels the path. Answer boxes are packed into lines, and per-level hint
 * progress is kept as an underscore-joined string under a key chosen by game mode. Init runs once,
 * then InitLevel, InitAnswer and InitCharacters for each level, sharing the map, path and
 * selection fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.Serialization;
using RalbeVex.Public;

public class CoreController : MonoBehaviour
{
	/// <summary>
	/// When true, Init overwrites each answer font size with the char font size scaled by
	/// answerSize.x / charSize.x of the same layout entry.
	/// </summary>
	[SerializeField] bool m_RestrictAnswerFsize = false;

	[SerializeField] private CharButtonPool m_CharButtonPool;
	[SerializeField] private GridLayoutGroup m_CharContainer;
	/// <summary>
	/// Divided by mapSize to give the grid spacing in OpenCharLayoutConstraint, e.g. 850 / 5 = 170
	/// on each axis for a 5x5 board.
	/// </summary>
	[SerializeField] private Vector2 m_CharBoxSize = new Vector2(850, 850);

	[SerializeField] private GameObject m_AnswerContainer;
	[SerializeField] private GameObject m_AnswerCharPrefab;

	/// <summary>
	/// Buttons are reparented here while they fly or fall, and answer box positions are read in
	/// this layer's space so the fly tween has a matching target.
	/// </summary>
	[SerializeField] private Transform m_AnimLayer;
	[System.NonSerialized]
	public System.Action<int> CharPressedSoundAction;
	[System.NonSerialized]
	public System.Action<int, bool> WordRightSoundAction;

	[SerializeField]
	private LayoutParam[] m_LayoutParams = new LayoutParam[]
	{
		new LayoutParam("1-1", 0, new Vector2(10,10),   new Vector2(10,10), new Vector2(0, 0)),
		new LayoutParam("2-2", 6, new Vector2(416,416), new Vector2(144,144), new Vector2(166, 0)),
		new LayoutParam("3-3", 10, new Vector2(272,272), new Vector2(112,112), new Vector2(130, 136)),
		new LayoutParam("4-4", 12, new Vector2(196,196), new Vector2(86,86), new Vector2(96, 104)),
		new LayoutParam("5-5", 14, new Vector2(158,158), new Vector2(74,74), new Vector2(81, 93)),
		new LayoutParam("6-6", 16, new Vector2(126,126), new Vector2(58,58), new Vector2(65, 69)),
		new LayoutParam("7-7", 18, new Vector2(110,110), new Vector2(50,50), new Vector2(54, 62))
	};

	[SerializeField]
	private CharStyle m_CharStyle = new CharStyle();

	[SerializeField]
	private AnswerCharStyle m_AnswerCharStyle = new AnswerCharStyle();

	[SerializeField]
	private TweenParam m_TweenParam = new TweenParam();
	public TweenParam tweenParam { get { return m_TweenParam; } }

	[SerializeField]
	private AnimParam m_AnimParam = new AnimParam();

	[System.NonSerialized]
	public UnityEvent onStuck = new UnityEvent();

	[System.NonSerialized]
	public UnityEvent onCharClickOver = new UnityEvent();

	[System.NonSerialized]
	public UnityEvent onWordRight = new UnityEvent();

	[System.NonSerialized]
	public UnityEvent onLevelUp = new UnityEvent();

	[System.NonSerialized]
	public UnityEvent onPressedStrChanged = new UnityEvent();

	[System.NonSerialized]
	public WordRevealedEvent onWordRevealed = new WordRevealedEvent();
	[System.NonSerialized]
	public LetterRevealedEvent onLetterRevealed = new LetterRevealedEvent();

	/// <summary>
	/// Starts at -1 so the first LayoutCharButtons call always rebuilds from the pool; after that,
	/// buttons are reused while the size stays the same.
	/// </summary>
	int lastMapSize = -1;

	LevelInfo _levelInfo;
	public LevelInfo levelInfo { get { return _levelInfo; } }

	int _level;
	public int level { get { return _level; } }

	[HideInInspector]
	public GameMode gameMode = GameMode.Normal;
	[HideInInspector]
	public bool isNewLevel = false;

	/// <summary>
	/// Words not yet found in the current layout; CreateMap refills it, OnRightAnswer removes a
	/// found word, and an empty list means the level is complete.
	/// </summary>
	List<string> unrevealedWordsList = new List<string>();

	/// <summary>
	/// Indexed [x, y], where x is the first digit of a button name and y the second; nullChar marks
	/// a cell with no letter.
	/// </summary>
	char[,] map;
	const char nullChar = '-';

	List<List<CharVector2>> solution = null;

	/// <summary>
	/// Ordered swipe path; currPressedButtonPos is its tail, lastPressedButtonPos the cell before
	/// the tail, and (-1, -1) means no such cell.
	/// </summary>
	List<CharVector2> pressedButtons = new List<CharVector2>();
	CharVector2 currPressedButtonPos = new CharVector2(-1, -1);
	CharVector2 lastPressedButtonPos = new CharVector2(-1, -1);

	Transform[,] characterButtonCells;
	CharButton[] allCharacterButtons = null;

	/// <summary>
	/// True from the first press until the selection is settled: at once for a wrong word, after
	/// the full animation for a right one.
	/// </summary>
	bool isMoving = false;

	/// <summary>
	/// Counts finished selections; InitLevel sets it back to zero.
	/// </summary>
	[HideInInspector]
	public int TryPressCount = 0;

	/// <summary>
	/// Counts selections of exactly one letter and stops growing at 4, so onCharClickOver fires
	/// once, on the third.
	/// </summary>
	int clickCount = 0;

	string _pressedString = string.Empty;
	public string pressedString { get { return _pressedString; } }

	List<GameObject> answerLines = null;

	/// <summary>
	/// Includes the disabled spacer boxes named "No"; unopenedAnswerBoxes holds only letter boxes
	/// not yet hinted or opened.
	/// </summary>
	List<AnswerBox> allAnswerBoxes = null;

	[HideInInspector]
	public List<AnswerBox> unopenedAnswerBoxes;
	/// <summary>
	/// Marks words found since the last InitAnswer; unlike wordAnsweredInfo it is not saved, and it
	/// keeps hint choice and box lookup away from words already shown.
	/// </summary>
	bool[] answeredInfoThisTurn;

	/// <summary>
	/// Saved layout is "q", one hint count per word, one answered flag per word, then the solution
	/// flag and the solved flag, joined by "_"; two words give seven fields, e.g. "q_1_0_0_1_0_0".
	/// </summary>
	string levelHintInfo;
	string[] levelHintInfoSplit;
	int[] wordHintedInfo;
	bool[] wordAnsweredInfo;
	
	/// <summary>
	/// Set by UseSolution and saved as the second-to-last field.
	/// </summary>
	bool isSolutioned;

	/// <summary>
	/// Saved as the last field; once true, hints and answers are no longer saved or charged.
	/// </summary>
	bool isSolved;


	/// <summary>
	/// False during the right-word sequence and for one frame after focus returns, which stops both
	/// new presses and the ending of a selection.
	/// </summary>
	bool canSwipeChar = true;
	void Update()
	{
		// Polled every frame; it does nothing unless a swipe is open and the mouse button went up
		// this frame.
		OnFinishSelect(false);
	}

	/// <summary>
	/// On regaining focus, swiping pauses for one frame and any open selection is forced to finish,
	/// since a mouse-up may have been missed while unfocused. While a right word flies and falls,
	/// swiping is already off and that sequence ends the selection itself.
	/// </summary>
	void OnApplicationFocus(bool isFocus)
	{
		if (isFocus && canSwipeChar)
		{
			canSwipeChar = false;
			GameUtils.WaitForFramesDo(1, () =>
			{
				canSwipeChar = true;
				OnFinishSelect(true);
			});
		}
	}

	/// <summary>
	/// Copies the sprites of the layout entry for this size into the shared styles, which buttons
	/// and boxes take when they are initialised; mapSize must be 1 to 7.
	/// </summary>
	void InitSprites(int mapSize)
	{
		LayoutParam lp = m_LayoutParams[mapSize-1];
		m_CharStyle.background = lp.charNormal;
		m_CharStyle.pressedBackground = lp.charSelected;

		m_AnswerCharStyle.background = lp.answerBg;
		m_AnswerCharStyle.hintedBackground = lp.answerHinted;
		m_AnswerCharStyle.revealedBackground = lp.answerRevealed;
	}

	/// <summary>
	/// Must run before the first level. It fills the pool with 49 buttons and wires click and hover
	/// areas to the two handlers, passing each button's name as the cell.
	/// </summary>
	public void Init()
	{
		if(m_RestrictAnswerFsize)
		{
			for (int i = 0; i < m_LayoutParams.Length; i++)
			{
				// E.g. for 3x3 (index 2): 170 * 112 / 272 = 70.
				m_AnswerCharStyle.fontSizes[i] = Mathf.RoundToInt(m_CharStyle.fontSizes[i] * m_LayoutParams[i].answerSize.x / m_LayoutParams[i].charSize.x);
			}
		}

		// ------------新建棋盘按键
		#region
		P_PoolHelper.InitPool(m_CharButtonPool, 7 * 7);

		for (int i = 0; i < m_CharButtonPool.Count; i++)
		{

			CharButton cb = m_CharButtonPool.Pool[i].GetComponent<CharButton>();

			// Pool index i gives row i / 7 and column i % 7, so button 23 is named "32"; each
			// coordinate must stay one digit for the name parsing elsewhere.
			string this_pos = (i / 7).ToString() + (i % 7).ToString();

			cb.name = this_pos;
			cb.HoverArea.name = this_pos;
			cb.ClickArea.name = this_pos;

			cb.ClickArea.Add<string>(OnCharBtnClick, cb.name, P_EventType.OnDown);

			//这里是向下的一直不取消的
			cb.HoverArea.Add<string>(OnCharBtnClick, cb.name, P_EventType.OnDown);

			cb.HoverArea.Add<string>(OnCharBtnPointerEnter, cb.name, P_EventType.OnEnter);
		}

		#endregion
		// -------------新建结束
	}

	/// <summary>
	/// Re-texts buttons from the map after a fall, reading coordinates from the name; a button
	/// already showing nullChar is skipped, so an emptied cell stays disabled, and one whose cell
	/// just became empty is disabled.
	/// </summary>
	public void UpdateCBCharacter ()
	{
		for (int i = 0; i < allCharacterButtons.Length; i++)
		{
			if (allCharacterButtons[i].Character.text != nullChar.ToString())
			{
				allCharacterButtons[i].Character.text = map[int.Parse(allCharacterButtons[i].name[0].ToString()), int.Parse(allCharacterButtons[i].name[1].ToString())].ToString();
				if (allCharacterButtons[i].Character.text == nullChar.ToString())
				{
					allCharacterButtons[i].CharacterButtonDisable();
				}
			}
		}
	}

	/// <summary>
	/// Shrinks every button that still holds a letter to scale zero.
	/// </summary>
	public void OnExitCharacterButtonTween()
	{
		for (int i = 0; i < allCharacterButtons.Length; i++)
		{
			if (allCharacterButtons[i].Character.text != nullChar.ToString())
			{
				RectTweenHelper.Tween(allCharacterButtons[i].GetComponent<RectTransform>(), Vector2.zero, RectTweenType.LocalScale);
			}
		}
	}

	/// <summary>
	/// Opens a selection only when swiping is allowed and no path exists yet. It clears the
	/// previous string, marks the cell pressed, and makes it both the tail and the first path
	/// entry.
	/// </summary>
	public void OnCharBtnClick(string pos)
	{
		if(canSwipeChar && !isMoving && currPressedButtonPos.x == -1 && currPressedButtonPos.y == -1)
		{
			isMoving = true;
			AudioOnCBClicks(0);
			_pressedString = string.Empty;
			FindCB(pos).OnEffectivePress();
			int tmpx = int.Parse(pos[0].ToString());
			int tmpy = int.Parse(pos[1].ToString());
			CharVector2.Set(currPressedButtonPos, tmpx, tmpy);
			pressedButtons.Add(new CharVector2(tmpx, tmpy));
			_pressedString += map[tmpx, tmpy];
			SetPressedStringText();
		}
	}

	/// <summary>
	/// Extends or shortens the open path. Entering an adjacent cell not in the path appends it;
	/// entering the cell before the tail backs off one step; any other cell is ignored. With no
	/// selection open but the mouse button held, the hover starts a selection, so a press that
	/// began between cells still starts a swipe.
	/// </summary>
	void OnCharBtnPointerEnter(string pos)
	{
		if(canSwipeChar)
		{
			if (isMoving)
			{
				if (currPressedButtonPos.x != -1 || currPressedButtonPos.y != -1)
				{
					CharButton cb = FindCB(pos);
					int posX = int.Parse(pos[0].ToString());
					int posY = int.Parse(pos[1].ToString());
					bool isCorrect = true;
					// Both axes within one covers the eight neighbours, diagonals included;
					// re-entering the tail itself fails the ifPressed check below.
					if (ifNear(posX, currPressedButtonPos.x) && ifNear(posY, currPressedButtonPos.y))
					{
						// E.g. path (0,0)->(0,1)->(1,1): entering (0,1) drops (1,1), the tail
						// becomes (0,1) and the previous cell (0,0).
						if (posX == lastPressedButtonPos.x && posY == lastPressedButtonPos.y)
						{
							isCorrect = false;
							if (pressedButtons.Count > 1)
							{
								// Plays the index of the new tail, one below the length before
								// removal.
								AudioOnCBClicks(pressedButtons.Count - 2);

								string key = pressedButtons[pressedButtons.Count - 1].x.ToString() + pressedButtons[pressedButtons.Count - 1].y.ToString();
								FindCB(key).OnCancelPress(false);
								pressedButtons.RemoveAt(pressedButtons.Count - 1);
								CharVector2.Set(currPressedButtonPos, pressedButtons[pressedButtons.Count - 1]);

								if (pressedButtons.Count > 1)
								{
									CharVector2.Set(lastPressedButtonPos, pressedButtons[pressedButtons.Count - 2]);
								}
								else
								{
									CharVector2.Set(lastPressedButtonPos, -1, -1);
								}

								// Trims the last letter so the string keeps matching the shortened
								// path.
								_pressedString = _pressedString.Substring(0, _pressedString.Length - 1);
								SetPressedStringText();
							}
						}
						else
						{
							isCorrect = !ifPressed(posX, posY);
						}
					}
					else
					{
						isCorrect = false;
					}
					if (isCorrect)
					{
						// The index is the path length before the append, so the second letter
						// plays 1.
						AudioOnCBClicks(pressedButtons.Count);

						CharVector2.Set(lastPressedButtonPos, currPressedButtonPos);
						CharVector2.Set(currPressedButtonPos, posX, posY);
						pressedButtons.Add(new CharVector2(posX, posY));

						cb.OnEffectivePress();

						_pressedString += map[posX, posY];
						SetPressedStringText();
					}
				}
			}
			else if (Input.GetMouseButton(0))
			{
				OnCharBtnClick(pos);
			}
		}
	}

	/// <summary>
	/// Linear search by name over the active buttons; returns null for a name outside the current
	/// board.
	/// </summary>
	CharButton FindCB(string pos)
	{
		for (int i = 0; i < allCharacterButtons.Length; i++)
		{
			if (allCharacterButtons[i].name == pos)
			{
				return allCharacterButtons[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Builds the name by joining the digits, so x and y must each be 0 to 9.
	/// </summary>
	public CharButton FindCB(int x, int y)
	{
		string pos = x.ToString() + y.ToString();
		for (int i = 0; i < allCharacterButtons.Length; i++)
		{
			if (allCharacterButtons[i].name == pos)
			{
				return allCharacterButtons[i];
			}
		}
		return null;
	}

	bool ifNear(int a, int b)
	{
		// Within one step on one axis, e.g. 3 and 4 or 3 and 3.
		return Mathf.Abs(a - b) <= 1;
	}

	bool ifPressed(int x, int y)
	{
		// Scans from the newest entry; any match means the cell is already in the path.
		for (int i = pressedButtons.Count - 1; i >= 0; i--)
		{
			if (pressedButtons[i].x == x && pressedButtons[i].y == y)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Settles an open swipe on mouse-up or when forced. Tail markers and the pressed string are
	/// cleared here, but pressedButtons is left for whichever branch runs, and each branch clears
	/// it itself.
	/// </summary>
	public void OnFinishSelect(bool force = false)
	{
		if(isMoving && canSwipeChar)
		{
			if (Input.GetMouseButtonUp(0) || force)
			{
				TryPressCount++;

				// Blocks board input until the wrong-word branch ends or the right-word sequence
				// has re-enabled it.
				interactable = false;

				if (isRightOfPressedChars())
				{
					// Reads of _pressedString by OnRightAnswer and CharBtnMoveToAnswerBox happen
					// before their first yield, so they still see the word before it is cleared
					// below.
					StartCoroutine(OnRightAnswer());
				}
				else
				{
					OnErrorAnswer();
				}
				CharVector2.Set(currPressedButtonPos, -1, -1);
				CharVector2.Set(lastPressedButtonPos, -1, -1);
				_pressedString = string.Empty;
				SetPressedStringText();
			}
		}
	}

	/// <summary>
	/// Releases and tweens back every pressed button, counts a single-letter tap, then frees the
	/// board for the next swipe.
	/// </summary>
	void OnErrorAnswer()
	{
		for (int i = 0; i < pressedButtons.Count; i++)
		{
			CharButton cb = FindCB(pressedButtons[i].x, pressedButtons[i].y);
			cb.OnCancelPress(false);
			cb.TweenOnCancelPress();
		}
		if (pressedButtons.Count == 1)
		{
			if (clickCount < 4)
			{
				clickCount += 1;
				if (clickCount == 3)
				{
					onCharClickOver.Invoke();
				}
			}
		}
		pressedButtons.Clear();
		isMoving = false;


		interactable = true;
	}

	/// <summary>
	/// Runs the right-word sequence with swiping off: fly letters to boxes, compact columns, fire
	/// onWordRight, return buttons to the grid and re-text them, pause 0.3 s, then re-enable input
	/// and check for level end or a stuck board.
	/// </summary>
	IEnumerator OnRightAnswer()
	{
		canSwipeChar = false;

		// Removes only the first equal entry, so a word listed twice must be found twice.
		unrevealedWordsList.Remove(_pressedString);

		//目标格子移动到词面上面
		yield return StartCoroutine(CharBtnMoveToAnswerBox());

		//棋盘格子下落，生成新格子
		yield return StartCoroutine(CharFall());
		
		onWordRight.Invoke();

		//棋盘格子重置
		for (int i = 0; i < allCharacterButtons.Length; i++)
		{
			allCharacterButtons[i].ResetAfterTween(m_CharContainer.transform);
		}

		UpdateCBCharacter();

		pressedButtons.Clear();

		yield return new WaitForSeconds(0.3f);

		isMoving = false;
		interactable = true;
		canSwipeChar = true;
		// Level end is checked before being stuck, so a finished board never reports stuck.
		if (IsAllAnswerRight())
		{
			OnWinSaveHintInfo();

			onLevelUp.Invoke();
		}
		else if(IsStuck())
		{
			onStuck.Invoke();
		}
	}

	public bool IsAllAnswerRight()
	{
		// Zero unrevealed words means every word was found in this layout.
		if (unrevealedWordsList.Count <= 0)
		{
			return true;
		}
		return false;
	}

	bool IsStuck()
	{
		// Passes the current map, so the check sees the board after the fall.
		return LevelFactory.ifMapStuck(map, _levelInfo.mapSize, unrevealedWordsList);
	}

	/// <summary>
	/// Pairs the i-th pressed button with the i-th box of the word and starts one letter every
	/// charRevealInterval seconds. Each box opens after charRevealTime, the same time its letter
	/// takes to fly. answerWord is rebuilt from the box texts for the reveal events.
	/// </summary>
	IEnumerator CharBtnMoveToAnswerBox()
	{
		List<AnswerBox> answerBoxes = FindAnswerBoxesWithWord(_pressedString);
		string answerWord = string.Empty;
		foreach (var ai in answerBoxes)
		{
			answerWord += ai.Character.text;
		}
		int count = pressedButtons.Count;

		Vector3 toScale;

		// Either the fixed inspector scale or the ratio of answer box size to button size,
		// measured on the first box and first button.
		if(!m_AnimParam.toAnswerBoxAutoScale)
		{
			toScale = m_AnimParam.toAnswerBoxCharScale;
		}
		else
		{
			toScale = new Vector3(
					answerBoxes[0].preferredWidth / allCharacterButtons[0].preferredWidth,
					answerBoxes[0].preferredHeight / allCharacterButtons[0].preferredHeight,
					1);
		}

		for (int i = 0; i < count; i++)
		{
			CharButton temp_cb = FindCB(pressedButtons[i].x.ToString() + pressedButtons[i].y.ToString());
			temp_cb.StopAllCoroutines();
			StartCoroutine(AnswerBoxToOpen(answerBoxes[i]));
			CharIntoBoxTween(temp_cb, answerBoxes[i], answerWord, i, toScale);
			yield return new WaitForSeconds(m_TweenParam.charRevealInterval);
		}
	}

	IEnumerator AnswerBoxToOpen(AnswerBox answerBox)
	{
		// Waits for the flight to land before opening, so the box changes as the letter arrives.
		yield return new WaitForSeconds(m_TweenParam.charRevealTime);
		DealHPToOpen(answerBox);
	}


	/// <summary>
	/// Fires the letter event when a letter lands and the word event with the last letter. With
	/// interval 0.06 and flight 0.3, a four-letter word lands at 0.30, 0.36, 0.42 and 0.48 s.
	/// </summary>
	IEnumerator HandleCharIntoBoxTween(string answerWord, int letterIdx)
	{
		yield return new WaitForSeconds(m_TweenParam.charRevealTime);

		onLetterRevealed.Invoke(answerWord, letterIdx);

		if(letterIdx >= answerWord.Length - 1)
		{
			onWordRevealed.Invoke(answerWord);
		}
	}
	
	void CharIntoBoxTween(CharButton charBtn, AnswerBox answerBox, string answerWord, int letterIdx, Vector3 toScale)
	{
		//画到最上层
		UnityEngine.Transform parent = answerBox.transform.parent;
		// The box is briefly moved under the anim layer so its localPosition is in the same space
		// as the flying button; SetParent keeps world position by default, so it returns unmoved.
		answerBox.transform.SetParent(m_AnimLayer.transform);

		Vector3 pos = answerBox.GetComponent<RectTransform>().localPosition;

		answerBox.transform.SetParent(parent);

		charBtn.TweenOnToAnswerBox(
			pos, 

			toScale, 

			m_TweenParam.charRevealTime, 

			m_AnimLayer.transform);

		StartCoroutine(HandleCharIntoBoxTween(answerWord, letterIdx));
    }

	/// <summary>
	/// Empties the pressed cells, then in each column moves the remaining letters toward row 0 in
	/// their order, tweening each moved button to the target cell's position. E.g. column [-, A, -,
	/// B]: row 0 takes A, row 1 takes B, giving [A, B, -, -]. Only the map is swapped;
	/// UpdateCBCharacter re-texts the buttons afterwards.
	/// </summary>
	IEnumerator CharFall()
	{
		bool ifFall = false;
		for (int i = 0; i < pressedButtons.Count; i++)
		{
			map[pressedButtons[i].x, pressedButtons[i].y] = nullChar;
		}

		for (int column = 0; column < _levelInfo.mapSize; column++)
		{
			for (int row = 0; row < _levelInfo.mapSize - 1; row++)
			{
				if (map[row, column] == nullChar)
				{
					for (int i = row + 1; i < _levelInfo.mapSize; i++)
					{
						if (map[i, column] != nullChar)
						{
							char temp_char = map[i, column];
							map[i, column] = map[row, column];
							map[row, column] = temp_char;
							CharButton tempb = FindCB(i, column);
							Vector3 temp_pos = FindCB(row, column).mPos;

							tempb.TweenOnFall(temp_pos, 
								m_TweenParam.charFallTime,
								m_AnimLayer.transform);
							ifFall = true;
							break;
						}
						else if (i == _levelInfo.mapSize - 1)
						{
							// No letter remains above this row, so jumping past the end stops
							// scanning the rest of the column.
							row = _levelInfo.mapSize;
						}
					}
				}
			}
		}
		// Waits out the fall if anything moved, else the reveal time, so the caller always pauses
		// before resetting buttons.
		if (ifFall)
		{
			yield return new WaitForSeconds(m_TweenParam.charFallTime);
		}
		else
		{
			yield return new WaitForSeconds(m_TweenParam.charRevealTime);
		}
	}

	/// <summary>
	/// Rebuilds the string from the map along the path and accepts it only if it equals a word
	/// still unrevealed, playing the right-word sound on a match.
	/// </summary>
	bool isRightOfPressedChars()
	{
		_pressedString = string.Empty;
		for (int i = 0; i < pressedButtons.Count; i++)
		{
			_pressedString += map[pressedButtons[i].x, pressedButtons[i].y].ToString();
		}
		for (int i = 0; i <  unrevealedWordsList.Count; i++)
		{
			if (_pressedString == unrevealedWordsList[i])
			{
				AudioOnRightAnswer(unrevealedWordsList.Count, false);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Turns the grid on so it places the buttons, with one column per board cell.
	/// </summary>
	void OpenCharLayoutConstraint()
	{
		m_CharContainer.enabled = true;
		m_CharContainer.spacing = m_CharBoxSize / _levelInfo.mapSize;
		m_CharContainer.constraintCount = _levelInfo.mapSize;
	}

	/// <summary>
	/// Any yield value Unity does not treat as special waits one frame, so the grid has placed the
	/// buttons; it is then turned off so tweens can move them, and each button's SetPos runs.
	/// </summary>
	IEnumerator CloseCharLayoutConstraint()
	{
		yield return 10;
		if (m_CharContainer.enabled)
		{
			m_CharContainer.enabled = false;
			for (int i = 0; i < allCharacterButtons.Length; i++)
			{
				allCharacterButtons[i].SetPos();
			}
		}
	}

	/// <summary>
	/// On a new size, all buttons go back to the pool and those named "ij" with i, j below mapSize
	/// are placed row by row, so grid order matches names. On the same size, buttons are moved out
	/// to the anim layer and back, since SetParent appends each as the last child, restoring array
	/// order in the grid.
	/// </summary>
	void LayoutCharButtons()
	{
		if (_levelInfo.mapSize != lastMapSize)
		{
			P_PoolHelper.BackToPool(m_CharButtonPool);
			lastMapSize = _levelInfo.mapSize;

			OpenCharLayoutConstraint();
			allCharacterButtons = new CharButton[_levelInfo.mapSize * _levelInfo.mapSize];

			for (int i = 0; i < _levelInfo.mapSize; i++)
			{
				for (int j = 0; j < _levelInfo.mapSize; j++)
				{
					// Row-major, e.g. in 4x4 cell "21" is index 9.
					int index = i * _levelInfo.mapSize + j;
					string temp_pos = i.ToString() + j.ToString();
					GameObject temp_chara = null;
					for (int k = 0; k < m_CharButtonPool.Count; k++)
					{
						if (m_CharButtonPool.Pool[k].name == temp_pos)
						{
							temp_chara = m_CharButtonPool.Pool[k];
							break;
						}
					}
					temp_chara.SetActive(true);
					temp_chara.transform.SetParent(m_CharContainer.transform, true);
					temp_chara.transform.localScale = Vector3.one;
					allCharacterButtons[index] = temp_chara.GetComponent<CharButton>();
				}
			}
		}
		else
		{
			OpenCharLayoutConstraint();
			for (int i = 0; i < allCharacterButtons.Length; ++i)
			{
				allCharacterButtons[i].transform.SetParent(m_AnimLayer.transform, true);
			}
			for (int i = 0; i < allCharacterButtons.Length; ++i)
			{
				allCharacterButtons[i].gameObject.SetActive(true);
				allCharacterButtons[i].transform.SetParent(m_CharContainer.transform, true);
				allCharacterButtons[i].transform.localScale = Vector3.one;
			}
		}
		StartCoroutine(CloseCharLayoutConstraint());
	}

	IEnumerator AutoEnable(float delay)
	{
		yield return new WaitForSeconds(delay);
		interactable = true;
	}

	/// <summary>
	/// Blocks input until charInitTimeAll plus 0.1 s, and gives every button the same delay (all -
	/// one) / (count - 1); e.g. 5x5: (0.6 - 0.15) / 24 = 0.01875 s. Empty cells are disabled, not
	/// animated.
	/// </summary>
	public void StartCharAnim()
	{
		interactable = false;
		StartCoroutine(AutoEnable(0.1f + m_TweenParam.charInitTimeAll));

		float delay = (m_TweenParam.charInitTimeAll - m_TweenParam.charInitTime) / (allCharacterButtons.Length - 1);

		for (int i = 0; i < allCharacterButtons.Length; i++)
		{
			allCharacterButtons[i].AnimScale.delay = delay;
			if (allCharacterButtons[i].Character.text != nullChar.ToString())
			{
			   allCharacterButtons[i].TweenOnInit();
			}
			else
			{
				allCharacterButtons[i].CharacterButtonDisable();
			}
		}
	}

	void SetCharButtonsInfo()
	{
		for (int i = 0; i < allCharacterButtons.Length; i++)
		{
			string info = map[int.Parse(allCharacterButtons[i].name[0].ToString()), int.Parse(allCharacterButtons[i].name[1].ToString())].ToString();
			// The shared style's fontSize is set per board size before each button copies it.
			m_CharStyle.fontSize = m_CharStyle.fontSizes[_levelInfo.mapSize-1];
			allCharacterButtons[i].Init(_levelInfo.mapSize, info, m_CharStyle, m_LayoutParams[_levelInfo.mapSize-1].charSize);
		}
	}

	/// <summary>
	/// Gives each button its map letter again without the size and style set by SetCharButtonsInfo.
	/// </summary>
	void ResetCharButtonsInfo()
	{
		for (int i = 0; i < allCharacterButtons.Length; i++)
		{
			string info = map[int.Parse(allCharacterButtons[i].name[0].ToString()), int.Parse(allCharacterButtons[i].name[1].ToString())].ToString();
			allCharacterButtons[i].Reset(info);
		}
	}

	/// <summary>
	/// Hint data must load before InitAllHPs reads it; the layouts are turned off a frame later
	/// through the GameApp instance.
	/// </summary>
	void CreateNewHintPool(string[] words, int mapSize, int level)
	{
		OpenAnswerLayoutConstraint();

		LoadHintInfo();
		GenerateAnswerBoxes(words, mapSize);
		InitAllHPs(words);

		GameApp.Instance.StartCoroutine(CloseAnswerLayoutConstraint());
	}

	/// <summary>
	/// InitAnswer has just replaced answerLines with an empty list, so only the vertical group is
	/// enabled here; lines added later come with new, enabled horizontal groups.
	/// </summary>
	void OpenAnswerLayoutConstraint()
	{
		m_AnswerContainer.GetComponent<VerticalLayoutGroup>().enabled = true;
		for (int i = 0; i < answerLines.Count; i++)
		{
			answerLines[i].GetComponent<HorizontalLayoutGroup>().enabled = true;
		}
	}

	IEnumerator CloseAnswerLayoutConstraint()
	{
		// One frame lets the layout groups place the boxes; turning them off then holds the boxes
		// where they are.
		yield return null;
		m_AnswerContainer.GetComponent<VerticalLayoutGroup>().enabled = false;
		for (int i = 0; i < answerLines.Count; i++)
		{
			answerLines[i].GetComponent<HorizontalLayoutGroup>().enabled = false;
		}
	}

	public void DestroyAnswerLine()
	{
		for (int i = 0; i < answerLines.Count; i++)
		{
			// DestroyImmediate removes old lines at once, before new ones join the same container.
			DestroyImmediate(answerLines[i]);
		}
	}

	/// <summary>
	/// Packs words greedily into lines. count starts at -1 so that each word adds its length plus
	/// one separator. E.g. limit 12 with CAT, DOG, BIRD: CAT gives 3, DOG gives 7, BIRD would reach
	/// 12, which is not below 12, so line one is "CAT DOG" and BIRD starts line two.
	/// </summary>
	public void GenerateAnswerBoxes(string[] words, int mapSize)
	{
		m_AnswerContainer.GetComponent<VerticalLayoutGroup>().spacing = m_LayoutParams[mapSize - 1].spacing.y;

		List<string> remain = new List<string>();
		int filledWords = 0;
		for (int i = 0; i < words.Length; ++i)
		{
			remain.Add(words[i]);
		}

		List<string> wordsInThisLine = new List<string>();
		while (remain.Count > 0)
		{
			wordsInThisLine.Clear();
			int count = -1;
			while (true)
			{
				if (remain.Count > 0)
				{
					if (m_LayoutParams[mapSize - 1].maxCountInLine > count + 1 + remain[0].Length)
					{
						count += 1 + remain[0].Length;
						wordsInThisLine.Add(remain[0]);
						remain.RemoveAt(0);
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
			GenerateAnswerLine(wordsInThisLine, count, mapSize, words, ref filledWords);
		}
	}

	/// <summary>
	/// Creates count boxes: letters of the first remaining word get its word and letter index, and
	/// after each word a disabled spacer named "No" moves to the next word. E.g. "CAT DOG", count
	/// 7: C A T No D O G, with filledWords going 0 -&gt; 1 at the spacer and to 2 at the end, since
	/// the last word has no spacer.
	/// </summary>
	private void GenerateAnswerLine(List<string> wordsInThisLine, int count, int mapSize, string[] words, ref int filledWords)
	{
		GameObject line = new GameObject("AnswerLine");
		HorizontalLayoutGroup hlg = line.AddComponent<HorizontalLayoutGroup>();
		line.transform.SetParent(m_AnswerContainer.transform, true);
		line.transform.localScale = Vector3.one;
		hlg.childAlignment = TextAnchor.MiddleCenter;
		hlg.childForceExpandWidth = false;
		hlg.childForceExpandHeight = false;
		hlg.spacing = m_LayoutParams[mapSize - 1].spacing.x;

		answerLines.Add(line);

		int wordCharsCount = 0;
		for (int i = 0; i < count; ++i)
		{
			GameObject temp = Instantiate(m_AnswerCharPrefab);
			temp.transform.SetParent(line.transform, true);
			temp.transform.localScale = Vector3.one;

			if (wordCharsCount < wordsInThisLine[0].Length)
			{
				AnswerBox ab = temp.GetComponent<AnswerBox>();
				ab.WordIndex = filledWords;
				ab.CharacterInWordIndex = wordCharsCount;
				allAnswerBoxes.Add(ab);

				unopenedAnswerBoxes.Add(ab);
				wordCharsCount++;
			}
			else
			{
				temp.name = "No";
				temp.GetComponent<AnswerBox>().ToDisable();
				wordCharsCount = 0;
				filledWords++;
				wordsInThisLine.RemoveAt(0);
			}
		}
		filledWords++;
	}

	/// <summary>
	/// Skips spacers and gives each letter box the character at its word and letter index, with the
	/// font size for this board.
	/// </summary>
	void SetAllAnswerBoxInfo( string[] words)
	{
		for (int i = 0; i < allAnswerBoxes.Count; i++)
		{
			if (allAnswerBoxes[i].name != "No")
			{
				m_AnswerCharStyle.fontSize = m_AnswerCharStyle.fontSizes[_levelInfo.mapSize - 1];
				allAnswerBoxes[i].Init(
					words[allAnswerBoxes[i].WordIndex][allAnswerBoxes[i].CharacterInWordIndex].ToString(),
					_levelInfo.mapSize,
					m_AnswerCharStyle,
					m_LayoutParams[_levelInfo.mapSize - 1].answerSize);
			}
		}
	}

	/// <summary>
	/// Loads saved progress for the level or fetched puzzle; a missing record ("n") or one not
	/// starting with 'q' becomes a fresh all-zero string. If the field count or a hint count does
	/// not fit the words, the solved and solution flags are still read from the end, answered flags
	/// are set to all true if solved or else all false, and hint counts are rebuilt from the
	/// player's total hint use.
	/// </summary>
	public void LoadHintInfo()
	{
		if (gameMode == GameMode.Normal)
		{
			levelHintInfo = AY_Data.GetString("hintrecorder", _level.ToString(), "n");
		}
		else if (gameMode == GameMode.Daily)
		{
			levelHintInfo = AY_Data.GetString("dailyrecorder", _level.ToString(), "n");
		}
		else if (gameMode == GameMode.Fetched)
		{
			levelHintInfo = AY_Data.GetString("create_puzzle_recorder", GameApp.player.fetchedPuzzleID, "n");
		} 
		if (levelHintInfo == "n" || levelHintInfo[0] != 'q')
		{
			levelHintInfo = GetNewHintInfo();
		}
		levelHintInfoSplit = levelHintInfo.Split('_');
		bool ifDataEmpty = false;
		if (!CheckHintInfoSplitLength(levelHintInfoSplit.Length, _levelInfo.words.Length))
		{
			ifDataEmpty = true;
		}
		else
		{
			if (LoadHintedInfo(levelHintInfoSplit))
			{
				isSolved = levelHintInfoSplit[levelHintInfoSplit.Length-1] == "1";
				isSolutioned = levelHintInfoSplit[levelHintInfoSplit.Length - 2] == "1";
				LoadAnsweredInfo(levelHintInfoSplit);
			}
			else
			{
				ifDataEmpty = true;
			}
		}
		if (ifDataEmpty)
		{
			isSolved = levelHintInfoSplit[levelHintInfoSplit.Length - 1] == "1";
			isSolutioned = levelHintInfoSplit[levelHintInfoSplit.Length - 2] == "1";
			wordAnsweredInfo = new bool[_levelInfo.words.Length];
			if (isSolved) {
				for (int i = 0; i < wordAnsweredInfo.Length; i++) {
					wordAnsweredInfo [i] = true;
				}
			}
			int curHintUsedCount;
			bool isDaily;
			// Gets the number of hints the player has used on this level; the rebuild spreads that
			// many over the words.
			GameApp.player.HintGetLevelUsedCount(_level, out isDaily, out curHintUsedCount);
			ReBuildHintedInfo(curHintUsedCount);
		}
    }

	/// <summary>
	/// Replays hintedCount hints with the same choice rule as UseHint, then saves. E.g. word
	/// lengths 3 and 4, three hints: word 0, word 1, word 0, giving [2, 1].
	/// </summary>
	void ReBuildHintedInfo(int hintedCount)
	{
		wordHintedInfo = new int[_levelInfo.words.Length];
		while (hintedCount > 0)
		{
			int i = GetNextHintWordIndex();
			if (i != -1)
			{
				wordHintedInfo[i]++;
			}
			hintedCount--;
		}
		SaveHintInfo();
	}

	bool CheckHintInfoSplitLength(int splitLength, int wordCount)
	{
		// E.g. three words: "q", 3 counts, 3 flags and 2 status fields make 9 parts, and (9 - 3) /
		// 2 = 3.
		return (splitLength - 3) / 2 == wordCount;
	}

	/// <summary>
	/// E.g. two words give "q_0_0_0_0_0_0": each word adds a hint count and an answered flag, then
	/// the two status fields.
	/// </summary>
	string GetNewHintInfo()
	{
		string hintInfo = "q";
		for (int i = 0; i < _levelInfo.words.Length; i++)
		{
			hintInfo += "_0_0";
		}
		hintInfo += "_0_0";
		return hintInfo;
	}

	/// <summary>
	/// Reads the hint counts in fields 1 to n; a count above its word's length fails the load, and
	/// a non-numeric field makes int.Parse throw.
	/// </summary>
	bool LoadHintedInfo(string[] infoSplit)
	{
		wordHintedInfo = new int[_levelInfo.words.Length];
		int hintedCount = 0;
		for (int i = 0; i < wordHintedInfo.Length; i++)
		{
			if (gameMode == GameMode.Normal)
			{
				hintedCount = int.Parse(infoSplit[1 + i]);
				if (hintedCount > _levelInfo.words[i].Length)
				{
					return false;
				}
				wordHintedInfo[i] = hintedCount;
			}
			else if (gameMode == GameMode.Daily)
			{
				hintedCount = int.Parse(infoSplit[1 + i]);
				if (hintedCount > _levelInfo.words[i].Length)
				{
					return false;
				}
				wordHintedInfo[i] = hintedCount;
			}
			else if(gameMode == GameMode.Fetched)
			{
				hintedCount = int.Parse(infoSplit[1 + i]);
				if (hintedCount > _levelInfo.words[i].Length)
				{
					return false;
				}

				wordHintedInfo[i] = hintedCount;
			}
		}
		return true;
	}

	/// <summary>
	/// Answered flags follow the hint counts, in fields n + 1 to 2n.
	/// </summary>
	void LoadAnsweredInfo(string[] infoSplit)
	{
		wordAnsweredInfo = new bool[_levelInfo.words.Length];
		for (int i = 0; i < wordAnsweredInfo.Length; i++)
		{
			wordAnsweredInfo[i] = infoSplit[1 + _levelInfo.words.Length + i] == "1";
		}
	}

	public void ParseJsonMapInfo(JSONNode levelJsn)
	{
		_levelInfo = new LevelInfo(levelJsn, _level);
	}

	/// <summary>
	/// Fills the map row by row from the level queue, e.g. in 3x3 map[1,2] takes queue[5], and
	/// resets the unrevealed words to the full list.
	/// </summary>
	public void CreateMap()
	{
		map = new char[_levelInfo.mapSize, _levelInfo.mapSize];
		for (int i = 0; i < _levelInfo.mapSize; i++)
		{
			for (int j = 0; j < _levelInfo.mapSize; j++)
			{
				map[i, j] = _levelInfo.queue[i * _levelInfo.mapSize + j];
			}
		}
		unrevealedWordsList.Clear();
		for (int i = 0; i < _levelInfo.words.Length; ++i)
		{
			unrevealedWordsList.Add(_levelInfo.words[i]);
		}
	}

	void SetPressedStringText()
	{
		onPressedStrChanged.Invoke();
	}

	/// <summary>
	/// Mode and level are set before parsing because LevelInfo takes the level; sprites come next.
	/// Buttons and answers are built later by InitAnswer and InitCharacters, the order Reset uses.
	/// </summary>
	public void InitLevel(GameMode mode, JSONNode mapInfo, int level, bool isNewLevel)
	{
		this.gameMode = mode;
		this.isNewLevel = isNewLevel;
		this._level = level;
		
		ParseJsonMapInfo(mapInfo);
		InitSprites(_levelInfo.mapSize);

		TryPressCount = 0;

		SetPressedStringText();

		CreateMap();
	}

	public void UninitLevel()
	{
		// Null before the first layout; afterwards every button is disabled, and clearing the
		// level info makes Reset do nothing.
		if(allCharacterButtons != null)
		{
			for (int i = 0; i < allCharacterButtons.Length; i++)
			{
				allCharacterButtons[i].CharacterButtonDisable();
			}
		}

		_levelInfo = null;
	}

	public void InitCharacters()
	{
		// The layout must come first, since the other two steps walk allCharacterButtons.
		LayoutCharButtons();
		SetCharButtonsInfo();
		StartCharAnim();
	}

	/// <summary>
	/// init answer boxes and wait for player press chars and complete words
	/// </summary>
	public void InitAnswer()
	{
		allAnswerBoxes = new List<AnswerBox>();
		unopenedAnswerBoxes = new List<AnswerBox>();
		// Must exist before CreateNewHintPool, since rebuilding hint counts calls
		// GetNextHintWordIndex, which reads it.
		answeredInfoThisTurn = new bool[_levelInfo.words.Length];

		if (answerLines != null)
		{
			DestroyAnswerLine();
		}
		answerLines = new List<GameObject>();

		CreateNewHintPool(_levelInfo.words, _levelInfo.mapSize, _level);
	}

	public void Reset()
	{
		// Replays the current level from its original letters, in the same order a fresh level
		// uses after InitLevel.
		if(_levelInfo != null)
		{
			CreateMap();
			InitAnswer();

			InitCharacters();
		}
	}

	void AudioOnCBClicks(int index)
	{
		if (CharPressedSoundAction != null)
		{
			CharPressedSoundAction(index);
		}
	}

	void AudioOnRightAnswer(int index, bool ifLast = false)
	{
		if (WordRightSoundAction != null)
		{
			WordRightSoundAction(index, ifLast);
		}
	}

	public void InitAllHPs(string[] words)
	{
		SetAllAnswerBoxInfo(words);
		InitHPsState();
	}

	/// <summary>
	/// Shows the first wordHintedInfo[w] letters of each word as hinted and takes them out of the
	/// unopened list.
	/// </summary>
	void InitHPsState()
	{
		for (int i = 0; i < allAnswerBoxes.Count; i++)
		{
			if(allAnswerBoxes[i].name != "No")
			{
				int wordIndex = allAnswerBoxes[i].WordIndex;
				int charIndex = allAnswerBoxes[i].CharacterInWordIndex;

				if(charIndex < wordHintedInfo[wordIndex])
				{
					HintAnswerBox(allAnswerBoxes[i]);
				}
			}
		}
	}

	void HintAnswerBox(AnswerBox box)
	{
		box.ToHinted();

		// Guards a box already hinted or opened, so the list holds each box at most once.
		if (unopenedAnswerBoxes.Contains(box))
		{ 
			unopenedAnswerBoxes.Remove(box); 
		}
	}

	/// <summary>
	/// The return value says whether the hint should be charged. It is false when nothing is
	/// unopened or no word is left to hint (the last word answered, its boxes still opening), and
	/// false for an already solved level or a word answered before, though the letter is still shown.
	/// </summary>
	public bool UseHint(bool saveHintInfo = true)
	{
		if(unopenedAnswerBoxes.Count < 1) return false;

		int nextHintWordIndex = GetNextHintWordIndex();
		if(nextHintWordIndex < 0) return false;

		for(int i = 0; i < allAnswerBoxes.Count; i++)
		{
			// The letter index equal to the word's hint count is the next one, so hints reveal
			// each word left to right.
			if(allAnswerBoxes[i].WordIndex == nextHintWordIndex && allAnswerBoxes[i].CharacterInWordIndex == wordHintedInfo[nextHintWordIndex])
			{
				HintAnswerBox(allAnswerBoxes[i]);
				break;
			}
		}

		wordHintedInfo[nextHintWordIndex]++;

		// The count is saved only while the level is unsolved, and the caller can defer the save.
		if(IsHintInfoNeedSave() && saveHintInfo)
		{
			SaveHintInfo();
		}
		if (!IsHintConsume(nextHintWordIndex))
		{
			return false;
		}

		return true;
	}
	
	bool IsHintInfoNeedSave()
	{
		return !isSolved;
	}

	/// <summary>
	/// A hint costs only while the level is unsolved and the word has never been answered.
	/// </summary>
	bool IsHintConsume(int hintWordIndex)
	{
		return !isSolved && !wordAnsweredInfo[hintWordIndex];
	}

	/// <summary>
	/// Picks the word with the fewest hints that still has unhinted letters and was not found this
	/// turn; ties go to the lower index, and -1 means none qualify.
	/// </summary>
	public int GetNextHintWordIndex()
	{
		int next = -1;
		for(int i = 0; i < _levelInfo.words.Length; i++)
		{
			if(next == -1)
			{
				if(wordHintedInfo[i] < _levelInfo.words[i].Length && !answeredInfoThisTurn[i])
				{
					next = i;
				}
			}
			else
			{
				if(wordHintedInfo[i] < wordHintedInfo[next] && wordHintedInfo[i] < _levelInfo.words[i].Length && !answeredInfoThisTurn[i])
				{
					next = i;
				}
			}
		}
		return next;
	}

	/// <summary>
	/// Returns the letter boxes of the first word equal to the given one, in creation order and so
	/// in letter order; empty if the word is not in the level.
	/// </summary>
	public List<AnswerBox> WordToAnswerBoxes(string word)
	{
		List<AnswerBox> boxes = new List<AnswerBox>();

		int wordIndex = new List<string>(_levelInfo.words).IndexOf(word);
		if(wordIndex > -1)
		{
			for(int i = 0; i < allAnswerBoxes.Count; i++)
			{
				if(allAnswerBoxes[i].name != "No")
				{
					if(allAnswerBoxes[i].WordIndex == wordIndex)
					{
						boxes.Add(allAnswerBoxes[i]);
					}
				}
			}
		}

		return boxes;
	}

	/// <summary>
	/// Also marks the first matching word not yet found this turn as answered. With no match, index
	/// ends at the word count and the list comes back empty.
	/// </summary>
	public List<AnswerBox> FindAnswerBoxesWithWord(string word)
	{
		List<AnswerBox> answerBoxes = new List<AnswerBox>();

		int index = 0;
		for (; index < _levelInfo.words.Length; index ++)
		{
			if (word == _levelInfo.words[index] && !answeredInfoThisTurn[index])
			{
				SaveAnsweredInfo(index);
				break;
			}
		}

		for (int i = 0; i < allAnswerBoxes.Count; i++)
		{
			if (allAnswerBoxes[i].name != "No")
			{
				if (allAnswerBoxes[i].WordIndex == index)
				{
					answerBoxes.Add(allAnswerBoxes[i]);
				}
			}
		}
		return answerBoxes;
	}

	/// <summary>
	/// The saved flag changes only while unsolved, but the turn flag is always set so the word is
	/// not matched or hinted again.
	/// </summary>
	void SaveAnsweredInfo(int i)
	{
		if (!isSolved)
		{
			wordAnsweredInfo[i] = true;
			SaveHintInfo();
		}
		answeredInfoThisTurn[i] = true;
	}

	public void DealHPToOpen(AnswerBox answerBox)
	{
		// Opens the box, with or without its animation per the inspector flag, and takes it out of
		// the unopened list.
		answerBox.ToOpen	(m_AnimParam.reavealAnswerUseAnim);

		if (unopenedAnswerBoxes.Contains(answerBox))
		{ 
			unopenedAnswerBoxes.Remove(answerBox); 
		}
	}

	/// <summary>
	/// In Normal mode the level is marked solved only when it is new; Daily and Fetched levels are
	/// marked the first time they are won.
	/// </summary>
	public void OnWinSaveHintInfo()
	{
		bool saveInfo = false;
		if (gameMode == GameMode.Normal)
		{
			if (isNewLevel)
			{
				saveInfo = true;
				isSolved = true;
			}
		}
		else if (gameMode == GameMode.Daily)
		{
			if (!isSolved)
			{
				saveInfo = true;
				isSolved = true;
			}
		}
		else if (gameMode == GameMode.Fetched)
		{
			if(!isSolved)
			{
				saveInfo = true;
				isSolved = true;
			}
		}
		if (saveInfo)
		{
			SaveHintInfo();
		}
	}

	/// <summary>
	/// Uses the same keys as LoadHintInfo; fetched puzzles are keyed by puzzle id, the others by
	/// level number.
	/// </summary>
	public void SaveHintInfo()
	{
		if (gameMode == GameMode.Normal)
		{
			AY_Data.SetString("hintrecorder", _level.ToString(), CurInfoToString(), true);
		}
		else if (gameMode == GameMode.Daily)
		{
			AY_Data.SetString("dailyrecorder", _level.ToString(), CurInfoToString(), true);
		}
		else if(gameMode == GameMode.Fetched)
		{
			AY_Data.SetString("create_puzzle_recorder", GameApp.player.fetchedPuzzleID, CurInfoToString(), true);
		}
	}

	/// <summary>
	/// E.g. hint counts [2, 0], answered [true, false], no solution, unsolved: "q_2_0_1_0_0_0".
	/// </summary>
	string CurInfoToString()
	{
		string hintInfo = "q";
		for (int i = 0; i < wordHintedInfo.Length; i++)
		{
			hintInfo += "_" + wordHintedInfo[i].ToString();
		}
		for (int i = 0; i < wordAnsweredInfo.Length; i++)
		{
			hintInfo += "_" + (wordAnsweredInfo[i] ? "1" : "0");
		}
		hintInfo += "_"+(isSolutioned ? 1 : 0);
		hintInfo += "_"+(isSolved ? 1 : 0);
		return hintInfo;
	}

	public bool CheckIfSolution()
	{
		// True once every letter box has been hinted or opened.
		return unopenedAnswerBoxes.Count == 0;
	}

	public void UseSolution()
	{
		// Only raises the flag; it is written on the next save.
		isSolutioned = true;
	}

	void OnGUI()
	{
	}

	public IEnumerator TestSolution()
	{
		yield return null;
	}

	CanvasGroup _canvasGroup;
	/// <summary>
	/// Finds or adds the CanvasGroup on first use and copies the current interactable state onto
	/// it.
	/// </summary>
	public CanvasGroup canvasGroup
	{
		get
		{
			if(_canvasGroup == null)
			{
				_canvasGroup = gameObject.GetComponent<CanvasGroup>();
				if(_canvasGroup == null)
				{
					_canvasGroup = gameObject.AddComponent<CanvasGroup>();
				}

				_canvasGroup.interactable = interactable;
				_canvasGroup.blocksRaycasts = interactable;
			}
			return _canvasGroup;
		}
	}

	bool _interactable = true;
	/// <summary>
	/// The setter drives both interactable and blocksRaycasts, so false stops every pointer event
	/// on the board.
	/// </summary>
	public virtual bool interactable {
		get {
			return _interactable;
		}
		
		set {
			_interactable = value;
			canvasGroup.interactable = value;
			canvasGroup.blocksRaycasts = value;
		}
	}

	#region Struct
	/// <summary>
	/// One entry per board size; the sprites are set in the inspector, since the constructor leaves
	/// them empty.
	/// </summary>
	[System.Serializable]
	public class LayoutParam
	{
		public string name = "0-0";

		public Sprite charNormal;
		public Sprite charSelected;
		
		public Sprite answerBg;
		public Sprite answerHinted;
		public Sprite answerRevealed;

		public int maxCountInLine = 6;
		public Vector2 spacing = new Vector2(10,10);
		public Vector2 charSize = new Vector2(420,420);
		public Vector2 answerSize = new Vector2(140,140);

		public LayoutParam(string name = "0-0", int maxCountInLine = 10, Vector2 charSize = new Vector2(), Vector2 answerSize = new Vector2(), Vector2 spacing = new Vector2())
		{
			this.name = name;
			this.maxCountInLine = maxCountInLine;
			this.charSize = charSize;
			this.answerSize = answerSize;
			this.spacing = spacing;
		}
	}

	[System.Serializable]
	public class CharStyle
	{
		[System.NonSerialized]
		public Sprite background;
		[System.NonSerialized]
		public Sprite pressedBackground;

		public Color textColor = Color.black;
		public Color pressedTextColor = Color.white;

		/// <summary>
		/// Indexed by mapSize - 1.
		/// </summary>
		public int[] fontSizes = new int[]{60,255,170,135,115,75,60};

		/// <summary>
		/// Scratch value set for the current board size before buttons are initialised.
		/// </summary>
		[System.NonSerialized]
		public int fontSize = 10;
	}

	[System.Serializable]
	public class AnswerCharStyle
	{
		[System.NonSerialized]
		public Sprite background;
		[System.NonSerialized]
		public Sprite hintedBackground;
		[System.NonSerialized]
		public Sprite revealedBackground;

		public Color textColor = Color.black;
		public Color hintedTextColor = new Color(255/255f, 189/255f, 104/255f);
		public Color revealedTextColor = Color.white;

		/// <summary>
		/// Indexed by mapSize - 1; Init may overwrite these when m_RestrictAnswerFsize is on.
		/// </summary>
		public int[] fontSizes = new int[]{10, 80,67,60,55,42, 38};

		[UnityEngine.HideInInspector]
		public int fontSize = 10;
	}

	[System.Serializable]
	public class TweenParam
	{
		//Tween param for char init pop up (from scale 0 to 1)
		public float charInitTimeAll = 0.6f;
		/// <summary>
		/// Pop time of one button; the gap between buttons is worked out from this and
		/// charInitTimeAll.
		/// </summary>
		public float charInitTime = 0.15f;
		public AnimationCurve charInitCurve = AnimationCurve.Linear(0,0,1,1);

		//Tween param for char fly to answer box, used when answered the word
		public float charRevealTime = 0.3f;
		/// <summary>
		/// Gap between successive letters starting to fly; charRevealTime is each letter's flight
		/// time and the wait before its box opens.
		/// </summary>
		public float charRevealInterval = 0.06f;
		public AnimationCurve charRevealPosCurve = AnimationCurve.Linear(0,0,1,1);
		public AnimationCurve charRevealScaCurve = AnimationCurve.Linear(0,0,1,1);

		//Tween param for char fall 
		public float charFallTime = 0.4f;
		public AnimationCurve charFallCurve = AnimationCurve.Linear(0,0,1,1);

		public float charReleaseTime = 0.4f;
		public AnimationCurve charReleaseCurve = AnimationCurve.Linear(0,0,1,1);
	}

	[System.Serializable]
	public class AnimParam
	{
		/// <summary>
		/// When true, the fly scale comes from box and button sizes rather than
		/// toAnswerBoxCharScale.
		/// </summary>
		public bool toAnswerBoxAutoScale = false;
		public bool reavealAnswerUseAnim = true;
		public Vector3 toAnswerBoxCharScale = Vector3.zero;
	}
	#endregion

	/// <summary>
	/// Carries the word rebuilt from its answer box texts.
	/// </summary>
	public class WordRevealedEvent : UnityEvent<string> {}
	/// <summary>
	/// Carries that word and the index of the letter that landed.
	/// </summary>
	public class LetterRevealedEvent : UnityEvent<string, int> {}
}
