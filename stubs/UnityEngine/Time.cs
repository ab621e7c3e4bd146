// Stand-in for Unity: Time, a simulated clock (each frame lasts exactly 1/30 s, also for "real" time)
namespace UnityEngine;

public static class Time
{
    public static float time => (float)EngineState.Time;

    public static float deltaTime => Engine.FrameTime;

    public static float smoothDeltaTime => Engine.FrameTime;
}
