// Stand-in for Unity: Screen (size set by the host, 1920x1080 by default) and Input (keys and touches set by the host)
namespace UnityEngine;

public static class Screen
{
    public static int width => EngineState.ScreenWidth;

    public static int height => EngineState.ScreenHeight;
}

public static class Input
{
    public static bool GetKey(KeyCode key) => EngineState.KeysHeld.Contains(key) || EngineState.KeysDown.Contains(key);

    public static bool GetKeyDown(KeyCode key) => EngineState.KeysDown.Contains(key);

    public static int touchCount => EngineState.Touches.Length;

    public static Touch[] touches => (Touch[])EngineState.Touches.Clone();
}
