/*
 * Lets the player type a redeem code and submit it. Every edit is filtered down to upper-case
 * letters and digits. The redeem button sends the text to AY_Redeem.FetchRedeem behind a loading
 * hud. The field's background color shows the state: InputColor while a request runs, NullColor
 * briefly after an empty submit, and NormalColor otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Public;
public class RedeemScreen : AY_ScreenView {

    public InputField CodeInputField;
    Image inputImage;
    public Color NormalColor = new Color(1, 1, 1, 1);
    public Color NullColor = new Color(1, 1, 1, 1);
    public Color InputColor = new Color(1, 1, 1, 1);

    public override void OnInit()
    {
        base.OnInit();

        AY_ViewUtil.TransformFullParent(rectTransform);

        inputImage = CodeInputField.GetComponent<Image>();
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Listeners are added on each load and removed in OnUnload, so reloading the screen does
        // not stack duplicate handlers.
        CodeInputField.onValueChanged.AddListener(OnInputChanged);
        CodeInputField.onEndEdit.AddListener(OnInputEndEdit);
        AY_AdsUtils.HideADBanner(false);
    }

    public override void OnUnload()
    {
        base.OnUnload();

        CodeInputField.onValueChanged.RemoveListener(OnInputChanged);
        CodeInputField.onEndEdit.RemoveListener(OnInputEndEdit);
    }

    void OnInputEndEdit(string s)
    {
        // When editing ends with an empty field, the placeholder hint is shown again.
        if (CodeInputField.placeholder != null && string.IsNullOrEmpty(s))
        {
            CodeInputField.placeholder.enabled = true;
        }

    }

    void OnInputChanged(string input)
    {
        if (string.IsNullOrEmpty(input))
            return;

        // The text is upper-cased first, then only A–Z and 0–9 are kept; for example "ab-12 c"
        // becomes "AB12C".
        string inputChangeString = input.ToUpper();
        string outPut = string.Empty;
        for (int i = 0; i < inputChangeString.Length; i++)
        {
            if ((inputChangeString[i] >= 'A' && inputChangeString[i] <= 'Z') || (inputChangeString[i] >= '0' && inputChangeString[i] <= '9'))
            {
                outPut += inputChangeString[i];
            }
        }
        // Assigning the text fires onValueChanged again. On that second call the input is already
        // filtered, so it equals outPut and the method returns here, which ends the recursion.
        if (outPut == input)
        {
            return;
        }
        CodeInputField.text = outPut;
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_ExcuteRedeem", BtnExcuteRedeem);
        BtnActions.Add("btn_Back", BtnBack);
        BtnActions.Add("btn_AndroidBack", BtnBack);

        base.InitButton();
    }
    void BtnBack()
    {
        SetDisable();
        AY_ViewManager.main.GotoScreenForward("SettingScreen", null);
    }

    void BtnExcuteRedeem()
    {
        string excuteString = CodeInputField.text;
        // An empty submit only flashes the field in NullColor and sends nothing.
        if (excuteString == string.Empty)
        {
            StartCoroutine(SetNullColor());
            return;
        }

        if (inputImage != null)
        {
            inputImage.color = InputColor;
        }

        // The screen is disabled and the hud shown before the request starts. The callback undoes
        // both and also re-enables the main view manager.
        SetDisable();
        AY_ViewManager.SetLoadingHud(true, 0f, false);
        AY_Redeem.FetchRedeem(excuteString, (int ret) =>
        {
            SetEnable();
            AY_ViewManager.main.SetEnable();
            AY_ViewManager.SetLoadingHud(false, 8f, false);
            if (inputImage != null)
            {
                inputImage.color = NormalColor;
            }
        });
    }

    IEnumerator SetNullColor()
    {
        Debug.LogError("1 .. SetNullColor");
        if (inputImage != null)
        {
            Debug.LogError("2 .. SetNullColor");
            inputImage.color = NullColor;
            // NullColor stays for 0.3 seconds, then NormalColor returns.
            yield return new WaitForSeconds(0.3f);
            inputImage.color = NormalColor;
        }
    }
}
