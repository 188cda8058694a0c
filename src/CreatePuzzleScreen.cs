/*
 * Turns typed text into a generated square letter grid, previews it, uploads it to obtain a puzzle
 * ID and then offers the puzzle for sharing. Each input change is cleaned by TrimToCapital and
 * checked by OnInputResultChanged. That check picks a state shown by UpdateScreenUI and may build
 * createLevel through LevelFactory, which SetLevelSimulation then draws onto a 7x7 cell pool made
 * once in OnInit. The procedure value switches between three panels: 0 while editing, 1 while the
 * upload is pending and 2 once an ID has come back. The input, rebuild, upload and share paths all
 * share createLevel, lastInput and puzzleID, so sharing uses whatever level and ID were stored
 * last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;
using UnityEngine.UI;
using SYVORIX.UIFrame;

public class CreatePuzzleScreen : AY_ScreenView
{ 
    public GameObject CreatePuzzlePrefab;   
    public Grid2D PuzzleGird;
    public Sprite[] CPImage;
    public int[] CPFontSize; 
    /// <summary>
    /// Backing value read by OnApplicationPause, BtnCreatePuzzleSend and TextTailAnim; write it
    /// through procedure so the panels follow.
    /// </summary>
    private int _procedure;
    /// <summary>
    /// Write-only: the value is stored before SetProcedure runs, because SetProcedure(1) starts
    /// TextTailAnim, which loops only while _procedure is 1.
    /// </summary>
    private int procedure 
    { 
        set
        {
            _procedure = value;
            SetProcedure(value);
        }
    } 
    public SimpleInput CreateInputField;
    public GameObject[] Procedures;
    public GameObject NoGridText;
    public GameObject Btns;
    public GameObject WordLengthError;
    public GameObject InputLengthError;
    public Text CreatingText;
    public Text PuzzleIDText;
    public GameObject CreateFailedBar;
    public GameObject ScreenshotCanvas;

     
    private bool isShare = false;
    /// <summary>
    /// Fixed 7x7 cell pool indexed [column, row]; smaller grids use its top-left part and close the
    /// rest.
    /// </summary>
    private U_CreatePuzzle[,] CPs;
    /// <summary>
    /// Set once a level has been generated; BtnRecreate does nothing before that.
    /// </summary>
    private bool isCreateLevelExist = false;

    private string puzzleID = string.Empty;
    [SerializeField] private LevelInfo createLevel = new LevelInfo();
    /// <summary>
    /// Last evaluated cleaned text; repeats of it are not re-evaluated, and it is put back into the
    /// field after the app resumes.
    /// </summary>
    string lastInput = string.Empty; 
    private Coroutine failedBarCoroutine;

    /// <summary>
    /// 1 ：less than 1 letter
    /// 2 : more than 49 letters
    /// 3 : too long
    /// 4 ：too short
    /// 5 ：max size true
    /// </summary>
    private int _state = -1;
    /// <summary>
    /// UpdateScreenUI runs only when the value changes, so setting the same state twice does not
    /// refresh the panels. As the code uses them: 0 no letters, 2 over 49 letters, 3 a word over 10
    /// letters, 4 a word under 2 letters (a grid is still built), 5 a usable grid.
    /// </summary>
    private int setState
    {
        get{return _state;}
        set
        {
            if(_state != value)
            {
                _state = value;
                UpdateScreenUI(value);
            } 
        }
    }
    #region User Action

    #region Override
    public override void OnInit()
    {
        CreatePuzzleInputFieldInit();
        CreatePuzzlePrefabInit();
        CreateFailedBar.SetActive(false);
        base.OnInit();
    }
    public override void OnLoad (object args)
    {
        base.OnLoad(args);
        // Each load resets to the editing panel and the empty-input state.
        this.procedure = 0;
        this.setState = 0;

    }
    public override void OnEnterEnd ()
    {
        base.OnEnterEnd(); 

        CreateInputField.ActivateInputField(); 
        viewManager.SetDisable(1);
    }
    protected override void InitButton ()
    {
        BtnActions.Add("btn_Back", BtnBack);
        BtnActions.Add("btn_AndroidBack", BtnBack);

        BtnActions.Add("btn_Recreate", BtnRecreate); 
        BtnActions.Add("btn_CreatePuzzleSend", BtnCreatePuzzleSend);

        BtnActions.Add("btn_Facebook", BtnFacebook);
        BtnActions.Add("btn_Twitter", BtnTwitter);
        BtnActions.Add("btn_Email", BtnEmail);
        BtnActions.Add("btn_SMS", BtnSMS);
        base.InitButton();
    }
    #endregion

    /// <summary>
    /// Acts only while editing: the field is deactivated on pause and, on resume, SetDisable(1) is
    /// called and half a second later the field is refilled with lastInput and reactivated.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if(this._procedure == 0)
        { 
            if(pauseStatus)
            {
                CreateInputField.DeactivateInputField(); 
            }
            else
            {
                SetDisable(1); 
                GameUtils.WaitForSecondsDo(0.5f, () =>
                {
                    CreateInputField.text = lastInput;                    
                    CreateInputField.ActivateInputField();
                });
            }
        } 
    }

    /// <summary>
    /// 1 ：less than 1 letter
    /// 2 : more than 49 letters
    /// 3 : too long
    /// 4 ：too short
    /// 5 ：max size true
    /// </summary>
    private void UpdateScreenUI(int _state)
    {
        WordLengthError.SetActive(false);
        InputLengthError.SetActive(false);
        NoGridText.SetActive(false);
        Btns.SetActive(false);
        switch(_state)
        {
            case 5:
                Btns.SetActive(true);
                if(!this.PuzzleGird.gameObject.activeInHierarchy)
                    this.PuzzleGird.gameObject.SetActive(true);
            break;
            case 4:
                WordLengthError.SetActive(true);

                if(!this.PuzzleGird.gameObject.activeInHierarchy)
                    this.PuzzleGird.gameObject.SetActive(true);
            break;
            case 2:
                InputLengthError.SetActive(true);
            break;
            case 1:
                WordLengthError.SetActive(true); 
            break;
            case 0:
                this.PuzzleGird.gameObject.SetActive(false);
                NoGridText.SetActive(true); 
            break;
            case 3:
                if(!this.PuzzleGird.gameObject.activeInHierarchy)
                    this.PuzzleGird.gameObject.SetActive(true);
                WordLengthError.SetActive(true); 
            break;
        }
    }
    private void SetProcedure(int index)
    {
        if(index ==0)
        {
            Procedures[0].SetActive(true);
            Procedures[1].SetActive(false);
            Procedures[2].SetActive(false);
        }
        if(index ==1)
        {
            Procedures[0].SetActive(false);
            Procedures[1].SetActive(true);
            Procedures[2].SetActive(false);

            StartCoroutine(TextTailAnim());
        }
        if(index ==2)
        {
            Procedures[0].SetActive(false);
            Procedures[1].SetActive(false);
            Procedures[2].SetActive(true);
            // Lifts the grid to a fixed anchored position for the result panel.
            this.PuzzleGird.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,400);

            PuzzleIDText.text = AY_Localization.GetText("CreatePuzzle7",new string[]{puzzleID}); 
        }
    }
    #region Create
    private void CreatePuzzleInputFieldInit()
    {
        CreateInputField.text = string.Empty;
        // The handler is assigned, replacing any earlier one rather than adding to it.
        CreateInputField.onValueChanged = HandleInputFieldChange;
    }

    /// <summary>
    /// Truncates to 74 characters and cleans the text. If cleaning changed it, the clean text is
    /// written back and the method stops, so evaluation happens only for input already in clean
    /// form. The preview is redrawn only when a new level was built.
    /// </summary>
    public void HandleInputFieldChange (string input)
    {  
        bool isLevelChanged = false;
        int charCount = 0;

        if(input.Length > 74)
        {
            input = input.Substring(0,74);
        }
        string result = TrimToCapital(input, out charCount); 

        if(CreateInputField.text != result)
        {
            CreateInputField.text = result;
            return;
        }

        OnInputResultChanged(charCount,result,out isLevelChanged);
        if(isLevelChanged)
        {
            SetLevelSimulation(this.createLevel); 
        }
    }

    private void OnInputResultChanged(int charCount, string result, out bool isLevelChanged)
    { 
        isLevelChanged = false;
        // Identical cleaned text is not evaluated again, so the grid is not regenerated on a
        // repeat.
        if(this.lastInput == result)
        {  
            return;
        }
        this.lastInput = result;

        if (charCount == 0)
        {
            setState = 0;
        }
        else if (charCount < 1)
        {
            setState = 1;
        }
        else if (charCount > 49)
        { 
            setState = 2; 
        }
        else
        { 
            // size is the smallest side from 2 to 7 whose square holds all letters; e.g. 10
            // letters gives 4 (16 cells).
            int size = 0;
            GetMapSize(charCount, out size);
            string[] words = null;
            GetWords(result, out words); 

            // Over-long words are checked first, so input with both a word over 10 letters and one
            // under 2 reports state 3 and builds no level.
            if (!CheckWords(words, true, 10))
            {
                setState = 3;
            }
            else if (!CheckWords(words, false, 2))
            {
                setState = 4;


                // State 4 still replaces createLevel and redraws, but leaves the buttons hidden.
                createLevel = new LevelInfo();
                createLevel.FromJson(LevelFactory.GenerateMap(size, words));

                this.isCreateLevelExist = true;
                isLevelChanged = true; 
            }
            else
            {
                createLevel = new LevelInfo();
                createLevel.FromJson(LevelFactory.GenerateMap(size, words));

                this.isCreateLevelExist = true;
                isLevelChanged = true;
                setState = 5;
            }
        }
    }

    /// <summary>
    /// Uppercases, drops leading spaces and every character outside A–Z, and counts kept letters in
    /// charCount. A space is kept only right after two consecutive letters, so "AB C D" becomes "AB
    /// CD" and "A B" becomes "AB"; repeated spaces collapse to one.
    /// </summary>
    private string TrimToCapital(string input, out int charCount)
    {
        if(input == null)
            input = string.Empty;

        input = input.ToUpper().TrimStart(' '); 
        List<char> chars = new List<char>();  
        charCount = 0;
        for(int i=0;i<input.Length;i++)
        {
            if(input[i]>=65 && input[i]<=90)
            {
                chars.Add(input[i]); 
                charCount++;
            }
            else if(input[i]==32 && chars.Count>0 && chars[chars.Count-1]!=32)
            {
                if(chars.Count!=1 && chars[chars.Count -2]!=32)
                {
                    chars.Add(input[i]); 
                }
            }
        } 
        return  new string(chars.ToArray());
    } 
    /// <summary>
    /// return false if size > 7
    /// </summary>
    /// <param name="charCount"></param>
    /// <returns></returns>
    private bool GetMapSize(int charCount, out int mapSize)
    {           
        // Returns the smallest side i in 2..7 with i*i >= charCount, e.g. 26 letters gives 6 (36
        // cells); above 49 letters it returns false and leaves mapSize at 0.
        mapSize = 0;
        for(int i = 2;i<=7;i++)
        {
            if(charCount <= i*i)
            {
                mapSize = i;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// trim and reverse
    /// </summary>
    /// <returns>The words.</returns>
    /// <param name="input">Input.</param>
    private void GetWords(string input, out string[] words)
    {
        // Trailing spaces are trimmed before splitting so no empty last word appears; the swap
        // loop reverses word order, e.g. "AB CD EF" gives EF, CD, AB.
        words = input.TrimEnd().Split(' ');
        for(int i=0;i<words.Length/2;i++)
        {
            string temp = words[i];
            words[i]  = words[words.Length-1-i];
            words[words.Length-1-i] = temp;
        }
    } 

    /// <summary>
    /// return false for invalid words input
    /// </summary>
    /// <param name="words"></param>
    /// <param name="checkMax">max ：10</param>
    /// <param name="length"></param>
    private bool CheckWords(string[] words, bool checkMax, int length)
    {
        if(checkMax == true)
        {
            for(int i = 0;i<words.Length;i++)
            {
                if(words[i].Length >length)
                { 
                    return false;
                }
            }
        }
        else
        {
            for(int i = 0;i<words.Length;i++)
            {
                if(words[i].Length < length )
                { 
                    return false;
                }
            }
        }
        return true;
    }

    #endregion

    #region Create Button

    private void BtnBack()
    {
        CreateInputField.DeactivateInputField();
        viewManager.GotoScreenBack("HomeScreen", null);
    }

    private void BtnRecreate()
    {
        if (isCreateLevelExist)
        {
            createLevel = RebuildLevel(createLevel); 
            SetLevelSimulation(this.createLevel);
        }
    }
    /// <summary>
    /// Builds a fresh level from the old level's size and words, giving a new layout for the same
    /// input.
    /// </summary>
    private static LevelInfo RebuildLevel(LevelInfo old)
    {
        LevelInfo ret = new LevelInfo();
        LevelFactory.GenerateMap(old.mapSize, old.words);
        ret.FromJson(LevelFactory.GenerateMap(old.mapSize, old.words));

        return ret; 
    }
    private void BtnCreatePuzzleSend()
    {
        CreateInputField.DeactivateInputField();
 
        
        // When offline, the network message is shown and the screen stays on the editing panel.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            OpenFetchFailedBar(0);
        }
        else
        {
            // The guard keeps a second press from starting another TextTailAnim.
            if(_procedure != 1)
                procedure = 1;
            AY_Puzzle.CreatePuzzle(createLevel.ToString(),(puzzleID)=>{
                // Results that arrive after the player has left this screen are dropped.
                if (viewManager.GetCurrScreen() == this)
                {
                    if(IsCallbackIDEffective(puzzleID))
                    {
                        this.puzzleID = puzzleID;
                        procedure = 2; 
                    }
                    else
                    {
                        procedure = 0;
                        OpenFetchFailedBar(1);
                    }
                }
            });
        }
    }

    private bool IsCallbackIDEffective(string puzzleID)
    {
        // The literal text "null" counts as a missing ID, as do null and empty.
        return !string.IsNullOrEmpty(puzzleID) && puzzleID != "null";  
    }

    #endregion
    #endregion

    #region UI

    /// <summary>
    /// Builds all 49 cells once, each starting closed; cell i goes to CPs[i/7, i%7], e.g. i=10 goes
    /// to [1,3].
    /// </summary>
    private void CreatePuzzlePrefabInit()
    {
        int maxSize = 7;
        CPs = new U_CreatePuzzle[maxSize, maxSize];
        for (int i = 0; i < maxSize*maxSize; i++)
        {
            U_CreatePuzzle tempCP = GameObject.Instantiate(CreatePuzzlePrefab).GetComponent<U_CreatePuzzle>();
            tempCP.transform.SetParent(this.PuzzleGird.transform,true);
            tempCP.transform.localScale = Vector3.one;
            tempCP.position = new CharVector2(i/maxSize,i%maxSize);
            tempCP.Close();
            CPs[i/maxSize,i%maxSize] = tempCP; 
        }
    }

    /// <summary>
    /// CP(createPrefab) Simulation
    /// </summary>
    /// <param name="size"></param>
    private void SetLevelSimulation(LevelInfo levelinfo)
    {
        // CPImage and CPFontSize are indexed by map size, so they need entries up to index 7.
        if(levelinfo !=null && levelinfo.isExist)
        {
            SetGrid(levelinfo.mapSize);
            SetAllPrefabUI(levelinfo,CPImage[levelinfo.mapSize],CPFontSize[levelinfo.mapSize]);
            SetAllPrefabPosition(levelinfo.mapSize); 
        }
    } 


    private void SetGrid(int size)
    {
        PuzzleGird.SetGrid2D(size, size);
    }

    private void SetAllPrefabUI(LevelInfo levelinfo, Sprite bottom, int fontSize)
    {
        int mapsize = levelinfo.mapSize;
        for(int row = 0;row  < mapsize; row++)
        {
            for(int col = 0; col < mapsize; col++)
            { 
                // queue is read row by row; with mapsize 4, row 1 and col 2 use queue[6] for
                // CPs[2,1].
                CPs[col,row].Set(mapsize,levelinfo.queue[row*mapsize+col].ToString(),bottom,fontSize); 
            }
        }
    }

    private void SetAllPrefabPosition(int size)
    {
        // Walks the whole 7x7 pool so cells left over from a larger earlier grid are closed.
        for(int row = 0; row < 7; row ++)
        {
            for(int col = 0; col < 7; col ++)
            {
                if(row < size && col < size)
                {
                    CPs[col, row].GetComponent<RectTransform>().anchoredPosition = PuzzleGird.GetCellPositon(col, row);
                }
                else
                {
                    CPs[col, row].Close();
                }
            }
        }
    }
    #endregion

    #region Share
    private void BtnSMS()
    {
        AY_GTA.TrackeventShare("sms", "puzzle", puzzleID);
        StartCoroutine(SharePuzzle(4));
    }
    private void BtnEmail()
    {
        AY_GTA.TrackeventShare("email", "puzzle", puzzleID);
        StartCoroutine(SharePuzzle(3));
    }
    private void BtnTwitter()
    {
        AY_GTA.TrackeventShare("tw", "puzzle", puzzleID);
        StartCoroutine(SharePuzzle(2));
    }
    private void BtnFacebook()
    {
        AY_GTA.TrackeventShare("fb", "puzzle", puzzleID);
        StartCoroutine(SharePuzzle(1));
    }

    /// <summary>
    /// isShare ignores presses while a share is running. One frame is yielded after setup and
    /// another after capture before sharing, and the temporary screenshot canvas is then destroyed.
    /// The buttons pass type 1 for Facebook, 2 for Twitter, 3 for email and 4 for SMS.
    /// </summary>
    IEnumerator SharePuzzle(int type)
    {
        if (!isShare)
        {
            isShare = true;
            CreatePuzzleScreenshot screenshot = GameObject.Instantiate(ScreenshotCanvas).GetComponent<CreatePuzzleScreenshot>();
            screenshot.Init(CreatePuzzlePrefab,createLevel,CPFontSize[createLevel.mapSize],puzzleID);
            yield return null;
            screenshot.TakeScreenshot();
            yield return null;
            screenshot.Share(type);
            screenshot.DestoryThis();
            isShare = false;
        }
    }

    #endregion

    #region Routine

    /// <summary>
    /// text dynamic
    /// </summary>
    /// <returns>The tail anim.</returns>
    IEnumerator TextTailAnim()
    {
        string text = AY_Localization.GetText("CreatePuzzle6",null);
        string[] tail = new string[] { ".", "..", "..." };
        int index = 0;
        // Cycles the suffix ".", "..", "..." every half second until the procedure leaves 1.
        while (_procedure==1)
        {
            CreatingText.text = text + tail[index];
            index++;
            if (index == tail.Length)
            {
                index = 0;
            }
            yield return new WaitForSeconds(0.5f);
        }
    } 

    private void OpenFetchFailedBar(int errortype = 0)
    {
        if (errortype == 0)
        {
            CreateFailedBar.GetComponentInChildren<Text>().text = AY_Localization.GetText("NetUnreachable",null);
        }
        else if (errortype==1)
        {
            CreateFailedBar.GetComponentInChildren<Text>().text = AY_Localization.GetText("CreatePuzzle10",null);
        }

        // A running bar animation is stopped so a new message restarts the full display time.
        if(failedBarCoroutine != null)
            StopCoroutine(failedBarCoroutine);
        failedBarCoroutine = StartCoroutine(CreateFailedBarAnim());
    }

    IEnumerator CreateFailedBarAnim()
    {
        // Fades in over 0.5s, holds for 5s, fades toward 0.01 alpha over 0.5s and waits 0.6s
        // before hiding.
        CreateFailedBar.SetActive(true);
        CreateFailedBar.GetComponent<CanvasGroup>().alpha = 1;
        AY_Tween.UGUIFadeFrom(CreateFailedBar, AY_Tween.Hash("alpha", 0, "time", 0.5f, "easetype", AY_Tween.EaseType.linear));
        yield return new WaitForSeconds(5f);
        AY_Tween.UGUIFadeTo(CreateFailedBar, AY_Tween.Hash("alpha", 0.01f, "time", 0.5f, "easetype", AY_Tween.EaseType.linear));
        yield return new WaitForSeconds(0.6f);
        CreateFailedBar.SetActive(false);
    }
    #endregion
}
