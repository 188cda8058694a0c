/*
 * Brief dialog after a sub-level win: OnLoad takes a Player.LevelWinInfo and shows a random grade
 * title, a pack icon decoded from raw image bytes, an info line and a score. OnEnterEnd closes it
 * after m_WaitTime, and OnUnload destroys the icon's runtime texture and sprite.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class WinSubLevelDialog: AY_DialogView
{

    [SerializeField]
    private float m_WaitTime = 0.1f;

    [SerializeField]
    private Text m_GradeText;
    [SerializeField]
    private Text m_InfoText;
    [SerializeField]
    private Image m_PackIconImage;
    [SerializeField]
    private Text m_ScoreText;

    [NonSerialized]
    public Player.LevelWinInfo winInfo;

    private string[] titles;
    [NonSerialized]
    public string scoreFormat;
    [NonSerialized]
    public int scoreFrom;
    [NonSerialized]
    public int scoreTo;

    public Text scoreText
    {
        get
        {
            return m_ScoreText;
        }
    }

    private LevelMgr levelMgr
    {
        get { return GameApp.levelMgr; }
    }

    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(rectTransform);

        // The grade titles are one localized string split on '>' into alternatives.
        titles = AY_Localization.GetText("WinSubLevel1", null).Split(new char[] {'>'});
        scoreFormat = AY_Localization.GetText("WinSubLevel4", null);
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        winInfo = args as Player.LevelWinInfo;
        UpdateWinInfo(winInfo);
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
        AY_AudioMgr.PlaySound("AfterSub");
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        GameUtils.WaitForSecondsDo(m_WaitTime, () =>
        {
            NormalClose();
        });
    }

    public override void OnUnload()
    {
        base.OnUnload();
        // The pack icon was made for this dialog: its texture and sprite go with it.
        if (m_PackIconImage != null)
        {
            Destroy(m_PackIconImage.sprite.texture);
            Destroy(m_PackIconImage.sprite);
        }
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_AfterWinSub", NormalClose);
        base.InitButton();
    }

    /// <summary>
    /// The _closing flag means repeated calls, from the button or the timer, raise onBeginClose
    /// only once.
    /// </summary>
    protected override void NormalClose()
    {
        if (!_closing)
        {
            _closing = true;
            onBeginClose.Invoke(closeDetail);
        }
    }

    private void UpdateWinInfo(Player.LevelWinInfo winInfo)
    {
        UpdateView(winInfo.IsNewLevel, winInfo.SelectedSubLevel, winInfo.SelectedMainLevel,
            levelMgr.GetMainLevelTitle(winInfo.SelectedMainLevel));
    }

    /// <summary>
    /// LoadImage resizes the 1×1 placeholder to the decoded image, so the sprite covers the whole
    /// picture with a centred pivot.
    /// </summary>
    private Sprite LoadSpriteStream(string path)
    {
        TextAsset ta = Resources.Load<TextAsset>(path);
        Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        texture.LoadImage(ta.bytes);
        Rect rect = new Rect(0f, 0f, texture.width, texture.height);
        return Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
    }

    private void UpdateView(bool isNewLevel, int subLevel, int mainLevel, string mainLevelName)
    {
        // Integer Random.Range excludes its upper bound, so any index from 0 to titles.Length − 1
        // can be picked.
        m_GradeText.text = titles[UnityEngine.Random.Range(0, titles.Length)];
        if (m_PackIconImage != null)
        {
            // Zero-pads the main level to three digits: 7 gives "GameSprite/PackIcon/007" and 12
            // gives "GameSprite/PackIcon/012".
            string iconPath = mainLevel > 9 ? "GameSprite/PackIcon/0" + mainLevel : "GameSprite/PackIcon/00" + mainLevel;
            m_PackIconImage.sprite = LoadSpriteStream(iconPath);
            m_PackIconImage.color = new Color(1, 1, 1, 1);
        }

        if (isNewLevel)
        {
            // Five per sub-level, doubled when mainLevel is 2 or less: sub-level 3 in main level 2
            // gives 30. The format gets the count and the upper-cased main level name; an empty
            // format leaves the info line blank.
            int subCount = 5 * subLevel;
            if (mainLevel <= 2)
                subCount *= 2;

            string infoFormat = AY_Localization.GetText("WinSubLevelA1", string.Empty);
            m_InfoText.text = string.IsNullOrEmpty(infoFormat)
                ? string.Empty
                : string.Format(infoFormat, subCount, mainLevelName.ToUpper());

            levelMgr.ScoreGetByLevel(mainLevel, subLevel, out scoreFrom, out scoreTo);
            SetScoreText(scoreFrom);
        }
        else
        {
            m_InfoText.text = AY_Localization.GetText("WinSubLevelA2", null);
            // The player's top main and sub level become one level number, and the score for the
            // level before it is shown.
            int level = GameApp.levelMgr.ConvertToLevel(GameApp.player.TopMainLevel, GameApp.player.TopSubLevel);
            levelMgr.ScoreGetByLevel(level - 1, out scoreTo);
            SetScoreText(scoreTo);
        }
    }

    private void SetScoreText(int count)
    {
        if (m_ScoreText != null)
        {
            // The number is appended directly to the localized prefix, with no separator or
            // formatting.
            m_ScoreText.text = scoreFormat + count;
        }
    }

}
