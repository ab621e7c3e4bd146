using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a new scene and clock for each test, and what the engine logged.
/// </summary>
public abstract class EngineTest : IDisposable
{
    /// <summary>
    /// Handlers added by CaptureLog, removed in Dispose so a later test's messages never land in
    /// this test's lists.
    /// </summary>
    private readonly List<Application.LogCallback> mLogHandlers = new List<Application.LogCallback>();

    protected EngineTest()
    {
        Engine.Reset();
    }

    public virtual void Dispose()
    {
        foreach (Application.LogCallback lHandler in mLogHandlers)
        {
            Application.logMessageReceived -= lHandler;
        }
        Engine.Reset();
    }

    /// <summary>
    /// Collects the messages of one log type logged from now on.
    /// </summary>
    protected List<string> CaptureLog(LogType pType)
    {
        List<string> lMessages = new List<string>();
        // Only the message is kept; the stack trace is dropped.
        Application.LogCallback lHandler = (pCondition, pStack, pLogType) => { if (pLogType == pType) lMessages.Add(pCondition); };
        Application.logMessageReceived += lHandler;
        mLogHandlers.Add(lHandler);
        return lMessages;
    }

    /// <summary>
    /// A UI object under a screen-sized canvas.
    /// </summary>
    protected static RectTransform CreateUI(string pName, Vector2 pSize)
    {
        GameObject lCanvas = new GameObject("Canvas");
        lCanvas.AddComponent<RectTransform>();
        lCanvas.AddComponent<Canvas>();
        GameObject lGO = new GameObject(pName);
        RectTransform lRect = lGO.AddComponent<RectTransform>();
        lRect.SetParent(lCanvas.transform, false);
        // Centred anchors and pivot make sizeDelta the object's real size.
        lRect.anchorMin = lRect.anchorMax = lRect.pivot = new Vector2(0.5f, 0.5f);
        lRect.sizeDelta = pSize;
        return lRect;
    }

    /// <summary>
    /// Runs a coroutine the way the application does, on CoroutineObject, for some seconds of the simulated clock.
    /// </summary>
    protected static void Play(IEnumerator pRoutine, float pSeconds)
    {
        CoroutineObject.GetInstance().StartCoroutine(pRoutine);
        RunSeconds(pSeconds);
    }

    protected static void RunSeconds(float pSeconds)
    {
        // 30 frames per simulated second, rounded up: 0.5 s runs 15 frames, 0.51 s runs 16.
        Engine.Run(Mathf.CeilToInt(pSeconds * 30f));
    }
}
