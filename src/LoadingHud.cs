/*
 * Loading overlay that notes when it was loaded and sets a cancelled flag when its stop or back
 * button may end the load; callers read the flag through IsCancelled.
 */
using UnityEngine;
using System.Collections.Generic;
using SYVORIX.UIFrame;

public class LoadingHud: AY_HudView
{
    private bool _cancelled = false;
    private float start_loading_time;
    private float cancel_time = 8f;
    private bool allow_android_back_directly = true;

    public override void OnInit()
    {
        base.OnInit();   
        AY_ViewUtil.TransformFullParent(rectTransform);
        BtnActions.Add("btn_StopLoading", TimeoutStopLoading);
        BtnActions.Add("btn_AndroidBack", ForAndroidBackStopLoading);
    }

    /// <summary>
    /// args must be a Dictionary&lt;string, object&gt; holding a boxed float "cancel_time" and a
    /// bool "allow_android_back_directly"; other boxed types fail the unboxing casts.
    /// </summary>
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        Dictionary<string, object> dargs = (Dictionary<string, object>) args;
        cancel_time = (float) dargs["cancel_time"];
        allow_android_back_directly = (bool) dargs["allow_android_back_directly"];
        start_loading_time = Time.time;
        _cancelled = false;
    }

    public bool IsCancelled()
    {
        return _cancelled;
    }

    void TimeoutStopLoading()
    {
        // Example: with cancel_time 8 and a load at Time.time 10, a press at 15 (5 s elapsed) is
        // ignored and a press at 18 or later cancels; cancel_time 0 never cancels this way.
        if (cancel_time == 0 || Time.time - start_loading_time < cancel_time)
            return;
        CancelLoading();
    }

    void ForAndroidBackStopLoading()
    {
        if (!allow_android_back_directly)
        {
            TimeoutStopLoading();
        }
        else
        {
            CancelLoading();
        }
    }

    private void CancelLoading()
    {
        _cancelled = true;
        AY_ViewManager.SetLoadingHud(false, 8f, false);
        AY_ViewManager.main.SetEnable();
    }

}
