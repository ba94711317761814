/*
 * Builds a debug text overlay each frame: the FPS line first, then every line pushed through
 * PushDebugInfo since the last update. The list is then emptied, so callers must push every frame
 * to keep a line visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
#pragma warning disable 0168
#pragma warning restore 0219

public class mtaDebugHud : mtaSingleton<mtaDebugHud>
{
    float accum;
    int frames;
    float timeleft;

    public Text tFPS;
    string _strFPS;
    public float updateInterval = 0.5f;

    List<string> _DebugInfo = new List<string>();

    public void SetActiveState(string strActiveState)
    {
    }

    void Start()
    {
        timeleft = updateInterval;
    }

    /// ////////////////////////////
    public void PushDebugInfo(string strDebugInfo)
    {
        // A pushed line is shown on the next HUD update and then dropped.
        _DebugInfo.Add(strDebugInfo);
    }

    void PushRequiredInfo()
    {
        CalculateFps();
    }

    void Update()
    {
        if (tFPS == null)
            return;

        PushRequiredInfo();

        // Index 0 exists because PushRequiredInfo has just put the FPS line first.
        tFPS.text = _DebugInfo[0];
        for (int i = 1; i < _DebugInfo.Count; i++)
        {
            tFPS.text = tFPS.text + "\n" + _DebugInfo[i];
        }

        _DebugInfo.Clear();
    }

    void CalculateFps()
    {
        timeleft -= Time.deltaTime;
        // Summing timeScale/deltaTime each frame and dividing by the frame count gives the mean
        // rate. For example, 30 frames at 60 fps over 0.5 s yields 1800 / 30 = 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            _strFPS = string.Format("FPS:{0:F2},", fps);

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }

        // The last computed string is reinserted every frame, so the FPS figure only changes once
        // per interval.
        _DebugInfo.Insert(0, _strFPS);
    }
}
