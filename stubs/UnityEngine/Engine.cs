// Stand-in for Unity: the engine's loop and the host's controls (frames, reset, scene dump, clicks, keys, touches, screen size); only the host and tests call it
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine;

public static class Engine
{
    /// <summary>The simulated clock's step: every frame lasts exactly this.</summary>
    public const float FrameTime = 1f / 30f;

    #region Frames
    /// <summary>
    /// One frame: clock +1/30 s; Start (behaviours not started yet), Update, coroutines (null, WaitForSeconds, Realtime,
    /// finished Coroutine, done AsyncOperation), WaitForEndOfFrame coroutines, then the pending Destroys.
    /// </summary>
    public static void Step()
    {
        EngineState.Frame++;
        EngineState.Time = EngineState.Frame * EngineState.FrameTime;
        StepInput();

        MonoBehaviour[] lBehaviours = EngineState.Behaviours.ToArray();
        foreach (MonoBehaviour lMB in lBehaviours)
        {
            if (!lMB.mStarted && EngineState.Runnable(lMB))
            {
                lMB.mStarted = true;
                EngineState.Send(lMB, EngineState.Msg.Start);
            }
        }
        foreach (MonoBehaviour lMB in lBehaviours)
        {
            if (lMB.mStarted && EngineState.Runnable(lMB))
            {
                EngineState.Send(lMB, EngineState.Msg.Update);
            }
        }
        EngineState.ResumeCoroutines(false);
        EngineState.ResumeCoroutines(true);
        EngineState.ProcessDestroys();

        // background work (HTTP requests) goes on during the frame: up to one frame of real time
        System.Diagnostics.Stopwatch lWatch = System.Diagnostics.Stopwatch.StartNew();
        while ((EngineState.AwaitingAsync() || Networking.UnityWebRequest.InFlight > 0) && lWatch.ElapsedMilliseconds < 33)
        {
            Thread.Sleep(1);
        }
    }

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Step();
        }
    }

    /// <summary>Steps until the condition holds (checked before each frame); false if it still doesn't after maxFrames frames.</summary>
    public static bool RunUntil(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition())
            {
                return true;
            }
            Step();
        }
        return condition();
    }

    /// <summary>Destroys every scene object (DontDestroyOnLoad ones too), drops coroutines and cached prefabs; clock, input and screen back to their defaults.</summary>
    public static void Reset()
    {
        EngineState.Reset();
    }
    #endregion

    #region Input and screen
    /// <summary>The key is down (GetKeyDown) and held (GetKey) during the next frame only.</summary>
    public static void Press(KeyCode key)
    {
        EngineState.KeysPressed.Add(key);
    }

    /// <summary>Holds or releases a key (shift, ctrl...): down on the next frame, held until released.</summary>
    public static void SetKey(KeyCode key, bool held)
    {
        if (!held)
        {
            EngineState.KeysHeld.Remove(key);
        }
        else if (EngineState.KeysHeld.Add(key))
        {
            EngineState.KeysPressed.Add(key);
        }
    }

    private static void StepInput()
    {
        EngineState.KeysDown.Clear();
        EngineState.KeysDown.UnionWith(EngineState.KeysPressed);
        EngineState.KeysPressed.Clear();
        EngineState.Touches = EngineState.TouchesNext;
        EngineState.TouchesNext = new Touch[0];
    }

    /// <summary>The touches of the next frame only (Input.touchCount, touches); positions in screen pixels.</summary>
    public static void SetTouches(params Touch[] touches)
    {
        EngineState.TouchesNext = touches;
    }

    /// <summary>
    /// Finger i goes from from[i] to to[i] (screen pixels): Began, then `frames` Moved frames in equal steps, then Ended, one frame each.
    /// A tap is a drag of 0 frames from and to the same point.
    /// </summary>
    public static void Drag(Vector2[] from, Vector2[] to, int frames)
    {
        for (int f = 0; f <= frames + 1; f++)
        {
            Touch[] lTouches = new Touch[from.Length];
            for (int i = 0; i < from.Length; i++)
            {
                Vector2 lStep = (to[i] - from[i]) * (1f / Math.Max(frames, 1));
                TouchPhase lPhase = f == 0 ? TouchPhase.Began : f > frames ? TouchPhase.Ended : TouchPhase.Moved;
                Vector2 lDelta = lPhase == TouchPhase.Moved ? lStep : Vector2.zero;
                lTouches[i] = new Touch { fingerId = i, position = f > frames ? to[i] : from[i] + lStep * f, deltaPosition = lDelta, phase = lPhase };
            }
            SetTouches(lTouches);
            Step();
        }
    }

    public static void SetScreen(int width, int height)
    {
        EngineState.ScreenWidth = width;
        EngineState.ScreenHeight = height;
    }
    #endregion

    #region Looking at the scene
    /// <summary>The active object at this path from a scene root ("Root/Child/Grandchild"), or null.</summary>
    public static GameObject Find(string path) => EngineState.FindActive(path);

    /// <summary>
    /// Clicks the object at this path as a pointer would: the first enabled Button or Toggle on it or up its parents
    /// gets the click, if interactable (and no CanvasGroup or disabled GraphicRaycaster above blocks it).
    /// Button: onClick.Invoke(); Toggle: isOn flips. False when nothing was found or clicked.
    /// </summary>
    public static bool Click(string path)
    {
        GameObject lGO = Find(path);
        if (lGO is null)
        {
            return false;
        }
        for (Transform t = lGO.mTransform; t is not null; t = t.mParent)
        {
            Selectable lSelectable = null;
            foreach (Component lC in t.mGameObject.mComponents)
            {
                if ((lC is Button || lC is Toggle) && ((Behaviour)lC).mEnabled)
                {
                    lSelectable = (Selectable)lC;
                    break;
                }
            }
            if (lSelectable == null)
            {
                continue;
            }
            if (!lSelectable.interactable || !ReachesPointer(lSelectable.transform))
            {
                return false;
            }
            if (lSelectable is Button lButton)
            {
                lButton.onClick.Invoke();
            }
            else
            {
                ((Toggle)lSelectable).isOn = !((Toggle)lSelectable).isOn;
            }
            return true;
        }
        return false;
    }

    private static bool ReachesPointer(Transform pTr)
    {
        bool lRaycasterSeen = false;
        for (Transform t = pTr; t is not null; t = t.mParent)
        {
            CanvasGroup lGroup = t.mGameObject.GetComponent<CanvasGroup>();
            if (lGroup != null && lGroup.enabled && (!lGroup.interactable || !lGroup.blocksRaycasts))
            {
                return false;
            }
            GraphicRaycaster lRaycaster = t.mGameObject.GetComponent<GraphicRaycaster>();
            if (!lRaycasterSeen && lRaycaster != null)
            {
                lRaycasterSeen = true;
                if (!lRaycaster.enabled)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The active scene tree (without HideInHierarchy objects), one line per active object, indented 2 spaces per depth:
    /// name, then " : " and its shown components: Text "..", Image sprite=.. color=(r,g,b,a), RawImage, Button [(disabled)], Toggle on|off, InputField "..", Camera position=(x,y,z) rotation=(euler angles).
    /// </summary>
    public static string Dump()
    {
        StringBuilder lSb = new StringBuilder();
        foreach (GameObject lRoot in EngineState.Roots.ToArray())
        {
            DumpObject(lRoot, 0, lSb);
        }
        return lSb.ToString();
    }

    private static void DumpObject(GameObject pGO, int pDepth, StringBuilder pSb)
    {
        if (!pGO.mActiveSelf || pGO.mDestroyed || (pGO.hideFlags & HideFlags.HideInHierarchy) != 0)
        {
            return;
        }
        List<string> lParts = new List<string>();
        foreach (Component lC in pGO.mComponents)
        {
            if (lC is Behaviour lB && !lB.mEnabled)
            {
                continue;
            }
            switch (lC)
            {
                case Text lText:
                    lParts.Add("Text " + Quote(lText.text));
                    break;
                case Image lImage:
                    lParts.Add("Image sprite=" + (lImage.sprite != null ? lImage.sprite.name : "none") + " color=" + FormatColor(lImage.color)
                        + (pGO.mTransform.localEulerAngles.z != 0 ? " rotation=" + pGO.mTransform.localEulerAngles.z.ToString("0.##", CultureInfo.InvariantCulture) : ""));
                    break;
                case RawImage _:
                    lParts.Add("RawImage");
                    break;
                case Button lButton:
                    lParts.Add(lButton.interactable ? "Button" : "Button (disabled)");
                    break;
                case Toggle lToggle:
                    lParts.Add("Toggle " + (lToggle.isOn ? "on" : "off"));
                    break;
                case InputField lInput:
                    lParts.Add("InputField " + Quote(lInput.text));
                    break;
                case Camera _:
                    lParts.Add("Camera position=" + FormatVector(pGO.mTransform.position) + " rotation=" + FormatVector(pGO.mTransform.eulerAngles));
                    break;
            }
        }
        pSb.Append(' ', pDepth * 2).Append(pGO.mName);
        if (lParts.Count > 0)
        {
            pSb.Append(" : ").Append(string.Join(", ", lParts));
        }
        pSb.Append('\n');
        foreach (Transform lChild in pGO.mTransform.mChildren)
        {
            DumpObject(lChild.mGameObject, pDepth + 1, pSb);
        }
    }

    private static string Quote(string pText) => "\"" + (pText ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";

    private static string FormatVector(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.##},{1:0.##},{2:0.##})", v.x, v.y, v.z);
    }

    private static string FormatColor(Color c)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.###},{1:0.###},{2:0.###},{3:0.###})", c.r, c.g, c.b, c.a);
    }
    #endregion
}
